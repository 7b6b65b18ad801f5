/*
 * Gamepad icon asset that also shows a touchpad icon. Its OnEnable runs the base chain first, so
 * the shared tables exist before the touchpadButton entry is added.
 */
using UnityEngine;

namespace Controller
{
    /// <summary>
    /// アイコンが未登録の際はswitch時に初めに記述しているアイコンが読み込まれます。
    /// </summary>
    [CreateAssetMenu(fileName = "GamePad", menuName = "Data/DualShockGamePad")]
    public class DualShockGamePadObject : GamePadObject
    {
        public Sprite touchPad;

        /// <summary> ScriptableObjectの機能で、アセット選択時にテーブルの初期化を行う </summary>
        protected override void OnEnable()
        {
            //==========DefaultTable==========
            base.OnEnable();

            table.Add("touchpadButton", touchPad);
        }
    }

}
