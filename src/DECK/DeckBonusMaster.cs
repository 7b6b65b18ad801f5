using MAGIC;
using System.Collections.Generic;
using UnityEngine;

namespace DECK
{
    /// <summary>
    /// デッキバフデータScriptableObject
    /// </summary>
    [CreateAssetMenu(fileName = "DeckBonus", menuName = "Masters/DeckBonus")]
    public class DeckBonusMaster : ScriptableObject
    {
        /// <summary>
        /// デッキバフ
        /// </summary>
        public List<DeckBonus> DBs = new List<DeckBonus>();
    }

    /// <summary>
    /// デッキバフデータ
    /// </summary>
    [System.Serializable]
    public class DeckBonus
    {
        /// <summary>
        /// デッキバフID
        /// </summary>
        public EDECKBONUSID ID;

        /// <summary>
        /// アイコン
        /// </summary>
        public Sprite ICON;

        /// <summary>
        /// 「攻撃力アップ」とか「防御力アップ」とか
        /// </summary>
        public EDECKBONUSTYPE TYPE;

        /// <summary>
        /// 基礎火力を上昇させる属性
        /// </summary>
        [Header("//TYPE＝NONEを選択でデッキ編集画面にて属性が表示されない")]
        public COMDATA.EELEMENT EELEMENT;

        /// <summary>
        /// バフ量
        /// </summary>
        public float VALUE;
    }
}
