/*
 * Builds a per-battle copy of an enemy's master definition. InitEnemyData copies the display,
 * type, drop, shadow and break values from an Enemy and picks its action list by quest type and
 * party size. ResumeInitEnemyData copies the same values but rebuilds the action list from
 * ActionListEX entries passed in by the caller. Both paths fill ActionListEXs through one of two
 * SetActionList overloads, which clear the list and add fresh copies, so the result never shares
 * entry objects with its source. The name comes from the INPUT string table, keyed by the enemy
 * id's enum name.
 */
using MAGIC;
using QUEST;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ENEMY
{
    public class EnemyData
    {
        //id
        public EENEMYID eENEMYID;
        //名前
        public string Name;
        public Sprite ImgEnemy;
        public RuntimeAnimatorController Ac_Enemy;
        public List<MAGIC.EMAGICID> eMAGICIDs = new List<MAGIC.EMAGICID>();
        public Vector3 mask_offset;
        public Vector3 mask_size;
        public Vector3 mask_scale;
        public ENEMYRACE eNEMYRACE;
        public EENEMYTYPE eNEMYTYPE;
        public ESIZE eSIZE;
        public int ACTION_COUNT = 1;

        //エフェクトの調整用の数値
        public float FXadjustY;
        public float FXadjustX;


        /// <summary>
        /// ドロップDP
        /// </summary>
        public int Drop_DP;
        /// <summary>
        /// ドロップJ
        /// </summary>
        public int Drop_J;

        /// <summary>
        /// Working action entries for this enemy; each init method replaces the list with a new
        /// one, and the entries are copies, so changing them leaves the Enemy master untouched.
        /// </summary>
        public List<ActionListEX> ActionListEXs;
        public bool NOTINTERCEPT;
        public int Action;

        /// <summary>
        /// ドロップアイテム
        /// </summary>
        public ITEM.Item Drop_Item_N;
        /// <summary>
        /// ドロップアイテム
        /// </summary>
        public ITEM.Item Drop_Item_R;
        /// <summary>
        /// ドロップアイテム
        /// </summary>
        public ITEM.Item Drop_Item_SR;
        /// <summary>
        /// ドロップアイテム
        /// </summary>
        public ITEM.Item Drop_Item_UR;

        public float ShadowWinth;
        public Vector3 ShadowAdjust;

        public int Break;
        public int MaxBreak;
        public int BreakInteval;

        /// <summary>
        /// Needs the GameManager save data; currentDungeon may be null, in which case the switch is
        /// skipped and the base action list is kept.
        /// </summary>
        public void InitEnemyData(Enemy enemy)
        {
            SaveData sd = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();

            //id
            eENEMYID = enemy.ID;
            //名前
            Name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, enemy.ID.ToString());
            eENEMYID = enemy.ID;
            //イメージ画像
            ImgEnemy = enemy.IMGENEMY;
            //アニメーター
            Ac_Enemy = enemy.AC_ENEMY;
            //表示サイズ
            mask_offset = enemy.MASK_OFFSET;
            mask_size = enemy.MASK_SIZE;
            mask_scale = enemy.MASK_SCALE;
            //タイプ
            eNEMYRACE = enemy.eNEMYRACE;
            eNEMYTYPE = enemy.eNEMYTYPE;
            eSIZE = enemy.eSIZE;
            FXadjustY = enemy.FXadjustY;
            FXadjustX = enemy.FXadjustX;
            //ドロップDP
            Drop_DP = enemy.DROP_DP;
            //ドロップJ
            Drop_J = enemy.DROP_J;
            //行動内容
            ActionListEXs = new List<ActionListEX>();
            // The base list is always loaded first; the switch below can only replace it, never
            // extend it, because SetActionList clears before adding.
            SetActionList(enemy.ActionList);
            if (sd.currentDungeon != null)
            {
                switch (sd.currentDungeon.eQUESTTYPE)
                {
                    case EQUESTTYPE.SOLO:
                        break;
                    case EQUESTTYPE.MULTI:

                        // Multi play swaps in ActionListMulti only when GIMMICK_SHORT_FLG is set;
                        // otherwise the base list loaded above stays.
                        if (enemy.GIMMICK_SHORT_FLG)
                        {
                            SetActionList(enemy.ActionListMulti);
                        }
                        break;
                    // Example: a MUGEN run with one character, or with two characters and the flag
                    // off, keeps the base list; two or more characters with the flag on get
                    // ActionListMulti.
                    case EQUESTTYPE.MUGEN:
                        //mugenの場合はキャラが2人以上ならマルチ用の行動リストで初期化する
                        if (sd.charaDatas.Count >= 2&& enemy.GIMMICK_SHORT_FLG)
                        {
                            SetActionList(enemy.ActionListMulti);
                        }
                        break;
                }
            }

            //行動回数
            Action = enemy.ACTIONS;
            Drop_Item_N = enemy.DROP_ITEM_N;
            Drop_Item_R = enemy.DROP_ITEM_R;
            Drop_Item_SR = enemy.DROP_ITEM_SR;
            Drop_Item_UR = enemy.DROP_ITEM_UR;
            //影の幅
            ShadowWinth = enemy.SHADOWWIDTH;
            ShadowAdjust = enemy.SHADOW_ADJUST;
            //アーマー関連
            Break = enemy.BREAK;
            MaxBreak = enemy.MAXBREAK;
            BreakInteval = enemy.BREAKINTERVAL;

        }


        /// <summary>
        /// 復帰処理用の初期化
        /// </summary>
        public void ResumeInitEnemyData(Enemy enemy, List<ActionListEX> listEX)
        {


            //id
            eENEMYID = enemy.ID;
            //名前
            Name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, enemy.ID.ToString());
            eENEMYID = enemy.ID;
            //イメージ画像
            ImgEnemy = enemy.IMGENEMY;
            //アニメーター
            Ac_Enemy = enemy.AC_ENEMY;
            //表示サイズ
            mask_offset = enemy.MASK_OFFSET;
            mask_size = enemy.MASK_SIZE;
            mask_scale = enemy.MASK_SCALE;
            //タイプ
            eNEMYRACE = enemy.eNEMYRACE;
            eNEMYTYPE = enemy.eNEMYTYPE;
            eSIZE = enemy.eSIZE;
            FXadjustY = enemy.FXadjustY;
            FXadjustX = enemy.FXadjustX;
            //ドロップDP
            Drop_DP = enemy.DROP_DP;
            //ドロップJ
            Drop_J = enemy.DROP_J;
            //行動内容
            ActionListEXs = new List<ActionListEX>();
            // Unlike InitEnemyData, the action list comes from listEX rather than from the Enemy
            // master, so quest type and party size are not checked again, and each entry's
            // DoActionFlg is carried over.
            SetActionList(listEX);

            Quest cQ = SingletonMonoBehaviour<GameManager>.Ins.questMaster.Quests.Find(q => q.ID == SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().currentDungeon.qUESTID);
            //行動回数
            Action = enemy.ACTIONS;
            Drop_Item_N = enemy.DROP_ITEM_N;
            Drop_Item_R = enemy.DROP_ITEM_R;
            Drop_Item_SR = enemy.DROP_ITEM_SR;
            Drop_Item_UR = enemy.DROP_ITEM_UR;
            //影の幅
            ShadowWinth = enemy.SHADOWWIDTH;
            ShadowAdjust = enemy.SHADOW_ADJUST;
            //アーマー関連
            Break = enemy.BREAK;
            MaxBreak = enemy.MAXBREAK;
            BreakInteval = enemy.BREAKINTERVAL;
        }

        /// <summary>
        /// Converts master ActionList entries into new ActionListEX objects, copying each listed
        /// field; DoActionFlg is not set, so each new entry keeps ActionListEX's initial value.
        /// MAGICIDs is copied into a new list, so later edits to an entry's magic list do not reach
        /// the master.
        /// </summary>
        void SetActionList(List<ActionList> ac)
        {
            ActionListEXs.Clear();
            foreach (ActionList a in ac)
            {
                ActionListEX alex = new ActionListEX();
                alex.NOTINTERCEPT = a.NOTINTERCEPT;
                alex.CONDITIONS = a.CONDITIONS;
                alex.ePATTERN = a.ePATTERN;
                alex.MAGICIDs = new List<EMAGICID>(a.MAGICIDs);
                alex.PROB = a.PROB;
                alex.UniqActionFlg = a.UniqActionFlg;
                alex.ACTION_COUNT = a.ACTION_COUNT;
                ActionListEXs.Add(alex);
            }
        }

        /// <summary>
        /// Same copy for ActionListEX sources, used on resume, and it also copies DoActionFlg.
        /// Passing ActionListEXs itself would clear it before the loop and leave the list empty.
        /// </summary>
        void SetActionList(List<ActionListEX> alex)
        {
            ActionListEXs.Clear();
            foreach (ActionListEX a in alex)
            {
                ActionListEX c = new ActionListEX();
                c.NOTINTERCEPT = a.NOTINTERCEPT;
                c.CONDITIONS = a.CONDITIONS;
                c.ePATTERN = a.ePATTERN;
                c.MAGICIDs = new List<EMAGICID>(a.MAGICIDs);
                c.PROB = a.PROB;
                c.UniqActionFlg = a.UniqActionFlg;
                c.ACTION_COUNT = a.ACTION_COUNT;
                c.DoActionFlg = a.DoActionFlg;
                ActionListEXs.Add(c);
            }
        }
    }
}
