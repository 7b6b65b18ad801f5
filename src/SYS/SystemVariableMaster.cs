/*
 * Gathers the game's tunable values into one asset: a ScriptableObject whose fields are nested
 * [Serializable] classes, each grouping the settings of one screen, mode or system, such as
 * colors, cameras, shortcuts, debug switches and prefabs. The classes hold data only and have no
 * methods, so any behavior lives wherever these fields are read. Unity stores every public field
 * inside the asset, so a field initializer is only the default for a new or reset object, and an
 * existing asset keeps the values it saved. Renaming a field drops its stored value in existing
 * assets, because Unity matches saved data by field name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using CUT;
using COMDATA;
using AUDIO;
using DG.Tweening;
using CALBETEC.UI;
using Controller;
using SYS;
using TMPro;
using RectTransform = UnityEngine.RectTransform;
using DIFF;

/// <summary>
/// SYSの列挙型を使用しているためSYSのネームスペース内に宣言
/// </summary>
namespace SYS
{
    /// <summary>
    /// Each field is one settings group embedded in this asset rather than a separate asset, so all
    /// groups are saved, loaded and edited together in one inspector.
    /// </summary>
    [CreateAssetMenu(fileName = "SystemVariable", menuName = "Masters/SystemVariable")]
    public class SystemVariableMaster : ScriptableObject
    {
        /// <summary>
        /// Header only draws a label above the field in the inspector and has no effect at runtime.
        /// </summary>
        [Header("バトルスクリーンの変数")]
        public ScreenCutVariable ScreenCut;//カットシーンの変数
        public ScreenBattleVariable ScreenBattle;
        public ScreenDungeonVariable ScreenDungeon;
        public ScreenBDUIVariable ScreenBDUI;
        public ScreenClearDataVariable ScreenClearData;
        public ScreenGuildVariable ScreenGuild;
        public ScreenMagicDescriptionVariable ScreenMagicDescription;
        public ScreenMemberSelectVariable ScreenMemberSelect;
        public ScreenQuestBoardVariable ScreenQuestBoard;
        public ScreenQuestOrderVariable ScreenQuestOrder;
        public ScreenSaveLoadVariable ScreenSaveLoad;
        public ScreenTitleVariable ScreenTitle;
        public ScreenRewardVariable ScreenReward;
        public ScreenSelectMagicVariable ScreenSelectMagic;
        public ScreenCharaSelectVariable ScreenCharaSelect;
        public ScreenLibraryVariable ScreenLibraryVariable;
        public ScreenRestVariable ScreenRest;
        public ScreenResultVariable ScreenResult;
        public BookShelfVarivable ScreenBookShelf;
        public ScreenInfomationVariable ScreenInfomation;

        public AchieveVarivable AchieveVarivable;

        public UtilityVariable Utility; // ユーティリティの変数
        public MaterialVariable MaterialVariable; // マテリアルの変数
        public TextMassage TextMassage;//Textシステムメッセージ

        public SystemPrm  SystemPrm;//システムにて使用する汎用変数
        public OptionButtonPrm OptionButtonPrm;//オプションのボタンの有無を制御する変数
        public DBGPrm DBGPrm;//デバック系
        public MainCameraVariable MainCameraPrm;//カメラの変数
        public UICameraVariable UICameraPrm;//UIカメラの変数
        public SystemColor SystemColor;//システム汎用色
        public ErrorCode errorCode;//システムメッセージ
        public SystemImage SystemImage;//システム画像
        public CharacterPositions CharacterPositionPrm;//キャラポジションの変数
        public CinematicUiVariable CinematicUiPrm;//CinematicUiの変数
        public ShortCutUiVariable ShortCutUiPrm;
        public InitSaveData initSaveData;
        public TutorialVariable tutorialVariable;//Tutorialの初期値
        
        public GeneralPrefab generalPrefab;//汎用的に我ら使用するPrefab

        public MUGENPrm mUGENPrm;
    }

    /// <summary>
    /// Groups one mode's rank bonuses, party boost and shop settings under the single mUGENPrm
    /// field. Its rank bonus list is separate from the solo and multi lists in
    /// ScreenResultVariable, so editing one does not change the others.
    /// </summary>
    [System.Serializable]
    public class MUGENPrm
    {
        [Header("無限ダンジョンで有効なランクボーナスを指定")]
        public List<DUNRANK.EGUNGEONPOINTID> RankBounus;
        [Header("無限ダンジョンのPT加入時のステータスブースト")]
        public PTAddStatusBoost pTAddStatusBoost;
        [Header("ショップのパラメータ")]
        public ShopPrm shopPrm;
    }

    [System.Serializable]
    public class ShopPrm
    {
        [Header("アミュレットの値段に対する補正")]
        public int AMULET_PRICE_CORRECTION_FACTOR = 5;
    }

    /// <summary>
    /// Min and Max are independent fields. Floors default to 1 through 30, and cards and abilities
    /// to 1 through 4. Nothing in this class checks that a Min stays at or below its Max.
    /// </summary>
    [System.Serializable]
    public class PTAddStatusBoost
    {
        public float HpBoost = 0.1f;
        public int BoostFloorMax = 30;
        public int BoostFloorMin = 1;
        [Header("カードの入手量MIN")]
        public int BoostCardMin = 1;
        [Header("カードの入手量MIN")]
        public int BoostCardMax = 4;
        [Header("アビリティの入手量MAX")]
        public int BoostAbilityMin = 1;
        [Header("アビリティの入手量MIN")]
        public int BoostAbilityMax = 4;
    }

    [System.Serializable]
    public class TutorialVariable
    {
        /// <summary>
        /// InputActionReference points at an action inside an Input System actions asset rather
        /// than at a fixed key, so a rebinding in that asset is reflected here.
        /// </summary>
        public InputActionReference BookMenuButton;
        /// <summary>
        /// The hands for turn one and turn two are separate lists, so each turn's cards are set on
        /// their own.
        /// </summary>
        public List<MAGIC.MagicSlotData> HandCard_Turn1;
        public List<MAGIC.MagicSlotData> HandCard_Turn2;
        public List<QUEST.RewardData> rewardDatas;
        public List<ABILITY.AbilityMatrix> abilityMatrices;
    }
    

    [System.Serializable]
    public class ScreenLibraryVariable
    {
        public int IconSortingOder = 100;
    }

    [System.Serializable]
    public class ScreenInfomationVariable
    {
        public Vector3 AmuletIconPos;
        public Vector3 AmuletIconScale;
        public Vector2 AmuletSlotIconSize;
        public int AmuletIconSortingOder;
        public Vector3 FromInformationPanelPos;

        public float MoveY;
        public float MoveDuration;
        /// <summary>
        /// Ease is a DOTween enum that names an easing curve. The same type appears in several
        /// groups below, so any DOTween curve can be chosen per field.
        /// </summary>
        public Ease MoveEase;
        public ESE GetSE;
    }

    /// <summary>
    /// Prefab references assigned in the inspector. A slot left unassigned is null in the asset.
    /// </summary>
    [System.Serializable]
    public class GeneralPrefab
    {
        public GameObject AbilityIcon;
        public GameObject AmuletIcon;
        public GameObject Star;
        public GameObject AchiveStar;
        public GameObject MagicCommand;
        public GameObject ItemIcon;
        public GameObject CutinText;
        public GameObject RankIcon;
        public GameObject MagicPoint;
        public GameObject NatsuWin;
        public GameObject GrayWin;
        public GameObject ErzaWin;
        public GameObject WendyWin;
    }

    [System.Serializable]
    public class InitSaveData
    {
        public List<AMULET.EAMULETID> eABILITIDs;
    }

    [System.Serializable]
    public class MaterialVariable
    {
        public Material Un_lit;//アンlitマテリアル
        public Material Lit;//リマテリアル
        public Material Outline;//アンアウトラインテリアル
    }

    /// <summary>
    /// Top and bottom each have their own From and To positions, and switching on and off each have
    /// their own duration and ease, so the two directions can move differently.
    /// </summary>
    [System.Serializable]
    public class CinematicUiVariable
    {
        public Vector3 FromTopPos;
        public Vector3 FromBottomPos;
        public Vector3 ToTopPos;
        public Vector3 ToBottomPos;
        public float onDuration;
        public float offDuration;
        public Ease onEase;
        public Ease offEase;
    }

    /// <summary>
    /// Shortcut layouts come in two sets: one keyed by ESCREEN and one keyed by ESCREENCUT. Each
    /// entry carries its own top and bottom lists.
    /// </summary>
    [System.Serializable]
    public class ShortCutUiVariable
    {
        public List<ScreenShortCut> ScreenShortCuts;
        public List<ScreenCutShortCut> ScreenCutShortCuts;
    }

    [System.Serializable]
    public class ScreenShortCut
    {
        /// <summary>
        /// A list of keyed entries stands in for a dictionary, because Unity does not serialize
        /// Dictionary. Nothing here stops two entries from sharing the same SCREEN or leaves out a
        /// screen.
        /// </summary>
        public COMDATA.ESCREEN SCREEN;
        
        public List<ScreenShortCutData> TopShortCuts;
        public List<ScreenShortCutData> BottomShortCuts;
    }

    [System.Serializable]
    public class ScreenCutShortCut
    {
        /// <summary>
        /// Same list-as-map layout as ScreenShortCut, keyed by ESCREENCUT. Duplicate keys are not
        /// prevented.
        /// </summary>
        public COMDATA.ESCREENCUT SCREENCUT;

        public List<ScreenShortCutData> TopShortCuts;
        public List<ScreenShortCutData> BottomShortCuts;
    }

    [System.Serializable]
    public class ScreenShortCutData
    {
        public InputActionReference INPUT;//画像表示用のインプットアクションリファレンス
        /// <summary>
        /// NAME is a plain string that sits beside the localization key eNAME. The two are
        /// independent fields.
        /// </summary>
        public string NAME;

        public COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY eNAME;
        public ControllerObjectBase.ActionKeyName OverRidekeyName;
        /// <summary>
        /// When an instance is constructed, size starts at 1.0 and the layout at BOTTOM_R.
        /// </summary>
        public float size = 1.0f;
        public ESHORTCUTLAYOUT eSHORTCUTLAYOUT = ESHORTCUTLAYOUT.BOTTOM_R;
    }

    [System.Serializable]
    public class CharacterPositions
    {
        /// <summary>
        /// Position pairs are kept as a list of EPOS and Vector3 entries, because Unity cannot
        /// serialize a dictionary. One entry per EPOS is not enforced.
        /// </summary>
        public List<CharacterPositionVarivable> characterPositions;
    }

    [System.Serializable]
    public class CharacterPositionVarivable
    {
        public COMDATA.EPOS ePOS; // ポジションタイプ
        public Vector3 POS; 
    }

    [System.Serializable]
    public class AchieveVarivable
    {
        public Vector3 POS;
        /// <summary>
        /// A new instance starts with the InQuart curve and a WaitTime of 1.0.
        /// </summary>
        public Ease eASE = Ease.InQuart;
        public float WaitTime = 1.0f;
    }

    [System.Serializable]
    public class ScreenCharaSelectVariable
    {
        public CUT.ECUTID DifficultyReleasID;
        public CUT.ECUTID TalkSkipReleasID;
        public float PointerPos_X;
        public float PointerPos_Y;
        public Vector3 DescriptionBoardPos;
        public Vector3 NameBoardPosR;
        public Vector3 NameBoardPosL;
        /// <summary>
        /// Defaults to 1.0, as do BookShelfVarivable.LongTapWait and SystemPrm.LongTapTime. The
        /// three are separate fields, so changing one does not change the others.
        /// </summary>
        public float LongTapWait = 1.0f;

    }

    [System.Serializable]
    public class BookShelfVarivable
    {
        public CustomOrderInLayerPrm customOrderSave;
        public float LongTapWait = 1.0f;
    }

    [System.Serializable]
    public class SystemImage
    {
        /// <summary>
        /// The list fields pair ids with sprites in serializable form. The lone Sprite fields are
        /// single references, null until assigned.
        /// </summary>
        public List<SystemStatusIcon> SystemStatusIcons;
        public List<SystemMagicTypeIcon> SystemMagicTypeIcons;
        public Sprite ImageJwaleIcon;//ジュエルアイコン
        public Sprite ImageLacrimaIcon;//ラクリマアイコン
        public Sprite ImageLacrimaREDIcon;//ラクリマアイコン
        public Sprite ImageLantanIcon;//ランタンアイコン
        public Sprite ImageQuestDifficultyIcon;//クエスト難易度アイコン
        public Sprite ImageAmuletSlot; // Image
        public Sprite ImageEvent; // Image
        public Sprite ImageQuestion; // Imageクエ
        public Sprite ImageNameBoard_Enemy;
        public Sprite ImageNameBoard_Rest;
        public List<SingularImage> SingularImages;
    }

    /// <summary>
    /// 状態アイコン画像用のシステムイメージ構造体
    /// </summary>
    [System.Serializable]
    public class SingularImage
    {
        /// <summary>
        /// The list of these entries does not enforce one entry per ID, so an ID can appear twice
        /// or not at all.
        /// </summary>
        public MAGIC.ESINGULAR ID; // アイコン化
        public Sprite ICONIMAGE; // 画像
    }


    [System.Serializable]
    public class ScreenResultVariable
    {
        public CustomOrderInLayerPrm customOrderPreResult;
        public CustomOrderInLayerPrm customOrderResult;
        [Header("ソロダンジョンで有効なランクボーナスを指定")]
        public List<DUNRANK.EGUNGEONPOINTID> SOLO_RankBounus;
        [Header("マルチダンジョンで有効なランクボーナスを指定")]
        public List<DUNRANK.EGUNGEONPOINTID> MULTI_RankBounus;
        /// <summary>
        /// The waits and durations default to between 0.2 and 2.0. They are plain floats, and no
        /// unit or range is enforced here.
        /// </summary>
        public float FINISH_RESULT_WAIT = 2.0f;
        public float CREAR_DOTEXT_WAIT = 2.0f;
        public float NEXTRANK_DOCOUNT_WAIT = 0.2f;
        public float NEXTRANK_LEVELUP_WAIT = 1.0f;
        public float END_WAIT = 1.0f;
        public float MOVE_Y_EWARDPANEL = 50.0f;
        public float MOVE_DURATIONL = 1.0f;
        public float REWARDTEXT_ADJUSTY = 30.0f;
        public float REWARDTEXT_DURATION = 0.2f;
        public Ease REWARDTEXT_EASE = Ease.OutSine;
    }

    [System.Serializable]
    public class ScreenCutVariable
    {
        public float BDUIPickUpWait;//BDUIの選択後の操作可能時間
        public int BDUIPickUpOder;//BDUIの選択後のソート順
        public List<VolumeParm> HEAL_VOLUMEPARMS;
        public float HEAL_VOLUM_DURATION;

        public int Shop_sortingOrder;
        public Vector3 SelectIconPos;

        /// <summary>
        /// BonFireCost has no initializer, so it is 0 on a new instance. The two heal rates below
        /// both default to 0.25 and are edited separately.
        /// </summary>
        public int BonFireCost;
        public float BonFireCostHealRate = 0.25f;
        public float BonFireNoCostHealRate = 0.25f;

        public float TerminateWait = 0.25f;

        public float GuildAdjustY;
    }
    [System.Serializable]
    public class UtilityVariable
    {
        public Vector3 BOARD_TOP; // ボード上のポジション
        public Vector3 BOARD_BOTTOM; // ボード下部のポジション
        public Vector3 BOARD_LEFT; // ボード左部
        public Vector3 BOARD_RIGHT; // ボード右部
        public Vector3 BOARD_BOTTOMLEFT; // ボード左下
        public Vector3 BOARD_BOTTOMRIGHT; // ボード右下
        public Vector3 BOARD_TOPLEFT; // ボード左上
        public Vector3 BOARD_TOPRIGHT; // ボード右上
        public Vector3 BOARD_TOPRIGHT_SHOP; // ボード右上
        public Vector3 BOARD_DETAIL; // 詳細
        public Vector3 BOARD_LIB_POS; // ライブラリカードのポジション
        public Vector3 BOARD_ROOM; // ルームを生成した場合のポジション

        /// <summary>
        /// These floats have no initializers, so they are 0 on a new instance until set in the
        /// asset.
        /// </summary>
        public float textSizeNomal;
        public float textSizeWarning;
        public Vector3 Popposition;
        public float PointerMoveWait;
        public Ease PointerMoveEase;
    }

    [System.Serializable]
    public class SystemColor
    {
        public Color SystemColorTextDefult;
        public Color SystemColorUp;
        public Color SystemColorDown;
        public Color SystemColorEnable;
        public Color SystemColorDisable;
        /// <summary>
        /// Color(1,1,1,0.5f) is white at half alpha. The disabled variant keeps alpha at 0.5 but
        /// dims RGB to 0.6, 0.5, 0.6.
        /// </summary>
        public Color SystemMgaiColor = new Color(1, 1, 1, 0.5f);
        public Color SystemMgaiColorDisable = new Color(0.6f, 0.5f, 0.6f, 0.5f);
        public Color SystemColorCostShortage;//コスト不足Color
        public Color SystemColorCostDone;//コスト充足Color
        public Color SystemColorDoneLine;//コスト充足線Color
        public Color SystemColorMagicValue_Damage;// 魔法の効果がダメージ
        public Color SystemColorMagicValue_Heal;// 魔法の効果がヒール
        public Color SystemColorMagicValue_MpHeal;// 魔法の効果がMPヒール
        public Color SystemColorMagicValue_Guard;// 魔法の効果がガード
        public Color SystemColorMagicValue_Buff;// 魔法の効果がバフ
        public Color SystemColorMagicValue_Debuff;// 魔法の効果がデバフ
        public Color SystemColorMagicValue_Special;// 損傷ダメージ
        public Color SystemColor_CheckRed;
        public Color SystemColor_Yellow;
        public Color SystemColor_Block;// Block

        public Color SystemColor_SOLOEntry_PROGRESS;
        public Color SystemAbilityLocked;
        public Color SystemAbilityOpend;
        public Color SystemAbilityEarnd;
        public Color SystemAbilityBaseLocked;
        public Color SystemAbilityBaseOpend;
        public Color SystemAbilityBaseEarnd;
        public Color SystemLantanDefult;
        public Color SystemLantanDisable;
        public Color SystemAlphaZero;
        public Color SystemAlphaDefult;
        public Color SystemColoerWarning;
        public Color SystemColorResultTotal;
        /// <summary>
        /// Type-to-color pairs are stored as lists so Unity can serialize them. One entry per type
        /// is not enforced.
        /// </summary>
        public List<ABILITY_TYPE_COLOR> SystemAbilityTypeColors;
        public List<AMULET_TYPE_COLOR> SystemAmuletTypeColors;
        public Color SystemColor_COMBO_CHANCE;
        public Color SystemColor_COMBO_SUCCESS;
        public Color SystemColorItemSelect_BG;
        public Color SystemColorItemSelect_LINE;
        public Color SystemColorCharaStatus_Default;//キャラ詳細UIのカラー状態がデフォルトの時_黄色
        public Color SystemColorCharaStatus_Selected; // キャラ状態の味方敵モンスターが選択時

        public Color SystemColorRewardBase;
        public Color SystemColorRewardBase_dark;
        public Color SystemColorRewardBase_Select;
        public Color SystemColorRewardBase_Select_dark;
        public Color SystemColorRewardBase_Replace;
        public Color SystemColorRewardBase_Replace_dark;

        public Color SystemColorRewardText;
        public Color SystemColorRewardText_Select;
        public Color SystemColorRewardText_Replace;

        public Color SystemFailurResultBG;
        public Color SystemFailurResultText;

        /// <summary>
        /// Four arguments set alpha explicitly, so this default is a dark red-brown at half
        /// opacity.
        /// </summary>
        public Color SystemAmuletBaseColor = new Color(0.2f, 0.1f, 0.1f, 0.5f);//アビリティベースののカラー

        /// <summary>
        /// The three-argument Color constructor sets alpha to 1, so these two defaults are opaque.
        /// Color fields with no initializer start at (0,0,0,0), which is fully transparent, until
        /// set in the asset.
        /// </summary>
        public Color SystemColorEnemyStatus_SelectedBase = new Color(0.1f, 0.05f, 0.05f);//アビリティベースののカラー
        public Color SystemColorEnemyStatus_SelectedLight = new Color(1f, 0.05f, 0.05f);//アビリティベースののカラー

        public Color SystemBUFF;
        public Color SystemDEBUFF;
    }

    /// <summary>
    /// 魔法の色
    /// </summary>
    [System.Serializable]
    public class ABILITY_TYPE_COLOR
    {
        public ABILITY.EABILITYTYPE eABILITYTYPE;
        public Color COLOR;
    }

    [System.Serializable]
    public class AMULET_TYPE_COLOR
    {
        public AMULET.EAMULETYTYPE eAMULETYTYPE;
        public Color COLOR;
    }

    [System.Serializable]
    public class ScreenRestVariable
    {
        /// <summary>
        /// Rest settings are split into four sub-groups, each edited as its own foldout in the
        /// inspector.
        /// </summary>
        public RestVariable restVariable;
        public RestAbilityVariable restAbilityVariable;
        public RestCostVariable restCostVariable;
        public RestStatusUPVariable restStatusUPVariable;
    }

    [System.Serializable]
    public class RestVariable
    {
        public float FadeTime;
        public CustomOrderInLayerPrm customOrderInLayerPrm;
        public List<LA.ELACRIMAID> eLACRIMAIDs;
        public List<EVALUTYPE> eVALUTYPEs;
        /// <summary>
        /// An int with no initializer, so it is 0 on a new instance.
        /// </summary>
        public int PageAbilityNum;
        public Vector3 MSG_ADJUST;
        public float BookMoveWait;
        public Ease BookMoveEase;
        /// <summary>
        /// Four book positions, for top, bottom, left and right, share the single BookMoveWait and
        /// BookMoveEase above.
        /// </summary>
        public Vector3 BookTopPos;
        public Vector3 BookBottomPos;
        public Vector3 BookLeftPos;
        public Vector3 BookRightPos;
    }

    [System.Serializable]
    public class RestAbilityVariable
    {
        public List<VolumeParm> GetAbilityVOLUMEPARMS;
    }

    [System.Serializable]
    public class RestCostVariable
    {
    }

    [System.Serializable]
    public class RestStatusUPVariable
    {
        public Color DisabledColor;
        public Color EnabledColor;
    }

    /// <summary>
    /// カメラ管理の変数
    /// </summary>
    [System.Serializable]
    public class MainCameraVariable
    {
        /// <summary>
        /// The main and UI camera groups each carry the same four sizes: default, dungeon, battle
        /// and guild. They are separate values, so a size changed in one group is not mirrored in
        /// the other. Only the main camera group adds a position offset and battle zoom settings.
        /// </summary>
        public float DefalutCameraSize;
        public float DungeonCameraSize;
        public float BattleCameraSize;
        public float GuildCameraSize;
        public Vector3 CameraPosOffset;
        public BattleZoomVariable BattleZoomVariable;
    }

    [System.Serializable]
    public class UICameraVariable
    {
        public float DefalutCameraSize;
        public float DungeonCameraSize;
        public float BattleCameraSize;
        public float GuildCameraSize;
    }

    [System.Serializable]
    public class DBGPrm
    {
        /// <summary>
        /// These switches are stored in the asset itself, so whatever is ticked is saved with the
        /// master and carried into any build that includes it.
        /// </summary>
        public bool DbgFlg;//デバック系処理のスイッチ

        public bool EnemyHpMax;//敵のHPを最大に保たせるfalse
        public bool PlayerHpMax;//プレイヤーの最大を最大に保たせるfalse
        [Header("初期アイテム数")]
        public List<ItemData> itemDatas;
        [Header("ランタンアビリティのコストと使用制限を踏み倒す)")]
        public bool DBGLantanAbility;
        [Header("デバッグ用　ダンジョンスクリーンショット")]
        public DebugDungeonScreenShot debugDungeon;
        [Header("デバッグ用　敵スクリーンショット 対象クエスト")]
        public QUEST.EQUESTID eQUESTID = QUEST.EQUESTID.QS_LABYRINTH;
    }

    [System.Serializable]
    public class DebugDungeonScreenShot
    {
        [Header("扉の種類")]
        public DS.E_DUNGEON_FLOOR_TYPE E_DUNGEON;
        [Header("階層クエスト")]
        public int Floor;
        [Header("対象クエスト")]
        public QUEST.EQUESTID eQUESTID = QUEST.EQUESTID.QS_LABYRINTH;
        /// <summary>
        /// A new instance takes one shot with camera size 400 after a wait of 3, stored as the
        /// float 3.0.
        /// </summary>
        [Header("撮影回数")]
        public int ShotNUm = 1; // 撮影回数
        [Header("撮影時のカメラ距離")]
        public int CameraSize = 400;
        [Header("撮影前のウェイト")]
        public float CameraShotWait = 3;

    }

    [System.Serializable]
    public class SystemPrm
    {
        [Header("ダンジョン中のSwipe動onoff")]
        public bool DungeonSwipeDisable = false;
        [Header("SOLOモードのデフォルトのアイテムスロット数)")]
        public int DefultItemSlot_Solo;
        [Header("MULTIモードのデフォルトのアイテムスロット数)")]
        public int DefultItemSlot_Multi;
        [Header("MUGENモードのデフォルトのアイテムスロット数)")]
        public int DefultItemSlot_Mugen;
        [Header("ロングタップ時間")]
        public float LongTapTime = 1.0f;
        [Header("ソロのダンジョン中のMenu画面にて成長画面(restScreen)をOpen可能にするフラグ")]
        public bool DungeonMenuRestOpenFlg = true;

        [Header("ロングタップ時間")]
        public CUT.ECUTID AutoSaveKeyCut;

        public List<Vector2Int> TargetResolutions;

        [Header("焚き火の特性付与のパラメータ")]
        public List<Singular> BornFierSingulars;
        [Header("焚き火のアクション数を増やせる機能の解放条件")]
        public CUT.ECUTID BORNFIER_COST_CUT;

        [Header("バトル中のカードリロードのHpコスト")]
        public ERELAODCOST eRELAODCOST = ERELAODCOST.HP;

        [Header("バトル中のカードリロードのMPコスト")]
        public int ReloadMpCost = 1;

        [Header("バトル中のカードリロードのHpコスト")]
        public float ReloadHpCost = 0.1f;

        [Header("焚き火画面でランタンコストをアクション回数に変換できる回数")]
        public int BonfireLantanConvNum = 1;


        [Header("バトル中のカメラPAN機能")]
        public bool BattleCameraFlg=false;


        [Header("クリティカル威力倍率")]
        public float CriticalDamageMultiplier = 1.5f;
        [Header("毎ターンドロー")]
        public bool DrawEveryTurn = false;

        [Header("自動リロード")]
        public bool AUTOReload = true;

        [Header("戦闘中のBlock 減衰率(切り上げで計算)")]
        [Range(0.0f, 1.0f)]
        public float BlockAttenuation;


        [Header("全ての画面切り替え時の連続タップを抑止するタイマー")]
        public float ScreenChangeWait = 1.0f;

        [Header("カットイン演出")]
        public List<CutinPrm> CutinPrms;

        [Header("イベントスキル取得数上限")]
        public int Event_SKILL_MAX = 5;
    }

    [System.Serializable]
    public class CutinPrm
    {
        public ECUTINTEXTTIMING eCUTINTEXTTIMING;
        public CutInText cutInText;
    }

    [System.Serializable]
    public class OptionButtonPrm
    {
        [Header("オプションボタンを表示する画面リスト")]
        public List<ESCREEN> SHOWOPTIONs;

        /// <summary>
        /// The default offset moves the icon 100 units along negative x only.
        /// </summary>
        [Header("オプションボタンコンソールアイコンのオフセット")]
        public Vector3 IconOffset = new Vector3(-100, 0, 0);

        [Header("オプションボタンコンソールアイコンのオフセット")]
        public List<ESCREEN> InactiveScreens = new List<ESCREEN>();
    }

    [System.Serializable]
    public class ErrorCode
    {
        //Mgai
        public string Error_SHOP_Table_object_Empty;// ショップのアイテムが無い場合
        public string Error_SHOP_Table_object_Empty2;
        public string Error_SHOP_Table_object_Empty3;
        public string Error_SHOP_Table_object_Empty4;
    }
}
