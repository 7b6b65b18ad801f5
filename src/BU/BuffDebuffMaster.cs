/*
 * Defines buff and debuff entries, the asset that stores them, and an export routine. DescCsv
 * orders the entries by value type and then by ID, and looks up each ID's localized name and
 * description through the UtilityManager singleton. It hands the resulting text to textSave, which
 * writes a timestamped CSV file. The private IsEnable_ checks use vALUTYPE or CATEGORY to answer
 * whether a given group of fields applies to an entry.
 */
using BU;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using GIMMICK;
using MAGIC;

namespace BU
{
    [CreateAssetMenu(fileName = "BuffDebuff", menuName = "Masters/BuffDebuff", order = 0)]
    public class BuffDebuffMaster : ScriptableObject
    {

        public List<BuffDebuff> BuffDebuffs = new List<BuffDebuff>();

        /// <summary>
        /// Writes the text to a file in the parent of the process working directory, named from
        /// filename and the current time down to the second. The writer opens in append mode, so
        /// two saves with the same name within one second land in a single file.
        /// </summary>
        public void textSave(string csv, string filename = "A")
        {
            System.IO.StreamWriter sw = new System.IO.StreamWriter("../BUFFDEBUFF_"+filename+"_" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv", true);
            sw.WriteLine(csv);
            sw.Flush();
            sw.Close();
        }

        public void DescCsv()
        {
            string output = "";
            // Sorting by value type first groups entries of the same effect kind, with ID order
            // inside each group.
            var Work = BuffDebuffs.OrderBy(v => v.vALUTYPE).ThenBy(v => v.ID);
            // Header row; like every data row it ends with a trailing comma, so both have the same
            // field count.
            output += "Prifix," + "BASE," + "TYPE," + "Japanese(ja)," + "DESC," + System.Environment.NewLine;

            foreach (BuffDebuff work in Work)
            {

                output += "BD," ;
                // Drops the first three characters of the enum name for the BASE column; the
                // lookups below still use the full name as their key.
                output += work.ID.ToString().Substring(3) + ",";
                output += work.vALUTYPE.ToString() + ",";
                output += SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, work.ID.ToString()) + ",";
                // Line breaks in the description become the two characters backslash and n, so
                // each entry stays on one CSV row.
                output += SingletonMonoBehaviour<UtilityManager>.Ins.GetString_D(COMDATA.ESTRINGTABLE.INPUT, work.ID.ToString()).Replace("\n", "\\n") + ",";

                output += System.Environment.NewLine;
            }


            textSave(output);

        }


    }

    [System.Serializable]
    public class BuffDebuff
    {
        ///<summary>
        /// BuffDebuffID
        /// </summary>
        public EBUFFDEBUFFID ID;

        ///<summary>
        /// 名前
        /// </summary>
        public string NAME;

        ///<summary>
        /// 説明
        /// </summary>
        public string DESCRIPTION;


        ///<summary>
        /// ターン終了タイプ
        /// </summary>
        public EENDTYPE ENDTYPE;

        ///<summary>
        /// 重ねがけ不可フラグ
        /// </summary>
        public bool NODUPLICATIONFLG;

        public bool NO_DUPLICATION_TURNUPDATE;

        ///<summary>
        /// アイコン
        /// </summary>
        public Sprite BaseICON;


        ///<summary>
        /// サブアイコン
        /// </summary>
        public Sprite SubICON;



        ///<summary>
        /// バフデバフ属性
        /// </summary>
        public EBUFFCATEGORY CATEGORY;


        ///<summary>
        /// 効果値      
        /// </summary>
        public EVALUTYPE_BUFFDEBUFF vALUTYPE;

        public int TURN;


        [Header("BLOCK貫通フラグ(防御値の影響を受けない)")]
        public bool BLOCK_PENETRATION_FLG;



        /// <summary>
        /// デバフ発生確率
        /// </summary>
        [Range(0, 1)]
        [Header("デバフ発生確率")]
        public float PROB;

        /// <summary>
        /// 効果のパーセンテージ
        /// </summary>
        [Header("効果のパーセンテージ")]
        public float VALUE;

        [Header("効果のパーセンテージ")]
        public StunValue STUN_VALUE;

        [Header("バトルギミック")]
        public BattleGimmickCondition battleGimmick;

        [Header("ターン経過時に効果（毒など）が発揮される場合に再生されるエフェクト。常時発動型ATKUPなどでは再生されない")]
        public GameObject EFFECT;

        public AudioClip SE;


        public float EFFECT_WAIT = 0.5f;


        [Header("解除不可フラグ")]
        public bool CAN_NOT_CANCELED_FLG;

        [Header("ターン表記非表示")]
        public bool PERMANENCE_FLG;


        /// <summary>
        /// Returns the exact opposite of IsEnable_VALLUE_STUN, so for any vALUTYPE exactly one of
        /// the two checks is true.
        /// </summary>
        private bool IsEnable_VALLUE()
        {
            if (vALUTYPE == EVALUTYPE_BUFFDEBUFF.STUN_PROB)
            {
                return false;
            }
            return true;
        }

        private bool IsEnable_VALLUE_STUN()
        {
            if (vALUTYPE == EVALUTYPE_BUFFDEBUFF.STUN_PROB)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike the other checks, this one reads CATEGORY rather than vALUTYPE.
        /// </summary>
        private bool IsEnable_DEBUFF_PROB()
        {
            //カテゴリがデバフの時のみ確率を設定
            if (CATEGORY == EBUFFCATEGORY.DEBUFF)
            {
                return true;
            }
            return false;
        }


        private bool IsEnable_SP_ATTACK()
        {
            //必殺技チャージ量、カウンター時の必殺技チャージ量の時設定
            if (vALUTYPE == EVALUTYPE_BUFFDEBUFF.SP_ATTACK_CHARGE || vALUTYPE == EVALUTYPE_BUFFDEBUFF.SP_COUNTERATTACK)
            {
                return true;
            }
            return false;
        }


        private bool IsEnable_DMG()
        {
            if (vALUTYPE == EVALUTYPE_BUFFDEBUFF.DAMAGE_OVER_TIME )
            {
                return true;
            }
            return false;
        }


    }

    [System.Serializable]
    public class StunValue
    {

        [Header("タイプ別スタン NONEで確率だけ")]
        public EMAGICTYPE eMAGICTYPE;

    }

    [System.Serializable]
    public class BuffDebuffIndividualData
    {

        public EBUFFDEBUFFID EBUFFDEBUFFID;
        public float VALUE = -1;
        public int TURN = -1;
    }

}
