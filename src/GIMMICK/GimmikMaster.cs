/*
 * Master data for gimmicks. A ScriptableObject asset holds Gimmick rows that BattleGimmickManager
 * finds by ID, each naming the failure and success magic, a success debuff and text keys.
 * BattleGimmickCondition is the per-entry condition whose runtime count is compared with its
 * target.
 */
using System.Collections.Generic;
using UnityEngine;
using BU;
using COMDATA;
using MAGIC;

namespace GIMMICK
{
    [CreateAssetMenu(fileName = "Gimmic", menuName = "Masters/Gimmick")]
    public class GimmickMaster : ScriptableObject
    {

        public List<Gimmick> GIMICKS = new List<Gimmick>();

        /// <summary>
        /// Overwrites the success debuff of every row with BD_DAMAGE_S.
        /// </summary>
        public void SetDebuff(){
            GIMICKS.ForEach(gm => {

                gm.OK_bUFFDEBUFFID = EBUFFDEBUFFID.BD_DAMAGE_S;
            });
        }

    }

    [System.Serializable]
    public class Gimmick
    {
        public EGIMICKID ID;
        public string NAME;
        [Header("解除失敗")]
        public EMAGICID   NG_ACTION;
        [Header("解除成功")]
        public EMAGICID   OK_ACTION;
        [Header("解除成功時のデバフ")]
        public EBUFFDEBUFFID OK_bUFFDEBUFFID;


         // ギミック
        [Header("ギミックメッセージ")]
        public ESYSTEM_TEXT_LOCALIZATION_KEY GimmikTalkID_START;

        [Header("ギミック解除失敗（SP発動）")]
        public ESYSTEM_TEXT_LOCALIZATION_KEY GimmikTalkID_NG;

        [Header("ギミック解除成功")]
        public ESYSTEM_TEXT_LOCALIZATION_KEY GimmikTalkID_OK;
    }

     [System.Serializable]
    public class BattleGimmickCondition
    {
        public EGIMICKID eGIMICKID;


        [Header("解除条件")]
        public ESPATTACK_CANCELE_TYPE eSPATTACK_CANCELE_TYPE;


        /// <summary>
        /// Target for TMP_VALUE; the condition counts as met once TMP_VALUE &gt;= VALUE. TMP_VALUE
        /// is hidden from the inspector and is raised at runtime by GimmickCount.
        /// </summary>
        [Header("解除条件の数値に使用")]
        public int VALUE;

        [Header("解除条件の魔法の種類")]
        public List<EELEMENT> eELEMENTs;

        // 臨時ギミック
        [HideInInspector]
        public int TMP_VALUE;

        bool IsEnable_ELEMENT(){
            // True only for the ELEMENT cancel type, the one type whose counting looks at
            // eELEMENTs.
            if(eSPATTACK_CANCELE_TYPE == ESPATTACK_CANCELE_TYPE.ELEMENT){
                return true;
            }
            return false;
        }

        public BattleGimmickCondition Clone()
        {
            // MemberwiseClone is shallow: numbers such as VALUE and TMP_VALUE are copied, but the
            // clone shares the same eELEMENTs list.
            return (BattleGimmickCondition)MemberwiseClone();

        }

    }
}
