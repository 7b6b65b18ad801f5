/*
 * ScriptableObject asset that holds every quest definition and the serializable classes it is
 * built from. OnValidate fills in the HP, ATK and DEF totals of each enemy group in enemy and
 * elite rooms by summing stats from the linked EnemyMaster, logging warnings for multi-wave groups
 * and unplaced enemies. CheckEnemyGroup edits the two labyrinth quests so that a lone enemy placed
 * at MD_CENTER is moved to S_CENTER. Quest.UPDPROB rebuilds the event cut list from event rooms,
 * Quest equality uses only the ID, and QuestDetails.GetEDUNGEONID picks a dungeon ID at random for
 * each floor.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ENEMY;
using MAGIC;
using AUDIO;
using UnityEngine.Serialization;

namespace QUEST
{
    [CreateAssetMenu(fileName = "Quest", menuName = "Masters/Quest")]
    public class QuestMaster : ScriptableObject
    {
        public List<Quest> Quests = new List<Quest>();
        [SerializeField]
        private EnemyMaster emaster;
        /// <summary>
        /// Each group's totals are reset to zero and then summed again, so repeated validation
        /// never accumulates. For example, a group holding enemies with HP 100 and 250 ends with HP
        /// 350. Only ENEMY and ENEMY_ELITE rooms are processed, and FLOORMASTARs are not summed
        /// here.
        /// </summary>
        public void OnValidate()
        {
             Quests.ForEach(q =>
            {
                q.QUESTDETAILs.ForEach(qd =>
                {
                    qd.eROOMTYPEs.ForEach(r =>
                    {
                        EV.EROOMTYPE eROOMTYPE = r.eROOMTYPE;
                        switch (eROOMTYPE)
                        {
                            case EV.EROOMTYPE.ENEMY:
                            case EV.EROOMTYPE.ENEMY_ELITE:
                                r.ENEMYGROUPDATAs.ForEach(egs=>{
                                    egs.HP = 0;
                                    egs.ATK = 0;
                                    egs.DEF = 0;
                                    // Warns when a group has two or more waves, but the stats of
                                    // every wave are still added into the same totals.
                                    if(egs.eNEMYGROUPs.Count>1){
                                        DebugLog.LogWarning("WAVE WARNING OVER 2"+qd.FloorNumber + r.eROOMTYPE + q.ID);
                                    }
                                    egs.eNEMYGROUPs.ForEach(eds=>{
                                        eds.eNEMYDATAs.ForEach(edss=>{
                                            // Find returns the first master entry with a matching
                                            // ID. An ID that is not found adds nothing and
                                            // produces no warning.
                                            var found = emaster.ENEMYs.Find(m => m.ID == edss.eNEMYID);
                                            if(found!=null){
                                                egs.HP += found.HP;
                                                egs.ATK += found.ATK;
                                                egs.DEF += found.DEF;
                                            }
                                            // An enemy without a position still has its stats
                                            // counted; only a warning is logged.
                                            if(edss.ePOS == COMDATA.EPOS.NONE){
                                                DebugLog.LogWarning("DF_UNDER"+qd.FloorNumber + r.eROOMTYPE + q.ID);
                                            }
                                        });
                                    });
                                });
                                break;
                        }
                    });
                });
            });
        }
        /// <summary>
        /// Changes data only for QS_LABYRINTH and QS_DEEP_LABYRINTH. A group with exactly one enemy
        /// at MD_CENTER is moved to S_CENTER and logged. Groups with zero or several enemies, or a
        /// single enemy at any other position, are untouched, so a second run finds nothing left to
        /// change.
        /// </summary>
        public void CheckEnemyGroup(){
            Quests.ForEach(q =>
            {
                if((q.ID==EQUESTID.QS_LABYRINTH)|| (q.ID==EQUESTID.QS_DEEP_LABYRINTH)){
                    q.QUESTDETAILs.ForEach(qd =>
                    {
                        qd.eROOMTYPEs.ForEach(r =>
                        {
                            if(r.eROOMTYPE==EV.EROOMTYPE.ENEMY||r.eROOMTYPE == EV.EROOMTYPE.ENEMY_ELITE){
                                r.ENEMYGROUPDATAs.ForEach(eg=>{
                                    eg.eNEMYGROUPs.ForEach(eeg=>{
                                        if((eeg.eNEMYDATAs.Count==1)&&(eeg.eNEMYDATAs[0].ePOS==COMDATA.EPOS.MD_CENTER)){
                                            eeg.eNEMYDATAs[0].ePOS=COMDATA.EPOS.S_CENTER;
                                            Debug.Log("CHECK_EG"+q.ID+"/"+qd.FloorNumber+"/"+r.eROOMTYPE+"/"+eeg.eNEMYDATAs[0].eNEMYID+":"+eeg.eNEMYDATAs[0].ePOS);
                                        }
                                    });
                                });
                            }
                        });
                        // Floor master groups get the same single-enemy repositioning for every
                        // floor of these quests, independent of the room types.
                        qd.FLOORMASTARs.ForEach(fl=>{
                                    fl.eNEMYGROUPs.ForEach(eeg=>{
                                        if((eeg.eNEMYDATAs.Count==1)&&(eeg.eNEMYDATAs[0].ePOS==COMDATA.EPOS.MD_CENTER)){
                                            eeg.eNEMYDATAs[0].ePOS=COMDATA.EPOS.S_CENTER;
                                            Debug.Log("CHECK_EG"+q.ID+"/"+qd.FloorNumber+"/"+eeg.eNEMYDATAs[0].eNEMYID+":"+eeg.eNEMYDATAs[0].ePOS);
                                        }
                                    });
                        });
                    });
                }
            });
        }
    }
    [Serializable]
    public class Quest
    {
        /// <summary>
        /// ID alone decides Equals and GetHashCode, so two entries with the same ID are treated as
        /// the same quest.
        /// </summary>
        public EQUESTID ID;
        public string NAME;
        public string DESCRIPTION;

        [Header("クエストの種類(ソロマルチ)")]
        public EQUESTTYPE eQUESTTYPE;
        [Header("KEYクエストかどうかのフラグ")]
        public bool KEYQUEST;
        [Header("クエスト開始条件")]
        public List<QuestCondition> QUESTCONDITIONs;
        [Header("最大階層数")]
        public int MaxFloor;
        [Header("クエストの詳細（ダンジョンの内部構成の詳細）")]
        public List<QuestDetails> QUESTDETAILs;
        [Header("MULTIモードでのみ有効なランタンの残量がなくなったがない場合のデメリット効果")]
        public ELantanShortageEffectType eLANTAN_SHORTAGE_EFFECT_TYPE = ELantanShortageEffectType.AVOID;
        [Header("ランタンの残量がなくなったがない場合のデメリット効果量")]
        public int LANTAN_SHORTAGE_VALUE = 0;
        [Header("ダンジョンの入り口に使用するパネル")]
        public RuntimeAnimatorController StartAC;
        [Header("ダンジョン探索方向（意味なし）")]
        public EDIRECTION eDIRECTION;
        [Header("デフォルト難易度設定")]
        public DIFF.EDEFFID DEFAULT_DIFFICULTY;
        [Header("難易度設定")]
        public List<DIFF.EDEFFID> eDEFFIDs;
        public List<QuestReward> QUESTREWARDs;
        [Header("初期解放のランタンアビリティ")]
        public LANTAN.ELANTANABILITYID lANTANABILITYID;
        [Header("ダンジョンID")]
        public DUN.EDUNGEONID eDUNGEONID;
        [Header("ラビとの会話イベント用のカットシーンリスト")]
        public List<QuestTalk> QUEST_LABI_TALK;
        [Header("クエスト選択シーンのオブジェクトの位置")]
        public Vector3 QUEST_BOARD_POS;
        [Header("クエストアイコンの上のUI画像")]
        public Sprite QUESTPAPER;
        [Header("選択画面のアイコン")]
        public Sprite QuestIcon;
        [Header("選択画面のアイコンアニメーション")]
        public RuntimeAnimatorController QuestAC;
        [Header("ダンジョンにおける床の再生成先の指定")]
        public List<FloorCNV> FLOOR_CNVs;
        [Header("ダンジョンにおける床の再生成先の指定")]
        public EBGM BGM;

        [Header("スタート階層(デフォルト１F)")]
        public int StartFloor = 1;
        [Header("クエスト開始後すぐにイベント(設定が１件でもあれば)")]
        public List<BattleQuest> BallteQuests;

        [Header("不明")]
        public int ItemCarried = 3;
        [Header("マルチの必須エントリ人数")]
        public int MUlTI_ENTRY_NUM;
        [Header("非表示にするクリアカット")]
        public CUT.ECUTID HideClear_CUTID;

        [Header("再表示にするクリアカット")]
        public CUT.ECUTID ReShowClear_CUTID;
        [Header("難易度（意味なし）")]
        public EQUESTRANK eQUESTRANK;
        [Header("MUGENダンジョン用ループ開始の階層)")]
        public QuestMugenPrm MUGENPRM;
        [Header("DUNGEON選択機能の設定)")]
        public List<DungeonSelectPrm> DUNGEONSELECTPRMs;
        [Header("部屋の中で発生させるカットシーン情報)")]
        public List<EventCut> MugenEventCuts;

        /// <summary>
        /// Clears MugenEventCuts, then appends the EventCuts of every EVENT room across all floors,
        /// in floor and room order. Duplicates are kept, and other room types add nothing.
        /// </summary>
        public void UPDPROB()
        {
            MugenEventCuts.Clear();
            QUESTDETAILs.ForEach(q =>
            {
                q.eROOMTYPEs.ForEach(qd =>
                {
                    if (qd.eROOMTYPE == EV.EROOMTYPE.EVENT)
                        MugenEventCuts.AddRange(qd.EventCuts);
                });
            });
        }

        /// <summary>
        /// Requires the exact same runtime type and then compares only the ID, so a subclass
        /// instance never equals a base Quest even when their IDs match.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            Quest q = (Quest)obj;
            return ID == q.ID;
        }
        /// <summary>
        /// Hashes the ID, which keeps this consistent with Equals for use in dictionaries and sets.
        /// </summary>
        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }
    }
    [Serializable]
    public class BattleQuest
    {
        [Header("難易度")]
        public DIFF.EDEFFID eDEFFID;
        [Header("初回イベント")]
        public CUT.ECUTID eCUTID_FIRST;
        [Header("初回イベントクリア済みの場合こちら")]
        public CUT.ECUTID eCUTID;
        [Header("敵")]
        public EnemyGroupData DirectEnemy;
        [Header("WAVEカウントを戦闘開始まえに挟むかどうか")]
        public bool BattleWaveCountFlg;
    }
    [Serializable]
    public class QuestMugenPrm
    {
        [Header("ダンジョンのループ開始階層")]
        public int StartLoopNum;
    }
    [Serializable]
    public class FloorCNV
    {
        [Header("変更前の床の種類")]
        public EV.EROOMTYPE eROOMTYPE;
        [Header("変更後の床の種類")]
        public List<EV.EROOMTYPE> roomEvents;
    }
    [Serializable]
    public class QuestTalk
    {
        [Header("再生するカットID")]
        public CUT.ECUTID eCUTID;
        [Header("再生する条件")]
        public List<CUT.ECUTID> CONDITIONs;
        [Header("発生確率 :他の発生可能性のある全イベントに対して指定した割合で発生確率を出します")]
        public int PROB;
        [HideInInspector]
        public float room_prob_min;
        [HideInInspector]
        public float room_prob_max;
    }
    [Serializable]
    public class QuestDetails
    {
        [Header("ダンジョンID")]
        public List<DUN.EDUNGEONID> FlooreDUNGEONIDs;
        [Header("階層数")]
        public int FloorNumber;
        [Header("階層数/MAPランダム生成時に使用")]
        public int MaxRoomCount;
        [Header("ランタンの初期数")]
        public int MAXSTEPS;
        [Header("階跨ぎの焚火イベント")]
        public bool BornFierFlg;
        [Header("総ランタン入手量制限")]
        public int MaxLantan;
        [Header("総ラクリマ入手量制限数")]
        public int MaxLacrima;
        [Header("MAP生成種別")]
        public EDungeonCreateType EDUNGEON_CREATE_TYPE;
        [Header("固定MAP ID")]
        public List<MAPDATA.MAPID> mAPIDs;
        [Header("フロアボスの移動量")]
        public int BOSSSTEPS = 3;
        [Header("ルーム内のイベント詳細")]
        public List<QuestRoomTypeDetails> eROOMTYPEs;
        [Header("SHOP抽選情報(魔法だけは別ロジックで抽選指定ので設置しても無意味)")]
        public List<DungeonShop> dungeonShops;
        [Header("次のフロアへのイベント情報)")]
        public List<QuestNextEvent> NEXTEVENTs;
        [Header("フロアマスターの敵情報)")]
        public List<EnemyGroupData> FLOORMASTARs;
        [Header("層ごとの個別BGM(nullの場合クエスト全体のBGM)")]
        public EBGM BGM = EBGM.NONE;
        
        [Header("無限ダンジョン用の設定")]
        public MUGEN_QUEST_DETAIL mUGEN_QUEST_DETAIL;

        #region 編集画面表示判定メソッド
        /// <summary>
        /// Returns true only for the three QUEST_MAP_TYPE values, MUGEN_QUEST and DIVE_TUTORIAL;
        /// every other create type returns false.
        /// </summary>
        private bool IsEnable_MAPID()
        {
            switch (EDUNGEON_CREATE_TYPE)
            {
                case EDungeonCreateType.QUEST_MAP_TYPE_1:
                case EDungeonCreateType.QUEST_MAP_TYPE_2:
                case EDungeonCreateType.QUEST_MAP_TYPE_3:
                case EDungeonCreateType.MUGEN_QUEST:
                case EDungeonCreateType.DIVE_TUTORIAL:
                    return true;
            }
            return false;
        }
        #endregion
        /// <summary>
        /// An empty list returns NOTHING, and the log says the quest-level DUNGEONID then takes
        /// priority. Otherwise one entry is chosen through FTDRandom.Range(0, Count), so repeated
        /// calls on the same floor can return different IDs.
        /// </summary>
        public DUN.EDUNGEONID GetEDUNGEONID()
        {
            if(FlooreDUNGEONIDs.Count == 0)
            {
              Debug.Log("Quest Master :QuestDetails DUNGEONID未設定　QuestのDUNGEONID優先");
              return DUN.EDUNGEONID.NOTHING;
            }
            int rnd = FTDRandom.Range(0, FlooreDUNGEONIDs.Count);
            Debug.Log("GetMAPID rnd:"+rnd.ToString());
        
            return FlooreDUNGEONIDs[rnd];
        }
    }

    [Serializable]
    public class MUGEN_QUEST_DETAIL
    {
        [Header("無限ダンジョン用の難易度難易度設定")]
        public ExMugenParam EX_MUGEN_PARAM;

        [Header("無限ダンジョン用の設定ベースとしたクエストがソロ用だったステータスにブーストかける")]
        public bool MUGEN_BASE_SOLO;
    }
    [Serializable]
    public class ExMugenParam
    {
        [Header("//HP += HP* EnemyHP")]
        public float ExEnemyHP;
        [Header("//ATK += EnemyATK")]
        public float ExEnemyATK;
        [Header("//DEF += EnemyDEF")]
        public float ExEnemyDEF;
    }
    [Serializable]
    public class EventCut
    {
        public CUT.ECUTID eCUTID;
        public float prob;
        public List<CUT.ECUTID> CONDITIONs;
        public CUT.ECUTID CLEARCUT;
    }
}
