/*
 * Serializable master entries for enemies: base stats, sprite, animator, display offsets and
 * scales, drop items, and two lists of action conditions. ActionList and ActionListMulti each have
 * a running total kept beside them.
 */
using CHAR;
using COMDATA;
using GIMMICK;
using MAGIC;
using System;
using System.Collections.Generic;
using UnityEngine;
using BU;
using ITEM;

namespace ENEMY
{
    [System.Serializable]
    public class Enemy
    {
        public Sprite IMGENEMY;
        public EENEMYID ID;
        public string NAME;
        public int HP;
        public int ATK;
        public int DEF;
        public bool LIBRARY_HIDDEN_FLG;
        public RuntimeAnimatorController AC_ENEMY;
        public Vector3 MASK_OFFSET;
        public Vector2 MASK_SIZE;
        public Vector3 MASK_SCALE;
        public ENEMYRACE eNEMYRACE;
        public EENEMYTYPE eNEMYTYPE;
        public List<WeakCrush> WEAKCRUSHs = new List<WeakCrush>();
        public List<WeakElement> WEAKELEMENTs = new List<WeakElement>();
        public ESIZE eSIZE;
        public float FXadjustY;
        public float FXadjustX;
        public int LID;
        public int DROP_DP;
        public int DROP_J;
        public int MP;
        public int MPGAIN;
        public int SPD;
        public int LUC;
        public int ACTIONS;
        public Item DROP_ITEM_N;
        public Item DROP_ITEM_R;
        public Item DROP_ITEM_SR;
        public Item DROP_ITEM_UR;
        public Vector3 SHADOW_ADJUST;
        public Vector3 ENEMY_STATUS_POS;
        [Header("ライブラリに表示用スケール設定")]
        public Vector3 LIB_SCALE = new Vector3(1, 1, 1);
        public int BREAK;
        public float PIVOT;
        public EBODYTYPE BODYTYPE;
        public float SHADOWWIDTH = 1.0f;
        public int MAXBREAK = 10;
        public int BREAKINTERVAL = 2;
        /// <summary>
        /// SCALE defaults to zero, unlike LIB_SCALE, which defaults to one on every axis.
        /// </summary>
        public Vector3 SCALE = Vector3.zero;
        public bool SHADOW = true;
        public bool GIMMICK_SHORT_FLG = false;

        [Header("敵の行動条件リスト")]
        public int AL_TOTAL;
        public List<ActionList> ActionList;

        [Header("敵の行動条件リスト")]
        public int MAL_TOTAL;
        public List<ActionList> ActionListMulti;

        [Header("開幕バフリスト")]
        public List<BuffDebuffIndividualData> START_BUFFDEBUFF;

        /// <summary>
        /// Shallow copy, so the clone shares ActionList, ActionListMulti, the weakness lists and
        /// the drop items with the original.
        /// </summary>
        public Enemy Clone()
        {
            return (Enemy)this.MemberwiseClone();
        }
    }

    [System.Serializable]
    public class ActionListEX : ActionList
    {
        public bool DoActionFlg;
    }

    [System.Serializable]
    public class ActionList
    {
        /// <summary>
        /// NAME and TOTALMAG are overwritten by EnemyMaster.OnValidate from the other fields, so
        /// values typed into them are replaced.
        /// </summary>
        public string NAME;

        public int TOTALMAG;

        public bool UniqActionFlg;

        public bool NOTINTERCEPT;

        public EPATTERN ePATTERN;

        public float CONDITIONS;

        /// <summary>
        /// PROB defaults to 10 and ACTION_COUNT to 1; EnemyMaster.CheckAL treats a MAGICIDs count
        /// not divisible by ACTION_COUNT as invalid.
        /// </summary>
        public int PROB = 10;

        public int ACTION_COUNT = 1;

        public List<EMAGICID> MAGICIDs;

    }
}
