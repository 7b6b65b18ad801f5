/*
 * Base for ScriptableObject assets that map controller control paths and action names to icon
 * sprites. OnEnable builds the ordered list of lookup tables and registers the SelectSoulbit icon.
 * Derived assets extend OnEnable to add their own entries. GetSprite searches the tables in order
 * and falls back to _default.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Controller {
    /// <summary>コントローラのアイコンを保存するクラス</summary>
    public abstract class ControllerObjectBase : ScriptableObject {
        /// <summary>
        /// Members are used as table keys through ToString, so renaming one changes the key text
        /// callers must pass.
        /// </summary>
        public enum ActionKeyName {
            None,
            /// <summary>戦闘退却</summary>
            BattleEscape,
            /// <summary>Soulbit選択</summary>
            SelectSoulbit,
            /// <summary>ソウルビット左右操作</summary>
            TargetH,
            /// <summary>ソウルビット上下操作</summary>
            TargetV,
            /// <summary>パーティメンバー左右スライド</summary>
            PartyH,
            /// <summary>タブメニュー切り替え(主にL1R1)</summary>
            TabL1R1,
            /// <summary>タブメニュー切り替え(主にL2R2)</summary>
            TabL2R2,
            /// <summary>上移動キー</summary>
            Up,
            /// <summary>下移動キー</summary>
            Down,
            /// <summary>左移動キー</summary>
            Left,
            /// <summary>右移動キー</summary>
            Right,
            /// <summary>パーティメンバー上下スライド</summary>
            PartyV,
        }
        [SerializeField] Sprite _default;   // 登録のないパスのスプライト
        [SerializeField] Sprite _selectSoulbit;   // ソウルビットSelect用
        // string:ControlPath Sprite:アイコン
        private Dictionary<string, Sprite>[] _tableDatas; // アイコンの検索用テーブル

        #region TableData
        // string:ControlPath Sprite:アイコン
        protected readonly Dictionary<string, Sprite> table = new Dictionary<string, Sprite>(); // アイコンの検索用テーブル
        protected readonly Dictionary<string, Sprite> oneModifireTable = new Dictionary<string, Sprite>(); // アイコンの検索用テーブル
        #endregion

        /// <summary>指定したパスのアイコンを返す</summary>
        public Sprite GetSprite(string controlPath)
        {
            foreach (var dictionary in _tableDatas)
            {
                if (dictionary.TryGetValue(controlPath, out Sprite sprite))
                {
                    // Tables are searched in _tableDatas order, so a key in table wins over
                    // oneModifireTable. A key whose sprite is unassigned fails Unity's object
                    // check and returns _default.
                    return sprite == false ? _default : sprite;
                }
            }
            return _default;
        }

        /// <summary> ScriptableObjectの機能で、アセット選択時にテーブルの初期化を行う </summary>
        protected virtual void OnEnable()
        {
            //==========DefaultTable==========
            this._tableDatas = new[]
            {
                table,
                oneModifireTable, 
            };

            // Dictionary.Add throws on a repeated key, so every key added across this and the
            // derived OnEnable methods must be distinct.
            table.Add(ActionKeyName.SelectSoulbit.ToString(), _selectSoulbit);
        }
    }
}
