/*
 * A Unity asset holds the game's character master list, with one serializable Chara per entry.
 * Each Chara carries base stats, growth rates, weakness lists, ability and magic IDs, sprites, an
 * animator, starting amulets and dialogue line lists for battle situations. CharaMaster can edit
 * every entry in bulk: it can strip four hate-related ability IDs, or clear the playable flag.
 * PlayerData.PlayerDataInit and MakeAbilityMatrix read a Chara to seed a player's save state, so
 * edits here flow into newly built player data. DeckBosnuTable rows pair a level and a card count
 * with a deck bonus ID.
 */
using ABILITY;
using ABILITYTABLE;
using AMULET;
using COMDATA;
using DECK;
using GUILD;
using MAGIC;
using STATUSTABLE;
using System.Collections.Generic;
using UnityEngine;

namespace CHAR
{
    // キャラ情報
    [CreateAssetMenu(fileName = "Chara", menuName = "Masters/Chara")]
    public class CharaMaster : ScriptableObject
    {
        /// <summary>
        /// Both methods below change these entries in place, so the change is seen by everything
        /// holding this asset.
        /// </summary>
        public List<Chara> Charas = new List<Chara>();

        /// <summary>
        /// キャラからヘイト関連のアビリティを除去
        /// </summary>
        public void DelHate()
        {
            Charas.ForEach(ch =>
            {
                // RemoveAll drops every copy of the ID, so a list holding the same hate ability
                // twice loses both.
                ch.eABILITIEs.RemoveAll(a => a == ABILITY.EABILITID.AB_BUFF_HATE_Start);
                ch.eABILITIEs.RemoveAll(a => a == ABILITY.EABILITID.AB_BUFF_HATE_MPSave);
                ch.eABILITIEs.RemoveAll(a => a == ABILITY.EABILITID.AB_BUFF_HATE_Break);
                ch.eABILITIEs.RemoveAll(a => a == ABILITY.EABILITID.AB_BUFF_HATE_Dying);

            });
        }

        /// <summary>
        /// Sets PLAYABLEFLG to false on every entry; nothing in this class sets it back to true.
        /// </summary>
        public void PLAYABLE_OFF()
        {
            Charas.ForEach(ch =>
            {
                ch.PLAYABLEFLG = false;
            });
        }
    }

    [System.Serializable]
    public class Chara
    {
        public ECHARAID ID;                                                 //キャラ固有値
        public EGUILDID GUILDID;                                                  // ギルドＩＤ

        /// <summary>
        /// PlayerDataInit copies this into PlayerData.StorageLacryma; the 3 only applies when the
        /// asset data does not override it.
        /// </summary>
        public int MEMORY = 3;                              // メモリ容量数(セーブ時に現在のキャラ情報を保存する数)

        public string NAME;                                                 //キャラ名
        public bool PLAYABLEFLG;                                            // 使えるフラグ
        public string DESCRIPTION;                                          //説明文

        /// <summary>
        /// PlayerDataInit copies these base stats one-to-one into the player's current
        /// MemoryLacryma.
        /// </summary>
        public int HP;                                                      //HP
        public int MP;                                                      //MP
        public int MPGAIN;                                                  //○TNMP回復
        public int ATK;                                                     //ATK
        public int DEF;                                                     //DEF
        public int SPD;                                                     //SPD
        public int LUC;                                                     //LUC
                                                                            //成長率
        public float G_HP;
        public float G_MP;
        public float G_MPGAIN;
        public float G_ATK;
        public float G_DEF;
        public float G_SPD;
        public float G_LUC;

        /// <summary>
        /// PlayerDataInit copies these into new lists, so adding to or removing from the player's
        /// lists leaves this asset's lists unchanged.
        /// </summary>
        public List<WeakCrush> WEAKCRUSHs = new List<WeakCrush>();                        // 弱点相性
        public List<WeakElement> WEAKELEMENTs = new List<WeakElement>();
        /// <summary>
        /// MakeAbilityMatrix sorts these by each ability's LV (0 to 4) and places up to 25 of them
        /// on a 5x5 grid; DelHate removes the hate IDs from this list.
        /// </summary>
        public List<EABILITID> eABILITIEs;                                  //アビリティLIST
        /// <summary>
        /// PlayerDataInit turns each ID into a MagicSlotData with its own UID, in list order.
        /// </summary>
        public List<EMAGICID> MAGIC_LIST;                                   //使用魔法LIST

        public List<DeckBosnuTable> DECKBONUSs;                                 // デッキシンクロトーク

        public Sprite IMGFACE;                                          //キャラ画像(顔だけ)
        public Sprite IMGBODY;                                        //キャラ画像(体のみ)
        public Sprite IMGPIECE;                                       //キャラ画像(パーネットサイズ比率に合わせたもの)

        public ESTATUSTABLEID ESTATUSTABLEID = default;                             // ステータスタイプ
        public EABILITYTABLEID EABILITYTABLEID = default;                           // アビリティタイプ
        public RuntimeAnimatorController ANIMATOR_CONTROLLER = default;  // アニメーターコントローラー

        [Header("加入時の初期アミュレットセット")]
        public List<EAMULETID> EAMULETIDs = default;

        [Header("勝利ポーズランダムトリガー")]
        public List<string> WinTriggers = default;

        [Header("焚き火ランダムトリガー")]
        public List<string> BonfireTriggers = default;

        #region 会話システム
        /// <summary>
        /// These dialogue lists start empty rather than null, so a character with no lines for a
        /// situation still has a usable list.
        /// </summary>
        public List<string> TALK_BATTLE_READYs = new List<string>();
        public List<string> TALK_BATTLE_READYBOSSs = new List<string>();
        public List<string> TALK_BATTLE_ATTACKs = new List<string>();
        public List<string> TALK_BATTLE_SUPPORTs = new List<string>();
        public List<string> TALK_BATTLE_SUPPORTHXs = new List<string>();
        public List<string> TALK_BATTLE_DAMAGEs = new List<string>();
        public List<string> TALK_BATTLE_COOLs = new List<string>();
        public List<string> TALK_BATTLE_DEATHs = new List<string>();
        public List<string> TALK_BATTLE_FINISHs = new List<string>();
        public List<string> TALK_BATTLE_WINs = new List<string>();
        public List<string> TALK_BATTLE_SELFs = new List<string>();
        public List<string> TALK_BATTLE_MAGICSTARTs = new List<string>();
        public List<string> TALK_BATTLE_LINKs = new List<string>();
        #endregion
    }

    [System.Serializable]
    public class DeckBosnuTable
    {
        /// <summary>
        /// One deck bonus row: a level, the bonus ID granted and a card count, read as a group from
        /// Chara.DECKBONUSs.
        /// </summary>
        public int Lv;
        public EDECKBONUSID eDECKBONUSID;
        public int CardCount;
    }

}
