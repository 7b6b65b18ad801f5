/*
 * Defines the parameter types handed to the cut-scene manager and the shared state fields of
 * CutSceneManager itself. CutSceneManager_in bundles what a cut scene starts with and ends on: the
 * starting cue ID, cut-in data, shop and enemy group data, the end notification, the destination
 * scene, quest and guild information, and flags for battle and result handling. CutInData and its
 * DungeonSelectIF are created by field initializers, so a new CutSceneManager_in always holds both
 * objects. The partial class fields hold the lists that the manager's methods fill and read:
 * spawned UI and character objects, live battle targets, loaded cue orders, shadows, action
 * messages and shop stock.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CHAR;
using COMDATA;
using SYS;
using AUDIO;
using QUEST;
using DS;
using UnityEngine.Events;
using MAGIC;
using ENEMY;
using UnityEngine.EventSystems;
using CUT;
using UniRx;
using Cysharp.Threading.Tasks;
using Slider = UnityEngine.UI.Slider;
using TMPro;

/// <summary>
/// A UnityEvent with one UnitEventOut argument. Because UnitEventOut is a class, a listener can set
/// its result and the invoker can read the same instance afterwards.
/// </summary>
public class MyEvent : UnityEvent<UnitEventOut> { }

public class UnitEventOut
{
    public bool result;
}

/// <summary>
/// Pairs a UI object with an order-in-layer number and an active flag kept beside it; the manager
/// keeps a list of these for super battles.
/// </summary>
public class BDUIPickUp
{
    public GameObject UIOBJ;
    public int bk_OrderinLayer;
    public bool bk_ActiveFlg;
}

public class CutSceneManager_in 
{
    public ECUTID eCUTID1; //起動時のキューID

    /// <summary>
    /// Initialized here, so cutInData and its DungeonSelectIF are non-null unless a caller replaces
    /// them.
    /// </summary>
    public CutInData cutInData = new CutInData(); //カットイン用データ

    public ShopData ShopData;

    public EnemyGroupData enemyGroupData; //エネミーグループデータ

    /// <summary>
    /// Left null unless the caller assigns it.
    /// </summary>
    public UnityEvent EndEvent; //終了通知
    public EADDRES eADDRES; //シーン遷移先
    public GUILD.EGUILDID EGUILDID;
    public bool GUILDCUT_FLG;

    public CUT_MASTER_TYPE cUT_MASTER_TYPE;//キュービジュアルジエン レベル用
    public EBGM BackUpBGM; //シーン遷移で戻る前にBGMを保馮（エンディングで使用）
    public EQUESTTYPE QUESTTYP; //クエストタイプの情報を保持　（ワールドマップ以外から戻るときの分岐用）

    public EENEMYID CUT_ENEMYID;	//戦いに行くかどうか判定するため
    public CUT_ENDEVENT_TYPE cUT_ENDEVENT_TYPE;//キューリザルト再開のパラメータ
    public bool ResumeFlg;//キュー戦闘再初期化用

    public ECUTINTEXTTIMING eCUTINTEXTTIMING;//キューインテキストのタイミング指定用

    public bool SkipBattleLoseResult;	//戦闘敗北時のメッセージ送りスキップ用フラグ

    public bool BattleWaveCountFlg;      //戦闘時の戦闘回数送りフラグ(デフォルトは直進)

    public bool FLOORSTART_REST;
}

public class CutInData
{
    public ECHARAID eCHARAID;//CUTIN用ECHARAID
    
    public DungeonSelectIF DungeonSelectIF = new DungeonSelectIF(); //カットイン中のダンジョン選択
}

public class DungeonSelectIF
{
    public bool EnableDungeonSelect;//カットイン中のダンジョン選択の有効フラグ
    public E_DUNGEON_FLOOR_TYPE e_DUNGEON_FLOOR;//カットイン中のダンジョン選択のタイプ
}
    
public partial class CutSceneManager : MonoBehaviour
{
    bool talkwait = true; //Talk用フラグ
    private Vector3 _scrollstartMarker = new Vector3(0, 0);
    private readonly float _scrollMoveLength = 2000.0f; //スクロール量
    private List<GameObject> _qaButtnList = new List<GameObject>(); //Ｑ＆Ａ用リスト
    private List<GameObject> _timingButtnList = new List<GameObject>(); //Ｑ＆Ａ用リスト

    [SerializeField]
    public List<GameObject> BCHARs
    {
        get; set;
    } = new List<GameObject>();
    [SerializeField]
    public List<GameObject> BCHARENEMYs
    {
        get; set;
    } = new List<GameObject>();
    public class SpotObject
    {
        public int SEQ;
        public GameObject SpotOBJ;
        public GameObject ArrowOBJ;
    }
    public List<TARGETLIST> LivePartySEQs = new List<TARGETLIST>(); //戦闘・ＥＳＥＱ用データ
    public List<TARGETLIST> LiveEnemySEQs = new List<TARGETLIST>(); //戦闘・ＥＳＥＱ用データ

    private List<OrderList> _liveOrderSEQs = new List<OrderList>(); //読み込んだキューデータ

    public ECHARATYPE CurrentTarget
    {
        get; set;
    } = ECHARATYPE.ENEMY;   //戦闘時の自分のターゲットを指定


    private List<GameObject> _actionList = new List<GameObject>(); //行動リスト

    private List<CoSEQ> TOTALSEQs = new List<CoSEQ>(); //リプレイ用キュー
    private List<GameObject> C_SHADOWs = new List<GameObject>(); //味方影リスト
    private List<GameObject> B_SHADOWs = new List<GameObject>(); //敵影リスト
    private List<GameObject> _actionMessages = new List<GameObject>(); //行動メッセージリスト
    public bool BehaviorWait
    {
        get; private set;
    } = true;
    
    
    private UnityEvent _unityEvent = new UnityEvent(); //デリゲート プロンプト
    
    private TalkPrm _startTark_talkPrm = new TalkPrm();

    //OBJIDTYPEに対するオブジェクトのリスト
    private List<ObjList> OBJLISTs = new List<ObjList>();
    
    /// <summary>
    /// The unit rotation (no rotation), applied to reset a transform.
    /// </summary>
    private readonly Quaternion _quaternion_zero = Quaternion.identity;
    private readonly Quaternion _quaternion_X_reversal = new Quaternion(0, 180.0f, 0, 0);//X 鏡像回転180

    private List<BDUIPickUp> _bDUIPickUps = new List<BDUIPickUp>(); //スーパー戦闘用

    private EBHAVIORTYPE ESHORT_CUT_eBHAVIORTYPE = EBHAVIORTYPE.NONE; //ショートキュー終了状態


    /// <summary>
    /// UniRx container that lets the manager dispose of all its subscriptions with one call.
    /// </summary>
    CompositeDisposable _disposables = new CompositeDisposable();
#pragma warning disable CS0414
    
    

    [SerializeField] List<GameObject> _creditObjs = new List<GameObject>();

    //ショップ
    List<GameObject> _buttonCutSceneShops = new List<GameObject>();
    private List<SaleData> _saleDatas = new List<SaleData>(); //抽選した店の品物（元の値）保存用
    private List<int> ORG_BUYCS = new List<int>(); //抽選した店の品物の値段（元の値）保存用
}
