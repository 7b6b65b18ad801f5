/*
 * Holds the battle-time state of one combatant, player or enemy: current and base HP/MP and stats,
 * weakness lists, hate, buffs and debuffs, turn flags, and helper objects for blocking, dodging
 * and action evaluation. A fresh instance has zero stats and a null BuffDEBuffs list until
 * InitEnemyStatus or InitPlayerStatus runs, so GetCriticalProb must be called after one of them.
 * Enemies are filled from an Enemy master entry, which is also passed to enemyData. Players are
 * filled from PlayerData.currentLacryma and keep that PlayerData. CopyCurrentLacrima goes the
 * other way, building a MemoryLacryma snapshot from a combatant.
 */
using System.Collections.Generic;
using UnityEngine;
using BU;
using GIMMICK;
using MAGIC;
using ABILITY;
using COMDATA;

namespace CHAR
{
    [System.Serializable]
    public class CharaData
    {
        public PlayerData PlayerData = new PlayerData();
        public ENEMY.EnemyData enemyData = new ENEMY.EnemyData();

        public int SEQ;
        public COMDATA.ECHARATYPE eCHARATYPE;
        public int currentHp;
        public int currentMp;
        /// <summary>
        /// 基礎ステータス
        /// </summary>
        public int Hp;
        public int Mp;
        public int MpGain;
        public int Atk;
        public int Def;
        public int Spd;
        public int Luc;
        /// <summary>
        /// 属性相性
        /// </summary>
        public List<WeakCrush> WEAKCRUSHs;
        public List<WeakElement> WEAKELEMENTs;
        /// <summary>
        /// 基本情報
        /// </summary>
        public COMDATA.EPOS ePOS;
        public Vector3 Pos;

        /// <summary>
        /// 現在の状態異常
        /// </summary>
        public int BreakTurn;

        /// <summary>
        /// 憎悪値
        /// </summary>
        public float Hate;

        /// <summary>
        /// バフデバフ
        /// </summary>
        public List<BUFFDEBUFF> BuffDEBuffs;

        /// <summary>
        /// 死んだフラグ
        /// </summary>
        public bool DeathFlg;

        /// <summary>
        /// ターンスキップフラグ
        /// </summary>
        public bool TurnSkipFlg;

        /// <summary>
        /// 味方が死んでいるフラグ
        /// </summary>
        public bool Enemy_Link_Death_Flg;

        /// <summary>
        /// 防御フラグ
        /// </summary>
        public GuardMagic GuardMagic;

        /// <summary>
        /// バフデバフのUI
        /// </summary>
        public GameObject BDUIStatus;

        /// <summary>
        /// ターンの終わり
        /// </summary>
        public bool TurnEndFlg;

        public BlockPrm blockPrm = new BlockPrm();

        /// <summary>
        /// 回避プロパティ
        /// </summary>
        public DodgePrm dodgePrm = new DodgePrm();

        /// <summary>
        /// ガードフラグ
        /// </summary>
        public bool GuardFlg;

        /// <summary>
        /// 戦闘中に作用しているギミックコンディション
        /// </summary>
        public BattleGimmickCondition battleGimmick;

        /// <summary>
        /// ギミックが発火したか
        /// </summary>
        public bool GimmikFireFLG;

        public ENEMY.EBODYTYPE bODYTYPE;

        public ActionData actionData = new ActionData();

        /// <summary>
        /// MemberwiseClone gives a shallow copy. The clone shares PlayerData, enemyData, blockPrm,
        /// dodgePrm, actionData, GuardMagic and every list with this instance, so a change to a
        /// buff list or flag object through one is seen through the other. Only value fields such
        /// as currentHp are independent.
        /// </summary>
        public CharaData Clone()
        {
            return (CharaData)this.MemberwiseClone();
        }





        #region INIT_DATA

        /// <summary>
        /// 敵データ初期化
        /// </summary>
        /// <param name="enemy"></param>
        public void InitEnemyStatus(ENEMY.Enemy enemy, COMDATA.EPOS epos, int seq, bool ELflg = false)
        {
            SEQ = seq;
            eCHARATYPE = COMDATA.ECHARATYPE.ENEMY;
            // Current and maximum HP/MP both start at the enemy's master values, and BreakTurn and
            // Hate start at zero; ELflg is stored as Enemy_Link_Death_Flg.
            currentHp = enemy.HP;
            currentMp = enemy.MP;
            BreakTurn = 0;
            Hate = 0;
            Hp = enemy.HP;
            Mp = enemy.MP;
            MpGain = enemy.MPGAIN;

            Atk = enemy.ATK;
            Def = enemy.DEF;
            Spd = enemy.SPD;
            Luc = enemy.LUC;
            // The weakness lists are assigned by reference, so they are the same list objects as
            // in the Enemy entry and edits through this instance change that entry.
            WEAKCRUSHs = enemy.WEAKCRUSHs;
            WEAKELEMENTs = enemy.WEAKELEMENTs;
            ePOS = epos;
            Pos = PositionManager.GetPOS(ePOS);
            Enemy_Link_Death_Flg = ELflg;
            // A new empty buff list on each setup, so buffs from an earlier use of this instance
            // do not carry over.
            BuffDEBuffs = new List<BUFFDEBUFF>();

            GuardMagic = new GuardMagic();
            GuardMagic.initializeGuardMagic();
            GuardFlg = false;

            bODYTYPE = enemy.BODYTYPE;

            // enemyData is set up from the same Enemy entry; for enemies, PlayerData stays as its
            // default instance.
            enemyData.InitEnemyData(enemy);
        }

        /// <summary>
        /// Touches only enemyData, handing it the Enemy entry and a list of ActionListEX entries;
        /// stats, position and flags here are left as they are.
        /// </summary>
        public void InitEnemyStatusResume(ENEMY.Enemy enemy, List<ENEMY.ActionListEX> aexs)
        {
            enemyData.ResumeInitEnemyData(enemy, aexs);
        }

        /// <summary>
        /// プレーヤーデータ初期化
        /// </summary>
        /// <param name="playerData"></param>
        public void InitPlayerStatus(PlayerData playerData, COMDATA.EPOS epos, int seq = 0)
        {
            SEQ = seq;
            eCHARATYPE = COMDATA.ECHARATYPE.PLAYER;
            // Stats come from playerData.currentLacryma; as with enemies, WEAKCRUSHs and
            // WEAKELEMENTs end up as the same list objects.
            currentHp = playerData.currentLacryma.Hp;
            currentMp = playerData.currentLacryma.Mp;
            BreakTurn = 0;
            Hate = 0;
            Hp = playerData.currentLacryma.Hp;
            Mp = playerData.currentLacryma.Mp;
            MpGain = playerData.currentLacryma.MpGain;

            Atk = playerData.currentLacryma.Atk;
            Def = playerData.currentLacryma.Def;
            Spd = playerData.currentLacryma.Spd;
            Luc = playerData.currentLacryma.Luc;

            WEAKCRUSHs = playerData.currentLacryma.WEAKCRUSHs;
            WEAKELEMENTs = playerData.currentLacryma.WEAKELEMENTs;

            ePOS = epos;
            Pos = PositionManager.GetPOS(ePOS);

            BuffDEBuffs = new List<BUFFDEBUFF>();

            // The PlayerData reference is kept so that CopyCurrentLacrima can later read its
            // currentLacryma lists.
            PlayerData = playerData;

            GuardMagic = new GuardMagic();

            GuardMagic.initializeGuardMagic();
            Enemy_Link_Death_Flg = false;

            GuardFlg = false;

        }

        /// <summary>
        /// 現状のラクリマ保存データ
        /// </summary>
        /// <param name="charaData"></param>
        public MemoryLacryma CopyCurrentLacrima(CharaData charaData)
        {
            // Works on the charaData argument, not on this instance. Stats come from the
            // combatant's base fields (Hp, Atk and so on, not currentHp). Ability, magic, weakness
            // and book cover lists come from its PlayerData.currentLacryma. The snapshot's lists
            // receive the same element objects, not copies.
            var currentLacryma = new MemoryLacryma();
            var target = charaData;
            currentLacryma.Hp = target.Hp;
            currentLacryma.Mp = target.Mp;
            currentLacryma.MpGain = target.MpGain;
            currentLacryma.Atk = target.Atk;
            currentLacryma.Def = target.Def;
            currentLacryma.Spd = target.Spd;
            currentLacryma.Luc = target.Luc;

            foreach (var ability in target.PlayerData.currentLacryma.AbilityIds)
            {
                currentLacryma.AbilityIds.Add(ability);
            }

            foreach (var cell in target.PlayerData.currentLacryma.AbilityMatrices)
            {
                currentLacryma.AbilityMatrices.Add(cell);
            }

            foreach (var magic in target.PlayerData.currentLacryma.MagicList)
            {
                // NewFlg is cleared on the source magic object itself, the same object added to
                // the snapshot, so the live lacryma's magics lose the flag too.
                magic.NewFlg = false;
                currentLacryma.MagicList.Add(magic);
            }

            foreach (var weakCrush in target.PlayerData.currentLacryma.WEAKCRUSHs)
            {
                currentLacryma.WEAKCRUSHs.Add(weakCrush);
            }

            foreach (var weakElement in target.PlayerData.currentLacryma.WEAKELEMENTs)
            {
                currentLacryma.WEAKELEMENTs.Add(weakElement);
            }

            foreach (var mgicid in target.PlayerData.currentLacryma.bookCover.eMAGICIDs)
            {
                currentLacryma.bookCover.eMAGICIDs.Add(mgicid);
            }

            foreach (var eabilid in target.PlayerData.currentLacryma.bookCover.EABILITIDs)
            {
                currentLacryma.bookCover.EABILITIDs.Add(eabilid);
            }

            currentLacryma.bookCover.color = target.PlayerData.currentLacryma.bookCover.color;

            foreach (var DungeonRoomStep in target.PlayerData.currentLacryma.Dsteps)
            {
                // Dungeon steps and points are the only elements cloned, so the snapshot does not
                // share them with the live data.
                currentLacryma.Dsteps.Add(DungeonRoomStep.Clone());
            }

            foreach (var dpoint in target.PlayerData.currentLacryma.dPoints)
            {
                currentLacryma.dPoints.Add(dpoint.Clone());
            }

            return currentLacryma;
        }
        #endregion

        #region GET_DATA
        /// <summary>
        /// クリッティカル確率の取得
        /// </summary>
        public float GetCriticalProb()
        {
            // Sums Value over every buff or debuff whose value type is CRITICAL, with no clamp.
            // For example, entries of 0.1 and 0.05 give 0.15, and no such entry gives 0.
            var prb = 0.0f;
            foreach (var buffDebuff in BuffDEBuffs)
            {
                if (buffDebuff.vALUTYPE == EVALUTYPE_BUFFDEBUFF.CRITICAL)
                    prb += buffDebuff.Value;
            }

            return prb;
        }
        #endregion
    }

}
