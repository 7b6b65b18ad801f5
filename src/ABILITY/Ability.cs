/*
 * Serializable data for a single ability: its ID, icons, combo magic IDs, bonus value and type,
 * buff settings, burst skill parameters and story source info. The nested BurstSkillPrm and
 * AbilityBuffData objects hold their own settings, and AbilityMatrix pairs an ability ID with a
 * matrix ID. Clone produces a shallow copy, and the private predicates in the editor region report
 * which value types or conditions the related fields belong to.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MAGIC;
using BU;

namespace ABILITY
{
    [Serializable]
    public class Ability
    {
        public EABILITID ID;
        public string NAME;
        [Header("ライブラリに非表示判定用（デバッグ系は立てること）")]
        public bool LIBRARY_HIDDEN_FLG = false;
        public Sprite ICON;

        //ライブラリ表示用
        public Sprite ICON_MAIN; // メインで使う時のアイコン（ポーズ4行目）
        public Sprite ICON_SUB_A; // サブAで使う時のアイコン（ポーズ5行目0番目）
        public Sprite ICON_SUB_B; // サブBで使う時のアイコン（ポーズ5行目1番目）
        public Sprite ICON_BASE; // 自由枠で使う時のアイコン

        public EABILITYTYPE eVALUTYPE; // 追加パラムの種類
        public List<EMAGICID> CONBOs; // CONBO対象
        public EMAGICID ENHANCE_MAGICID; // 強化魔法
        public int VALUE; // 追加パラムの値

        [Header("バフ効果設定")]
        public AbilityBuffData ABILITY_BUFF_DATAS;

        public int LV;
        public int COST; // ポーズに入れるときのコスト

        //ストーリーの表示用
        public bool LAST; // 上位かどうか

        public int SOURCE_VOLUME; // 1章2章
        public int SOURCE_EPISODE; // 2話や3話
        public string SOURCE_EPISODE_STRING; // 2話や3話
        public bool SOURCE_OTHER_FLG; // その他フラグ

        public EABILITYCATEGORY eABILITYCATEGORY;

        public string DESCRIPTION;

        //特殊
        public bool EVENT_SKILL;

        [Header("バーストスキルの設定")]
        public BurstSkillPrm BURST_SKILL_PRM;

        [Header("MUGEN専用汎用魔法に優先度の高いキャラを指定")]
        public CHAR.ECHARAID mUGEN_PRIORITY_ECHARAID = CHAR.ECHARAID.CH_None;

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the CONBOs list, ABILITY_BUFF_DATAS,
        /// BURST_SKILL_PRM and the sprites stay shared with the original; changing their contents
        /// through the copy also changes the source ability.
        /// </summary>
        public Ability Clone()
        {
            return (Ability)MemberwiseClone();
        }

        #region 編集画面表示判定メソッド
        /// <summary>
        /// Returns true only when eVALUTYPE is BUFF or ENEMY_DEBUFF_ALL; every other type returns
        /// false.
        /// </summary>
        private bool IsEnable_ABILITY_BUFF()
        {
            if (eVALUTYPE == EABILITYTYPE.BUFF || eVALUTYPE == EABILITYTYPE.ENEMY_DEBUFF_ALL)
            {
                return true;
            }
            return false;
        }
        #endregion
    }

    [Serializable]
    public class BurstSkillPrm
    {
        [Header("BurstSkillのクールタイム")]
        public int COOL_TURN = 0;

        [Header("バースト")]
        public float COST;

        [Header("ラッシュ制限時間")]
        public float RASH_TIMEOUT_VALUE;

        [Header("ラッシュ魔法対象")]
        public COMDATA.EELEMENT RASH_ELEMENT;
    }

    [Serializable]
    public class AbilityMatrix
    {
        public EABILITID ID;
        public int MATRIX_ID;
    }
    
    [Serializable]
    public class AbilityBuffData
    {
        public EABILITY_ACTIVATION_CONDITION eABILITY_ACTIVATION_CONDITION = EABILITY_ACTIVATION_CONDITION.NONE;
        [Header("発動条件")]
        public int CONDITION_VALLUE = 0;
        public List<BuffDebuffIndividualData> eBUFFDEBUFFIDs;

        #region 編集画面表示判定メソッド
        /// <summary>
        /// Returns true only for the CRISIS activation condition; NONE and every other condition
        /// return false.
        /// </summary>
        private bool IsEnable_VALLUE()
        {
            if (eABILITY_ACTIVATION_CONDITION == EABILITY_ACTIVATION_CONDITION.CRISIS)
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
