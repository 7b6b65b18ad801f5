/*
 * Drives one magic command tile: it shows the spell's icon, frame, value, MP cost pips and type
 * badges, and switches the tile between battle, dungeon, library, cover, hint and reward layouts.
 * Init is the main entry. It stores the MagicViewData and the spell, then fills the cost, value
 * and icons, and picks the battle or dungeon look from MagicPosition. Init_reload sets up the
 * special reload tile instead and links a hold-to-activate controller to a circular progress
 * image. While a hold is in progress, every other active Button in the scene is locked and
 * restored on release. Combo, chain and per-command particle effects are created and destroyed on
 * request. DisableCmdFlg, once set, makes most later update calls return without changing
 * anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using COMDATA;
using Cysharp.Threading.Tasks;
using DamageNumbersPro;
using DG.Tweening;
using CALBETEC.UI;
using LIB;
using MAGIC;
using SYS;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Expects a CanvasGroup, a CustomButton, a MagicIconData and a Button on the same GameObject,
/// because several methods fetch them with GetComponent and use the result directly.
/// </summary>
public class MagicCommandManager : MonoBehaviour
{
    [SerializeField] GameObject _magicIconDataObject;
    [SerializeField] GameObject _imageBase;
    [SerializeField] GameObject _imageBaseLogo;
    [SerializeField] GameObject _imageMagicIcon;
    [SerializeField] GameObject _imageMagicIcon_B;
    [SerializeField] GameObject _imageMagicIcon_C;
    [SerializeField] GameObject _imageMagicTypeIcon;
    [SerializeField] GameObject _imageMagicTypeIcon_SUB_A;
    [SerializeField] GameObject _imageMagicTypeIcon_SUB_B;
    [SerializeField] GameObject _imageFrame;
    [SerializeField] GameObject _magicPointPrefab;
    [SerializeField] GameObject _imageSelect;
    [SerializeField] GameObject _BattlePanel;
    [SerializeField] GameObject _mpiconPanel;
    [SerializeField] GameObject _magicName;
    [SerializeField] GameObject _magicChain;
    [SerializeField] GameObject _unisonChain;
    [SerializeField] GameObject _magicNameLine;

    [SerializeField] GameObject _costPanel;
    [SerializeField] GameObject _magicValueSymbol;
    [SerializeField] GameObject _magicValue;
    [SerializeField] GameObject _magicCost;
    [SerializeField] GameObject _magicAction;
    [SerializeField] GameObject _magicTypeBase_R;
    [SerializeField] GameObject _magicTypeBase_L;
    [SerializeField] GameObject _magicTypeText;
    [SerializeField] ButtonIndicatorController _buttonIndicatorController;
    [SerializeField] GameObject _indicatorIcon;
    [SerializeField] public Button Button;
    [SerializeField] GameObject _openView;

    /// <summary>
    /// Holds the MP pip instances spawned by CreateMpCostPrefab, which destroys the listed objects
    /// at the start of its next call before spawning new ones.
    /// </summary>
    List<GameObject> MpObjects = new List<GameObject>();
    /// <summary>
    /// Per-command effects currently shown, matched by CID; SetCommandEffect keeps this in sync
    /// with the list it is given and CancelBattleEffect empties it.
    /// </summary>
    List<CommandEffect> _commandEffects = new List<CommandEffect>();

    /// <summary>
    /// Resolved in Awake by scene lookup and used only by Init_reload; the other methods reach
    /// GameManager through the singleton accessor instead.
    /// </summary>
    private GameManager _gameManager;
    private MagicIconData _magicIconData;
    /// <summary>
    /// Clones of the MagicIconData select effects, created only in Init's default eLIBREAD branch;
    /// SelectFX shows and hides them.
    /// </summary>
    GameObject FxSelectCommand;
    GameObject FxSelectedCommand;
    GameObject FxDungeonSelectedCommand;
    GameObject FxLvUP;
    GameObject MagicPointPrefab;
    [SerializeField] GameObject _circleProgress;
    [SerializeField] GameObject _starFxPrefab;
    [SerializeField] GameObject _imageStar;
    [SerializeField] GameObject _growFxPrefab;

    public MAGIC.Magic CurrentMagic { get; set; }
    public MagicViewData ViewData { get; set; }

    /// <summary>
    /// Set to true by DissableCommand; after that the value, cost, combo, command-effect, selection
    /// and colour methods return early and leave the tile greyed and blank.
    /// </summary>
    public bool DisableCmdFlg = false;

    public bool ButtonPush = false;
    /// <summary>
    /// Mirrors the last argument passed to ChangeMagicIcon: true after the grey battle look is
    /// applied, false after the enabled dungeon look.
    /// </summary>
    public bool MpLack = false;

    /// <summary>
    /// Shared toggle for SelectImgage and SelectFX; each call flips it, so calling both in a row
    /// returns it to its starting value.
    /// </summary>
    public bool SelectableStatusFlg { get; set; }

    //コマンド発動可能時のエフェクト
    [SerializeField] GameObject _comboCHANCE_FXPrefab;
    [SerializeField] GameObject _comboSUCCES_FXPrefab;
    [SerializeField] GameObject _comboUnisonCHANCE_FXPrefab;
    [SerializeField] GameObject _comboUnisonSUCCES_FXPrefab;
    /// <summary>
    /// At most one chance effect and one success effect live at a time; while a field is non-null,
    /// a new request to show that effect returns early.
    /// </summary>
    private GameObject _comboCHANCE_FX;
    private GameObject _comboSUCCES_FX;

    // 「        つなげる 」の文言コンボ可能コマンド
    [SerializeField] GameObject _comboSIGNS_FXPrefab;
    private GameObject _comboSIGNS_FX;

    [SerializeField] GameObject _comboUnisonSIGNS_FXPrefab;
    private GameObject _comboUnisonSIGNS_FX;

    [SerializeField] GameObject _buttonSetStar;
    [SerializeField] private Image _ImageButtonIcon;  // ボタンのImage
    [SerializeField] private Image _progressImage;  // 円形進捗バーのImage

    /// <summary>
    /// Holds the subscription to the hold controller's elapsed stream made in Init_reload; a UniRx
    /// SingleAssignmentDisposable accepts its Disposable only once, and LongTapDissable disposes
    /// it.
    /// </summary>
    SingleAssignmentDisposable _disposable = new SingleAssignmentDisposable();

    /// <summary>
    /// Hold-to-activate controller: switched off in Awake, switched on by
    /// SetButtonIndicatorController and activated by SetButtonIndicatorController_Long; its elapsed
    /// stream drives the progress circle.
    /// </summary>
    [SerializeField] private ButtonIndicatorControllerCustom _buttonIHC;

    [SerializeField] public GameObject _textMagicNew;
    [SerializeField] public GameObject _textNew;
    [SerializeField] public GameObject _ImageEnchantIcon;

    /// <summary>
    /// Sprite placed in the first sub type badge when the spell's RANGE flag is set.
    /// </summary>
    [SerializeField] private Sprite _rangeImage;

    private void Awake()
    {
        // All three type badges start hidden; Init turns on only those that have a matching type
        // sprite or the range flag.
        this._imageMagicTypeIcon.GetComponent<Image>().enabled = false;
        this._imageMagicTypeIcon_SUB_A.GetComponent<Image>().enabled = false;
        this._imageMagicTypeIcon_SUB_B.GetComponent<Image>().enabled = false;
        // Needs an active object named GameManager in the scene; if there is none, GetComponent is
        // called on null and Awake throws.
        _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        _imageStar.SetActive(false);

        _magicChain.GetComponent<TextMeshProUGUI>().text = "";
        _magicChain.SetActive(false);
        _unisonChain.GetComponent<TextMeshProUGUI>().text = "";
        _unisonChain.SetActive(false);

        _imageMagicIcon_B.SetActive(false);
        _imageMagicIcon_C.SetActive(false);

        _textMagicNew.SetActive(false);
        // The NEW label text is localised once here; the label object itself becomes visible only
        // when Init sees NewFlg.
        _textNew.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_NEW);
        _ImageEnchantIcon.SetActive(false);
        // Keeps the hold controller off so a tile that is never given a battle position cannot
        // start a hold.
        Behabiour_Ex.SetEnable(_buttonIHC, false);
    }

    /// <summary>
    /// Sets up the reload tile. It never calls Init, so it fetches MagicIconData itself, builds a
    /// fresh MagicViewData whose only setting is Cost, uses the hold-style indicator for the given
    /// position, and links hold progress to the circular image.
    /// </summary>
    public void Init_reload(COMMANDID cOMMANDID)
    {
        _magicIconData = this.GetComponent<MagicIconData>();
        _magicChain.GetComponent<TextMeshProUGUI>().text = "";
        _magicChain.SetActive(false);
        _unisonChain.GetComponent<TextMeshProUGUI>().text = "";
        _unisonChain.SetActive(false);

        _magicValue.GetComponent<TextMeshProUGUI>().text = "";
        _magicCost.GetComponent<TextMeshProUGUI>().text = "";
        // The rarity frame is hidden because a reload tile has no spell and therefore no rarity.
        _imageFrame.GetComponent<Image>().enabled = false;
        this._imageMagicIcon.GetComponent<Image>().sprite = this._magicIconData.SpriteIconReload;
        this._imageMagicIcon_B.SetActive(false);
        this._imageMagicIcon_C.SetActive(false);
        // The reload icon is tinted with the system yellow, while spell tiles get their colour
        // from ChangeMagicIcon.
        this._imageMagicIcon.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemColor_Yellow;

        this._imageBase.GetComponent<Image>().sprite = this._magicIconData.SpriteIconReloadBase;

        // サイズ変更
        this._imageMagicIcon.GetComponent<RectTransform>().localScale = new Vector3(0.75f, 0.75f);
        this._ImageEnchantIcon.GetComponent<RectTransform>().localScale = new Vector3(0.75f, 0.75f);
        this._imageBase.GetComponent<RectTransform>().localScale = new Vector3(0.75f, 0.75f);
        this._imageFrame.GetComponent<RectTransform>().localScale = new Vector3(0.75f, 0.75f);

        // Every child of the battle panel is deactivated before the panel itself is shown; only
        // the indicator icon is switched back on afterwards, so names, chain labels and type text
        // stay hidden.
        this.HiddenIcon(this._BattlePanel);
        SetButtonIndicatorController_Long(cOMMANDID);
        _BattlePanel.SetActive(true);
        _indicatorIcon.SetActive(true);

        this.ViewData = new MagicViewData();
        // The pip count comes from the system ReloadMpCost; Value keeps its default of 0 because
        // this tile shows no value.
        this.ViewData.Cost = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemPrm.ReloadMpCost;
        this._costPanel.GetComponent<RectTransform>().localScale = new Vector3(0.75f, 0.75f);
        this._costPanel.transform.localPosition = new Vector3(0f, -15f);
        // Spawns one pip per unit of ReloadMpCost, using the panel scale and position set on the
        // line above.
        this.CreateMpCostPrefab();
        
        // Each elapsed emission sets the fill to elapsed divided by holdTime. For example, with
        // holdTime 2 and elapsed 0.5 the fill is 0.25. The first non-zero tick locks the other
        // buttons and sets the flag. When elapsed goes back to 0, the flag is cleared and the
        // buttons are restored.
        _disposable.Disposable = _buttonIHC.elapsed.Subscribe(x => 
        { 
            _progressImage.GetComponent<Image>().fillAmount = x / _buttonIHC.holdTime;
            // The fill is read back from the Image rather than from the quotient, because Unity
            // clamps fillAmount to 0..1.
            float fillAmount = _progressImage.GetComponent<Image>().fillAmount;
            // The lock runs only while the flag is false, so it happens once per hold rather than
            // on every tick.
            if (!ButtonexclusivecontrolFlg) 
            {
                //ここに1フレーム目のイベント
                ButtonExclusivecontrolLock();
            }
            // A fill of zero means the hold has ended or been reset, so the saved interactable
            // states are put back.
            if (fillAmount == 0)
            {
                ButtonexclusivecontrolFlg = false;
                ButtonExclusivecontrolUnLock(); 
            }
            else
            {
                ButtonexclusivecontrolFlg = true;
            }
        });
    }

    /// <summary>
    /// Forwards to the hold controller; TutorialSp is passed through unchanged.
    /// </summary>
    public void RegisterHoldAction(System.Action action,bool TutorialSp=false)
    {
        _buttonIHC.RegisterHoldAction(action, TutorialSp);
    }

    public void RegisterReleaseActionn(System.Action action)
    {
        _buttonIHC.RegisterReleaseAction(action);
    }

    /// <summary>
    /// Re-initialises the hold controller with its own GameObject as the target.
    /// </summary>
    public void HoldSetting()
    {
        _buttonIHC.Init(_buttonIHC.gameObject);
    }

    private ClipRectToTarget GetClipRectToTarget(GameObject obj)
    {
        // Returns null when the object is null or has no ClipRectToTarget, so callers that set
        // .target need the component to exist.
        return obj?.GetComponent<ClipRectToTarget>();
    }

    private RectTransform GetRectTransform(GameObject obj)
    {
        return obj?.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Points the clipping of the main icon and all three type badges at the given rect; passing
    /// null gives a null RectTransform and so clears their clip targets.
    /// </summary>
    public void SetClipRectToTarget(GameObject targetObj)
    {
        this.GetClipRectToTarget(this._imageMagicIcon).target = this.GetRectTransform(targetObj);
        this.GetClipRectToTarget(this._imageMagicTypeIcon).target = this.GetRectTransform(targetObj);
        this.GetClipRectToTarget(this._imageMagicTypeIcon_SUB_A).target = this.GetRectTransform(targetObj);
        this.GetClipRectToTarget(this._imageMagicTypeIcon_SUB_B).target = this.GetRectTransform(targetObj);
    }

    /// <summary>
    /// Ends the hold-progress subscription, so later holds no longer update the circle or lock
    /// other buttons.
    /// </summary>
    public void LongTapDissable()
    {
        _disposable.Dispose();
    }

    /// <summary>
    /// True while a hold is in progress and the other buttons are locked; it stops the lock from
    /// running again on later ticks.
    /// </summary>
    bool ButtonexclusivecontrolFlg;
    /// <summary>
    /// The UI selection at the moment of locking, restored by the unlock step.
    /// </summary>
    GameObject PreEventObject;

    /// <summary>
    /// Records every active Button's interactable state, disables all of them, and then re-enables
    /// this tile's own Button so the hold it started can continue.
    /// </summary>
    private void ButtonExclusivecontrolLock()
    {
        // FindObjectsOfType returns only active objects, so buttons that are inactive now are
        // neither disabled nor restored.
        Button[] buttons = UnityEngine.Object.FindObjectsOfType<Button>();

        // The snapshot is cleared first so an unlock restores only the states taken at the latest
        // lock.
        buttonControls.Clear();
        PreEventObject = EventSystem.current.currentSelectedGameObject;
        foreach (var button in buttons)
        {
            ButtonControl control = new ButtonControl();
            control.Button = button;
            control.interactable = button.interactable;

            button.interactable = false;
            buttonControls.Add(control);
        }

        // Without this line the tile would disable itself together with all the others.
        gameObject.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Button and its interactable state as they were before the lock, used to undo it exactly.
    /// </summary>
    List<ButtonControl> buttonControls = new List<ButtonControl>();
    private void ButtonExclusivecontrolUnLock()
    {
        foreach (var control in buttonControls)
        {
            // Unity's null check also skips buttons destroyed during the hold.
            if (control.Button != null)
            {
                control.Button.interactable = control.interactable;
            }
        }
        // Restores the earlier selection, which matters for gamepad or keyboard focus after the
        // buttons are re-enabled.
        EventSystem.current.SetSelectedGameObject(PreEventObject);
    }


    private void HiddenIcon(GameObject obj)
    {
        // Deactivates only the direct children of the given object; the object itself keeps its
        // active state.
        foreach (Transform trans in obj.transform)
        {
            trans.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// コマンドを使用不能表示へ変更
    /// </summary>
    public void DissableCommand()
    {

        // Blocks input through the CanvasGroup, then greys the icon layers and base and blanks the
        // value, symbol and cost texts.
        this.GetComponent<CanvasGroup>().interactable = false;
        this.GetComponent<CanvasGroup>().blocksRaycasts = false;
        this._imageMagicIcon.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorDisable;
        this._imageMagicIcon_B.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorDisable;
        this._imageMagicIcon_C.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorDisable;
        this._imageBase.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorDisable;

        this._magicValueSymbol.GetComponent<TextMeshProUGUI>().text = "";
        this._magicValue.GetComponent<TextMeshProUGUI>().text = "";
        this._magicCost.GetComponent<TextMeshProUGUI>().text = "";
        // The flag is set last so the clearing above takes place, and from then on
        // ValueDataUpdate, UpdateValue, UpdateMpCost and similar calls stop at their guard.
        this.DisableCmdFlg = true;
    }

    /// <summary>
    /// コンボシグネチャのエフェクト発動(発動してはいけないマスもあるので要注意)
    /// </summary>
    public void StartFxComboSignsCommand()
    {
        // Any sign effect already present is destroyed first, so repeated calls leave exactly one.
        if (_comboSIGNS_FX != null)
        {
            Destroy(_comboSIGNS_FX);
            _comboSIGNS_FX = null;
        }
        _comboSIGNS_FX = SingletonMonoBehaviour<UtilityManager>.Ins.PlayFx(_comboSIGNS_FXPrefab, this.gameObject.transform);
        // Reads ViewData.MagicPosition, so Init must have run with non-null data; the adjuster
        // moves the effect to suit the tile's side.
        this._comboSIGNS_FX.GetComponent<AdjustPosManager>().SetPos(this.ViewData.MagicPosition);
    }

    /// <summary>
    /// コンボシグネチャのエフェクト停止
    /// </summary>
    public void StopFxComboSignsCommand()
    {
        // Does nothing when no sign effect exists, so it can be called at any time.
        if (_comboSIGNS_FX != null)
        {
            Destroy(_comboSIGNS_FX);
            _comboSIGNS_FX = null;
        }
    }

    private CanvasGroup GetCanvasGroup() { return this.GetComponent<CanvasGroup>(); }

    private CustomButton GetCustomButton() { return this.GetComponent<CustomButton>(); }

    /// <summary>
    /// コマンドビューの初期化処理
    /// </summary>
    public void Init(MagicViewData mvdata, GameObject maskview = null)
    {
        // The value texts are blanked before the null check, so a hidden empty slot never shows an
        // old number.
        this._magicValue.GetComponent<TextMeshProUGUI>().text = "";
        this._magicValueSymbol.GetComponent<TextMeshProUGUI>().text = "";

        // Null data turns the tile into an invisible, non-interactive placeholder and clears its
        // clip targets, leaving ViewData and CurrentMagic as they were.
        if (mvdata == null)
        {
            this.GetCanvasGroup().alpha = 0;
            this.GetCanvasGroup().blocksRaycasts = false;
            this.GetCanvasGroup().interactable = false;
            this.SetClipRectToTarget(null);
            return;
        }

        this.GetCanvasGroup().alpha = 1;
        this.GetCanvasGroup().blocksRaycasts = true;
        this.GetCanvasGroup().interactable = true;
        // Without a mask view the clip targets set by an earlier call stay in place.
        if (maskview != null) { this.SetClipRectToTarget(maskview); }
        if (mvdata.TouchEvent_Lib != null)
        {
            // Existing select listeners are removed before adding, so calling Init again on the
            // same tile does not stack handlers; the second listener reports the column to
            // LibraryManager.
            this.GetCustomButton().RemoveAllAndAddListenerOnSelect(mvdata.TouchEvent_Lib);
            this.GetCustomButton().AddListenerOnSelect(() =>
            {
                SingletonMonoBehaviour<LibraryManager>.Ins.SetColum(mvdata.Column);
            });
        }

        // This only turns the NEW label on; a later Init with NewFlg false leaves an already
        // visible label showing.
        if (mvdata.NewFlg)
        {
            _textMagicNew.SetActive(true);
        }

        this._imageMagicTypeIcon.GetComponent<Image>().enabled = false;
        this._imageMagicTypeIcon_SUB_A.GetComponent<Image>().enabled = false;
        this._imageMagicTypeIcon_SUB_B.GetComponent<Image>().enabled = false;

        // ViewData and CurrentMagic must be set before SetEnchantIcon, SetMpCost and
        // ValueDataUpdate, because all three read them.
        this.ViewData = mvdata;
        this.CurrentMagic = mvdata.Magic;
        _magicIconData = this.GetComponent<MagicIconData>();
        SetEnchantIcon();

        // The display name is looked up in the input string table with the magic ID's enum name as
        // the key.
        this._magicName.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, this.CurrentMagic.ID.ToString());

        // -1 means no explicit order. Otherwise icon layers draw one step above the given order
        // and badges two steps above. For example, 10 gives icons 11 and badges and enchant 12.
        if (mvdata.SortingOder != -1)
        {
            this._imageMagicIcon.GetComponent<Canvas>().sortingOrder = mvdata.SortingOder + 1;
            this._imageMagicIcon_B.GetComponent<Canvas>().sortingOrder = mvdata.SortingOder + 1;
            this._imageMagicIcon_C.GetComponent<Canvas>().sortingOrder = mvdata.SortingOder + 1;
            this._imageMagicTypeIcon.GetComponent<Canvas>().sortingOrder = mvdata.SortingOder + 2;
            this._imageMagicTypeIcon_SUB_A.GetComponent<Canvas>().sortingOrder = mvdata.SortingOder + 2;
            this._imageMagicTypeIcon_SUB_B.GetComponent<Canvas>().sortingOrder = mvdata.SortingOder + 2;
            this._ImageEnchantIcon.GetComponent<Canvas>().sortingOrder = mvdata.SortingOder + 2;
        }

        // ValueDataUpdate sets the value symbol text, which SetBattleView inspects later, so it
        // must run before the position switch.
        SetMpCost();
        this.ValueDataUpdate();

        switch (mvdata.MagicPosition)
        {
            case COMMANDID.NONE:
                // NONEはダンジョン画面の表示用
                SetDungeonView();
                // Dungeon tiles get the enabled colours and the second base sprite, and MpLack
                // becomes false.
                ChangeMagicIcon(false);
                break;
            case COMMANDID.TOP:
            case COMMANDID.RIGHT:
            case COMMANDID.BOTTOM:
            case COMMANDID.LEFT:
                // Battle tiles are positioned, given their directional input action, and start
                // with the grey colours, with MpLack set to true.
                this.SetBattleView(mvdata.MagicPosition);
                SetButtonIndicatorController(mvdata.MagicPosition);
                ChangeMagicIcon(true);
                break;
        }

        // The first type icon whose ID equals the spell TYPE is used; with no match the main badge
        // stays hidden.
        if (SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemImage.SystemMagicTypeIcons.Where(s => s.ID == this.CurrentMagic.TYPE).Count() > 0)
        {
            this._imageMagicTypeIcon.GetComponent<Image>().enabled = true;
            this._imageMagicTypeIcon.GetComponent<Image>().sprite = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemImage.SystemMagicTypeIcons.Find(s => s.ID == this.CurrentMagic.TYPE).ICONIMAGE;
        }

        if (this.CurrentMagic.RANGE)
        {
            this._imageMagicTypeIcon_SUB_A.GetComponent<Image>().enabled = true;
            this._imageMagicTypeIcon_SUB_A.GetComponent<Image>().sprite = _rangeImage;
        }

        // Icon sprites and the rarity frame are applied after the colour pass, which only sets
        // colours and the base sprite.
        this.setMagicIcon(this.CurrentMagic);

        // READ and NO_READ give the library look; any other value creates the select effect clones
        // used by SelectFX.
        switch (mvdata.eLIBREAD)
        {
            case ELIBREAD.READ:
                this.SetLibraryView(true);
                break;
            case ELIBREAD.NO_READ:
                this.SetLibraryView(false);
                break;
            default:
                // The template is deactivated before cloning so that the clone starts inactive and
                // appears only when SelectFX turns it on.
                this._magicIconData.FxSelectCommand.SetActive(false);
                FxSelectCommand = Instantiate(this._magicIconData.FxSelectCommand);
                FxSelectCommand.transform.SetParent(this.gameObject.transform, false);
                FxSelectCommand.transform.localPosition = new Vector3(0.0f, 0.0f);
                this._magicIconData.FxSelectedCommand.SetActive(false);
                FxSelectedCommand = Instantiate(this._magicIconData.FxSelectedCommand);
                FxSelectedCommand.transform.SetParent(this.gameObject.transform, false);
                FxSelectedCommand.transform.localPosition = new Vector3(0.0f, 0.0f);
                // Uses the same offset as the icon layers so the selected effect renders at icon
                // depth.
                if (mvdata.SortingOder != -1)
                {
                    FxSelectedCommand.GetComponent<Renderer>().sortingOrder = mvdata.SortingOder + 1;
                }
                break;
        }
    }

    /// <summary>
    /// エンチャントがセットされていたらアイコンを表示する
    /// </summary>
    private void SetEnchantIcon()
    {
        // With no slot data or no extra magic, the enchant icon is left in its current state.
        if (ViewData.magicSlotData == null) { return; }
        if (ViewData.magicSlotData.ExMagic == null) { return; }


        // エンチャント持ってるかどうか
        var singular = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemImage.SingularImages.Find(sn => sn.ID == ViewData.magicSlotData.ExMagic.eSINGULAR);
        // Searches the singular images for the extra magic's eSINGULAR ID; a match shows its
        // sprite, and no match hides the icon.
        if (singular != null)
        {
            _ImageEnchantIcon.SetActive(true);
            GetImage(_ImageEnchantIcon).sprite = singular.ICONIMAGE;
        }
        else
        {
            _ImageEnchantIcon.SetActive(false);
        }

    }

    private Image GetImage(GameObject obj)
    {
        // Assumes the object has an Image; otherwise the caller dereferences null.
        return obj.GetComponent<Image>();
    }

    /// <summary>
    /// MPコストのPrefabを生成
    /// </summary>
    private void CreateMpCostPrefab()
    {
        // Removes the pips from the previous call before new ones are made.
        foreach (GameObject obj in this.MpObjects)
        {
            Destroy(obj);
        }

        // One pip per unit of Cost, so a cost of 3 spawns 3 pips and a cost of 0 or less spawns
        // none.
        for (int i = 0; i < this.ViewData.Cost; i++)
        {
            GameObject obj = Instantiate(_magicPointPrefab);
            // SetParent keeps world position by default, which changes the local transform, so
            // scale and rotation are reset afterwards to match the panel.
            obj.transform.SetParent(this._costPanel.transform);
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            obj.transform.localRotation = Quaternion.identity;
            this.MpObjects.Add(obj);
        }
    }

    /// <summary>
    /// MPコストを更新
    /// </summary>
    private void SetMpCost()
    {
        // For spells whose power comes from MP, the cost shown is the current maximum MP; for
        // example, a maximum of 5 shows "5" and five pips.
        if (ViewData.Magic.EMAGIC_POWER_CALC_KIND == EMAGIC_POWER_CALC_KIND.DAMAGE_BY_MP_VALUE)
        {
            this.ViewData.Cost = this.ViewData.CurrentMaxMp;
        }

        this._magicCost.GetComponent<TextMeshProUGUI>().text = this.ViewData.Cost.ToString();

        // コストのPrefabを削除
        foreach (Transform trans in this._costPanel.GetComponentInChildren<Transform>())
        {
            // GetComponentInChildren returns the panel's own Transform first, and enumerating a
            // Transform yields its direct children, so every child under the cost panel is
            // destroyed.
            Destroy(trans.gameObject);
        }

        // Rebuilds the pips from the possibly updated Cost.
        this.CreateMpCostPrefab();
    }

    /// <summary>
    /// バリューデータ系の表示をまとめる
    /// </summary>
    private void ValueDataUpdate()
    {
        // Resets the value's x to 0 while keeping y, so the +7 offset for special spells below
        // does not add up over repeated calls.
        _magicValue.GetComponent<TextMeshProUGUI>().transform.localPosition = new Vector3(0f, _magicValue.GetComponent<TextMeshProUGUI>().transform.localPosition.y);

        // Disabled tiles keep the reset position but no new text or colours.
        if (this.DisableCmdFlg == true)
        {
            return;
        }

        this._magicValue.GetComponent<TextMeshProUGUI>().text = this.ViewData.Value.ToString();

        // The value and the symbol are coloured by spell type so they match each other.
        SingletonMonoBehaviour<UtilityManager>.Ins.SetFontColor(this.CurrentMagic.TYPE, _magicValue);  //フォントカラー設定


        SingletonMonoBehaviour<UtilityManager>.Ins.SetFontColor(this.CurrentMagic.TYPE, _magicValueSymbol);


        // The type label is optional on some prefabs; it shows the localised name keyed by the
        // type's enum name.
        if (_magicTypeText != null)
        {
            _magicTypeText.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_TEXTINDEX_MAGICTYPEs_ + this.CurrentMagic.TYPE.ToString());
        }

        //表示記号
        if (CurrentMagic.TYPE == MAGIC.EMAGICTYPE.SPCIAL)
        {
            // Special spells show "+" for PowerAddition and "x" for PowerDoubling, so a doubling
            // spell with value 2 reads "x" and "2"; other calc types leave the symbol blank.
            switch (CurrentMagic.specialMagic.cALCTYPE)
            {
                case MAGIC.ECALCTYPE.PowerAddition:
                    _magicValueSymbol.GetComponent<TextMeshProUGUI>().text = "+";
                    break;
                case MAGIC.ECALCTYPE.PowerDoubling:
                    _magicValueSymbol.GetComponent<TextMeshProUGUI>().text = "x";
                    break;
            }
            // Moves the number 7 units right to make room for the symbol.
            _magicValue.GetComponent<TextMeshProUGUI>().transform.localPosition = new Vector3( _magicValue.GetComponent<TextMeshProUGUI>().transform.localPosition.x + 7, _magicValue.GetComponent<TextMeshProUGUI>().transform.localPosition.y);
        }
        else
        {
            _magicValue.GetComponent<TextMeshProUGUI>().transform.localPosition = new Vector3(_magicValue.GetComponent<TextMeshProUGUI>().transform.localPosition.x, _magicValue.GetComponent<TextMeshProUGUI>().transform.localPosition.y);
        }

        // NO_VIEW hides the number by setting its alpha to 0. UNKNOWN_VIEW shows "X" only on
        // dungeon tiles, whose position is NONE; battle tiles keep the real value.
        switch (this.ViewData.Magic.eCARD_EEFFECT_VIEW)
        {
            case MAGIC.ECARD_EEFFECT_VIEW.NO_VIEW:
                this._magicValue.GetComponent<TextMeshProUGUI>().alpha = 0;
                break;
            case MAGIC.ECARD_EEFFECT_VIEW.UNKNOWN_VIEW:
                if (this.ViewData.MagicPosition == COMMANDID.NONE)
                {
                    this._magicValue.GetComponent<TextMeshProUGUI>().text = "X";
                }
                break;
        }
    }

    /// <summary>
    /// Mp表示の更新
    /// </summary>
    public void UpdateMpCost(int value)
    {
        // Stores the new cost, updates the text and rebuilds the pips, unless the tile has been
        // disabled.
        if (this.DisableCmdFlg == true)
        {
            return;
        }
        this.ViewData.Cost = value;
        this._magicCost.GetComponent<TextMeshProUGUI>().text = value.ToString();
        this.CreateMpCostPrefab();
    }

    /// <summary>
    /// 現在値表示の更新
    /// </summary>
    public void UpdateValue(int value)
    {
        if (this.DisableCmdFlg == true)
        {
            return;
        }
        // Stores and shows the new value; ShowGlow later counts up to this stored value.
        this.ViewData.Value = value;
        this._magicValue.GetComponent<TextMeshProUGUI>().text = this.ViewData.Value.ToString();
    }

    // LvUP時のエフェクト
    public void SetLvUpView()
    {
        // Each call spawns a new level-up particle under the tile, and the field keeps only the
        // most recent one.
        FxLvUP = Instantiate(this._magicIconData.FxSLvUp);
        FxLvUP.transform.SetParent(this.gameObject.transform, false);
        FxLvUP.transform.localPosition = new Vector3(0.0f, 0.0f);
        FxLvUP.GetComponent<ParticleSystem>().Play();
    }

    // MPが足りない時のコマンドの色
    public void SetMagicIconDisable()
    {
        // Greys the base, frame and icon layers without checking DisableCmdFlg, changing the base
        // sprite or touching MpLack, unlike ChangeMagicIcon.
        this._imageBase.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorDisable;
        this._imageFrame.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorDisable;
        this._imageMagicIcon.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorDisable;
        this._imageMagicIcon_B.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorDisable;
        this._imageMagicIcon_C.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorDisable;
    }

    /// <summary>
    /// コンボチャンスだった場合の発光エフェクト
    /// </summary>
    public void SetComboChanceEffect(bool flg, bool Unison = false)
    {
        // Disabled tiles ignore both turning the effect on and turning it off.
        if (this.DisableCmdFlg == true)
        {
            return;
        }
        //エフェクト再生
        if (flg == true)
        {
            // While a chance effect exists, a new request returns at once, even if it asks for the
            // other kind of chain.
            if(_comboCHANCE_FX != null)
            {
                return;
            }
            GameObject prefab = null;
            string msg = "";
            if (Unison == true)
            {
                prefab = _comboUnisonCHANCE_FXPrefab;
                msg = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_UNISON);
                _unisonChain.SetActive(true);
                _unisonChain.GetComponent<TextMeshProUGUI>().text = msg;
                // In French the label's maximum auto-size is capped at 4, presumably so the longer
                // word fits the tile.
                if (SingletonMonoBehaviour<GameManager>.Ins.LANG == COMDATA.ELANG.FRENCH)
                {
                    _unisonChain.GetComponent<TextMeshProUGUI>().fontSizeMax = 4f;
                }
            }
            else
            {
                prefab = _comboCHANCE_FXPrefab;
                msg = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_MAGIC_CHAIN);
                _magicChain.SetActive(true);
                _magicChain.GetComponent<TextMeshProUGUI>().text = msg;
                if (SingletonMonoBehaviour<GameManager>.Ins.LANG == COMDATA.ELANG.FRENCH)
                {
                    _magicChain.GetComponent<TextMeshProUGUI>().fontSizeMax = 4f;
                }
            }

            // The effect is parented without keeping world position, centred on the tile, shifted
            // for the tile's side, and played.
            this._comboCHANCE_FX = Instantiate(prefab);
            this._comboCHANCE_FX.transform.SetParent(this.gameObject.transform, false);
            this._comboCHANCE_FX.transform.localPosition = new Vector3(0.0f, 0.0f);
            this._comboCHANCE_FX.GetComponent<AdjustPosManager>().SetPos(this.ViewData.MagicPosition);
            this._comboCHANCE_FX.GetComponent<ParticleSystem>().Play();
        }
        // 発光エフェクト終わり
        else
        {
            // Turning off clears both chain labels. These labels are shared with the success
            // effect, so they are hidden even if a success effect is still active.
            this._magicChain.SetActive(false);
            this._magicChain.GetComponent<TextMeshProUGUI>().text = "";
            this._unisonChain.SetActive(false);
            this._unisonChain.GetComponent<TextMeshProUGUI>().text = "";
            if (this._comboCHANCE_FX != null)
            {
                Destroy(this._comboCHANCE_FX);
                this._comboCHANCE_FX = null;
            }
        }
    }

    /// <summary>
    /// コンボ成功時の発光エフェクト
    /// </summary>
    public void SetComboSuccessEffect(bool flg, bool Unison = false)
    {
        // Same structure as the chance effect but uses the success prefabs and field; unlike that
        // method, it applies no French font cap.
        if (this.DisableCmdFlg == true)
        {
            return;
        }
        //エフェクト再生
        if (flg == true)
        {
            // Only one success effect can exist; further requests to show it return while it is
            // active.
            if (_comboSUCCES_FX != null)
            {
                return;
            }
            GameObject prefab = null;
            string msg = "";
            if (Unison == true)
            {
                prefab = _comboUnisonSUCCES_FXPrefab;
                msg = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_UNISON);
                _unisonChain.SetActive(true);
                _unisonChain.GetComponent<TextMeshProUGUI>().text = msg;
            }
            else
            {
                prefab = _comboSUCCES_FXPrefab;
                msg = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_MAGIC_CHAIN);
                _magicChain.SetActive(true);
                _magicChain.GetComponent<TextMeshProUGUI>().text = msg;
            }
            
            this._comboSUCCES_FX = Instantiate(prefab);
            this._comboSUCCES_FX.transform.SetParent(this.gameObject.transform, false);
            this._comboSUCCES_FX.transform.localPosition = new Vector3(0.0f, 0.0f);
            this._comboSUCCES_FX.GetComponent<AdjustPosManager>().SetPos(this.ViewData.MagicPosition);
            this._comboSUCCES_FX.GetComponent<ParticleSystem>().Play();
        }
        // 発光エフェクト終わり
        else
        {
            // Clears both shared chain labels before destroying the success effect.
            this._unisonChain.SetActive(false);
            this._unisonChain.GetComponent<TextMeshProUGUI>().text = "";
            this._magicChain.SetActive(false);
            this._magicChain.GetComponent<TextMeshProUGUI>().text = "";
            if (this._comboSUCCES_FX != null)
            {
                Destroy(this._comboSUCCES_FX);
                this._comboSUCCES_FX = null;
            }
        }
    }

    /// <summary>
    /// Matches the shown effects to the given list by CID. For example, current {TOP, LEFT} and
    /// incoming {LEFT, RIGHT} destroy TOP, keep LEFT untouched, and add RIGHT. Kept entries do not
    /// take on the incoming magic.
    /// </summary>
    public void SetCommandEffect(List<CommandEffect> in_commandEffects)
    {
        if (this.DisableCmdFlg == true)
        {
            return;
        }

        //削除
        List<COMMANDID> ilist = new List<COMMANDID>();
        // Stale CIDs are gathered first and removed after the loop, because changing a List during
        // foreach throws.
        foreach (var cmd in this._commandEffects)
        {
            if (in_commandEffects.FindIndex(ce => ce.CID == cmd.CID) == -1)
            {
                if (cmd.FX != null)
                {
                    Destroy(cmd.FX);
                    cmd.FX = null;
                }
                ilist.Add(cmd.CID);
            }
        }

        for(int i = 0; i < ilist.Count; i++)
        {
            this._commandEffects.RemoveAll(rm => rm.CID == ilist[i]);
        }

        //追加
        foreach (var cmd in in_commandEffects)
        {
            // An incoming entry is added only if its CID is not already present, so duplicate CIDs
            // in the input create one effect.
            if (this._commandEffects.FindIndex(ce => ce.CID == cmd.CID) == -1)
            {
                var _cmd = new CommandEffect();
                _cmd.CID = cmd.CID;
                _cmd.magic = cmd.magic;
                // Magic without a COMMAND_FX is still recorded, just with no effect object.
                if (cmd.magic.COMMAND_FX != null)
                {
                    _cmd.FX = SingletonMonoBehaviour<UtilityManager>.Ins.PlayFx(cmd.magic.COMMAND_FX, this.gameObject.transform);
                }
                this._commandEffects.Add(_cmd);
            }
        }
    
    }

   

    /// <summary>
    /// Destroys every per-command effect and both combo effects, empties the effect list, and hides
    /// and clears both chain labels.
    /// </summary>
    public void CancelBattleEffect()
    {
        this._commandEffects.ForEach(ce =>
        {
            Destroy(ce.FX);
        });
        this._commandEffects.Clear();

        Destroy(this._comboCHANCE_FX);
        Destroy(this._comboSUCCES_FX);
        this._magicChain.SetActive(false);
        this._magicChain.GetComponent<TextMeshProUGUI>().text = "";
        this._unisonChain.SetActive(false);
        this._unisonChain.GetComponent<TextMeshProUGUI>().text = "";
    }

    /// <summary>
    /// ダンジョン時の表示
    /// </summary>
    public void SetDungeonView()
    {
        // Dungeon tiles hide the battle panel with its name, chain labels and indicator.
        _BattlePanel.SetActive(false);
    }

    public void SetStarChange(List<EMAGICID> eMAGICIDs, Action SetStar, Action RemoveStar)
    {
    }


    public Button GetSetStarButton()
    {
        // Exposes the star toggle button so callers can attach their own listeners.
        return _buttonSetStar.GetComponent<Button>();
    }

    public void InitStar(bool flg)
    {
        // Sets the star's visibility without the burst effect, for the initial display.
        if (flg)
        {
            _imageStar.SetActive(true);
        }
        else
        {
            _imageStar.SetActive(false);
        }
    }

    public void SetStar(bool flg)
    {
        // Showing the star also plays a one-off particle burst, while hiding it only deactivates
        // the star.
        if (flg)
        {
            _imageStar.SetActive(true);
            GameObject setstarfx = Instantiate(_starFxPrefab);
            // The burst is a child of the star image, so it is hidden along with the star.
            setstarfx.transform.SetParent(_imageStar.transform);
            setstarfx.transform.localScale = new Vector3(1, 1, 1);
            setstarfx.transform.localPosition = new Vector3(0, 0, 0);
            setstarfx.GetComponent<ParticleSystem>().Play();
        }
        else
        {
            _imageStar.SetActive(false);
        }

    }




    /// <summary>
    /// 参照時の表示
    /// </summary>
    public void SetLibraryView(bool open = false)
    {
        // Open entries show the open view and turn off shine on the base and the first two badges;
        // unread entries show the logo and turn off shine on the base only.
        if (open)
        {
            _openView.SetActive(true);
            _imageBaseLogo.SetActive(false);

            Behabiour_Ex.SetEnable(_imageBase.GetComponent<Coffee.UIExtensions.UIShiny>(), false);
            Behabiour_Ex.SetEnable(_imageMagicTypeIcon.GetComponent<Coffee.UIExtensions.UIShiny>(), false);
            Behabiour_Ex.SetEnable(_imageMagicTypeIcon_SUB_A.GetComponent<Coffee.UIExtensions.UIShiny>(), false);
        }
        else
        {
            _openView.SetActive(false);
            _imageBaseLogo.SetActive(true);

            Behabiour_Ex.SetEnable(_imageBase.GetComponent<Coffee.UIExtensions.UIShiny>(), false);
        }

    }

    /// <summary>
    /// 図鑑カバー時の表示
    /// </summary>
    public void SetCoverView()
    {
        // Covered library entries hide the battle panel, block input and turn off shine on the
        // base and badges.
        _BattlePanel.SetActive(false);
        this.gameObject.GetComponent<CanvasGroup>().interactable = false;
        this.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;

        Behabiour_Ex.SetEnable(_imageBase.GetComponent<Coffee.UIExtensions.UIShiny>(), false);
        Behabiour_Ex.SetEnable(_imageMagicTypeIcon.GetComponent<Coffee.UIExtensions.UIShiny>(), false);
        Behabiour_Ex.SetEnable(_imageMagicTypeIcon_SUB_A.GetComponent<Coffee.UIExtensions.UIShiny>(), false);
    }

    /// <summary>
    /// HintCommand時の表示
    /// </summary>
    public void SetDescriptionView()
    {
        // Hint tiles hide the value and cost and block input.
        _magicValue.SetActive(false);
        _magicCost.SetActive(false);

        _BattlePanel.SetActive(false);
        this.gameObject.GetComponent<CanvasGroup>().interactable = false;
        this.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    /// <summary>
    /// ライブラリ小カバー時の表示
    /// </summary>
    public void SetCoverViewMini()
    {
        // Shrinks the whole tile to half size in x and y and leaves z unchanged.
        this.gameObject.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
    }


    /// <summary>
    /// 報酬カード時の表示
    /// </summary>
    public void SetRewardView()
    {
        // Turns the value and cost back on in case an earlier description view hid them, then
        // blocks input.
        _magicValue.SetActive(true);
        _magicCost.SetActive(true);

        _BattlePanel.SetActive(false);
        this.gameObject.GetComponent<CanvasGroup>().interactable = false;
        this.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    /// <summary>
    /// コマンド文字表示切替
    /// </summary>
    public void ChangeBattleView(bool flg)
    {
        _BattlePanel.SetActive(flg);
    }

    /// <summary>
    /// Coroutine that makes the battle panel invisible but active, waits for wait seconds, then
    /// fades it in over the same time; with wait 0.5 it stays invisible for 0.5 s and is fully
    /// shown at about 1.0 s. The panel needs a CanvasGroup.
    /// </summary>
    public IEnumerator FadeBattleView(float wait)
    {
        _BattlePanel.GetComponent<CanvasGroup>().alpha = 0;
        _BattlePanel.SetActive(true);
        yield return new WaitForSeconds(wait);
        _BattlePanel.GetComponent<CanvasGroup>().DOFade(1, wait);
    }


    /// <summary>
    /// 戦闘画面時の表示
    /// </summary>
    public void SetBattleView(COMMANDID pos)
    {
        // Adds one to the sub badge's sorting order on every call. After Init sets 12, one call
        // makes it 13, drawing it above the main badge; a second call makes it 14.
        this._imageMagicTypeIcon_SUB_A.GetComponent<Canvas>().sortingOrder += 1;
        _BattlePanel.SetActive(true);
        this.gameObject.GetComponent<CustomButton>().ChangePointer(false);

        // A blank symbol (not a special spell) centres the number at x 0. Otherwise the symbol
        // sits at -10 and the number at 5, side by side.
        if (_magicValueSymbol.GetComponent<TextMeshProUGUI>().text == "")
        {
            // サイズ変更
            _magicValue.GetComponent<RectTransform>().localScale = new Vector3(0.75f, 0.75f);
            _magicValue.transform.localPosition = new Vector3(0f, 15f);
        }
        else
        {
            // サイズ変更
            _magicValueSymbol.GetComponent<RectTransform>().localScale = new Vector3(0.75f, 0.75f);
            _magicValueSymbol.transform.localPosition = new Vector3(-10f, 15f);
            // サイズ変更
            _magicValue.GetComponent<RectTransform>().localScale = new Vector3(0.75f, 0.75f);
            _magicValue.transform.localPosition = new Vector3(5f, 15f);
        }
        // サイズ変更
        _imageMagicTypeIcon.GetComponent<RectTransform>().localScale = new Vector3(0.75f, 0.75f);
        _imageMagicTypeIcon.transform.localPosition = new Vector3(8.5f, 14f);
        // サイズ変更
        _imageMagicTypeIcon_SUB_A.GetComponent<RectTransform>().localScale = new Vector3(0.75f, 0.75f);
        _imageMagicTypeIcon_SUB_A.transform.localPosition = new Vector3(8.5f, 6.5f);
        // サイズ変更
        this._costPanel.GetComponent<RectTransform>().localScale = new Vector3(0.75f, 0.75f);
        this._costPanel.transform.localPosition = new Vector3(0f, -15f);
        // サイズ変更
        _magicCost.GetComponent<RectTransform>().localScale = new Vector3(0.75f, 0.75f); 
        _magicCost.transform.localPosition = new Vector3(6f, -14f);
        // サイズ変更
        _imageMagicIcon.GetComponent<RectTransform>().localScale = new Vector3(0.75f, 0.75f);
        this._ImageEnchantIcon.GetComponent<RectTransform>().localScale = new Vector3(0.75f, 0.75f);
        this._ImageEnchantIcon.transform.localPosition = new Vector3(8.5f, 1f);
        this._imageMagicIcon_B.GetComponent<RectTransform>().localScale = new Vector3(0.75f, 0.75f);
        this._imageMagicIcon_C.GetComponent<RectTransform>().localScale = new Vector3(0.75f, 0.75f);
        this._imageBase.GetComponent<RectTransform>().localScale = new Vector3(0.75f, 0.75f);
        this._imageFrame.GetComponent<RectTransform>().localScale = new Vector3(0.75f, 0.75f);

        // TOP and LEFT tiles put the text panel to the left and align text bottom-left; RIGHT and
        // BOTTOM put it to the right and align bottom-right.
        switch (pos)
        {
            case COMMANDID.TOP:
            case COMMANDID.LEFT:
                this._BattlePanel.transform.localPosition = new Vector3(-47f, -7f);
                _magicName.GetComponent<TextMeshProUGUI>().alignment = TextAlignmentOptions.BottomLeft;

                _magicChain.GetComponent<TextMeshProUGUI>().alignment = TextAlignmentOptions.BottomLeft;
                _unisonChain.GetComponent<TextMeshProUGUI>().alignment = TextAlignmentOptions.BottomLeft;

                // Type text and its bases are hidden in battle only on prefabs that have them.
                if (_magicTypeText != null)
                {
                    _magicTypeText.SetActive(false);
                    _magicTypeBase_L.SetActive(false);
                    _magicTypeBase_R.SetActive(false);
                }


                break;
            case COMMANDID.RIGHT:
            case COMMANDID.BOTTOM:
                this._BattlePanel.transform.localPosition = new Vector3(35f, -7f);
                _magicName.GetComponent<TextMeshProUGUI>().alignment = TextAlignmentOptions.BottomRight;

                _magicChain.GetComponent<TextMeshProUGUI>().alignment = TextAlignmentOptions.BottomRight;
                _unisonChain.GetComponent<TextMeshProUGUI>().alignment = TextAlignmentOptions.BottomRight;

                if (_magicTypeText != null)
                {
                    _magicTypeText.SetActive(false);
                    _magicTypeBase_L.SetActive(false);
                    _magicTypeBase_R.SetActive(false);
                }

                break;
        }
                
    }

    /// <summary>
    /// Enables both indicator controllers and gives them the input action for this position, and
    /// places the text panel as SetBattleView does.
    /// </summary>
    public void SetButtonIndicatorController(COMMANDID pos)
    {
        _buttonIndicatorController.gameObject.SetActive(true);
        Behabiour_Ex.SetEnable(_buttonIHC, true);
        switch (pos)
        {
            case COMMANDID.TOP:
                _buttonIndicatorController.SetAction(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BUICommandPrefab.IAR_TOP);
                _buttonIHC.SetAction(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BUICommandPrefab.IAR_TOP);
                this._BattlePanel.transform.localPosition = new Vector3(-47f, -7f);
                // The indicator icon goes to the corner opposite the text panel: right-bottom for
                // TOP and LEFT, top-left for RIGHT and BOTTOM.
                _indicatorIcon.transform.localPosition = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BUICommandPrefab.AdjustIndicatorIconRIGHTBOTTOM;
                break;
            case COMMANDID.RIGHT:
                this._BattlePanel.transform.localPosition = new Vector3(35f, -7f);
                _buttonIndicatorController.SetAction(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BUICommandPrefab.IAR_RIGHT);
                _buttonIHC.SetAction(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BUICommandPrefab.IAR_RIGHT);
                _indicatorIcon.transform.localPosition = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BUICommandPrefab.AdjustIndicatorIconTOPLEFT;
                break;
            case COMMANDID.BOTTOM:
                _BattlePanel.transform.localPosition = new Vector3(35f, -7f);
                _buttonIndicatorController.SetAction(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BUICommandPrefab.IAR_BOTTOM);
                _buttonIHC.SetAction(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BUICommandPrefab.IAR_BOTTOM);
                _indicatorIcon.transform.localPosition = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BUICommandPrefab.AdjustIndicatorIconTOPLEFT;
                break;
            case COMMANDID.LEFT:
                _buttonIndicatorController.SetAction(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BUICommandPrefab.IAR_LEFT);
                _buttonIHC.SetAction(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BUICommandPrefab.IAR_LEFT);
                this._BattlePanel.transform.localPosition = new Vector3(-47f, -7f);
                _indicatorIcon.transform.localPosition = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BUICommandPrefab.AdjustIndicatorIconRIGHTBOTTOM;
                break;
        }
    }

    public void SetButtonIndicatorController_Long(COMMANDID pos)
    {
        // For hold input only the hold controller is shown, with the LONG actions; the tap
        // indicator object is deactivated.
        _buttonIndicatorController.gameObject.SetActive(false);
        _buttonIHC.gameObject.SetActive(true);
        switch (pos)
        {
            case COMMANDID.TOP:
                _buttonIHC.SetAction(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BUICommandPrefab.IAR_TOP_LONG);
                this._BattlePanel.transform.localPosition = new Vector3(-47f, -7f);
                _indicatorIcon.transform.localPosition = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BUICommandPrefab.AdjustIndicatorIconRIGHTBOTTOM;
                break;
            case COMMANDID.RIGHT:
                _buttonIHC.SetAction(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BUICommandPrefab.IAR_RIGHT_LONG);
                this._BattlePanel.transform.localPosition = new Vector3(35f, -7f);
                _indicatorIcon.transform.localPosition = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BUICommandPrefab.AdjustIndicatorIconTOPLEFT;
                break;
            case COMMANDID.BOTTOM:
                _buttonIHC.SetAction(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BUICommandPrefab.IAR_BOTTOM_LONG);
                _BattlePanel.transform.localPosition = new Vector3(35f, -7f);
                _indicatorIcon.transform.localPosition = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BUICommandPrefab.AdjustIndicatorIconTOPLEFT;
                break;
            case COMMANDID.LEFT:
                _buttonIHC.SetAction(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BUICommandPrefab.IAR_LEFT_LONG);
                this._BattlePanel.transform.localPosition = new Vector3(-47f, -7f);
                _indicatorIcon.transform.localPosition = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BUICommandPrefab.AdjustIndicatorIconRIGHTBOTTOM;
                break;
        }
    }

    /// <summary>
    /// 選択状態切替
    /// </summary>
    public void SelectImgage()
    {
        if (this.DisableCmdFlg == true)
        {
            return;
        }
        // Flips the selected state and the selection frame together, so each call switches between
        // selected and unselected.
        if (this.SelectableStatusFlg == true)
        {
            this.SelectableStatusFlg = false;
            this._imageSelect.SetActive(false);
        }
        else
        {
            this.SelectableStatusFlg = true;
            this._imageSelect.SetActive(true);
        }
    }
    
    /// <summary>
    /// Flips the same flag but toggles the select effect clones, which exist only if Init took the
    /// default eLIBREAD branch.
    /// </summary>
    public void SelectFX()
    {
        if (this.DisableCmdFlg == true)
        {
            return;
        }
        if (this.SelectableStatusFlg == true)
        {
            this.SelectableStatusFlg = false;
            this.FxSelectedCommand.SetActive(false);
            this.FxSelectCommand.SetActive(false);
        }
        else
        {
            this.SelectableStatusFlg = true;
            this.FxSelectedCommand.SetActive(true);
            this.FxSelectCommand.SetActive(true);

        }
    }

    /// <summary>
    /// コマンドの色を変更
    /// </summary>
    public void ChangeMagicIcon(bool iconflg)
    {
        // True gives the grey battle look with base sprite 0, false gives the enabled look with
        // base sprite 1; the false branch reads index 1, so a non-empty base list is expected to
        // hold at least two sprites.
        if (this.DisableCmdFlg == true)
        {
            return;
        }

        if (iconflg) //背景あり
        {
            // グレイ指定
            if (this._magicIconData.SpriteIconBase.Count > 0)
            {
                this._imageBase.GetComponent<Image>().sprite = this._magicIconData.SpriteIconBase[0];
                this._imageBase.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorDisable;
                this._imageFrame.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorDisable;
                this._imageMagicIcon.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorDisable;
                this._imageMagicIcon_B.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorDisable;
                this._imageMagicIcon_C.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorDisable;
            }
            else
            {
                // With no base sprites the base image is hidden in either state.
                this._imageBase.GetComponent<Image>().enabled = false;
            }
        }
        else
        {

            if (this._magicIconData.SpriteIconBase.Count > 0)
            {
                this._imageBase.GetComponent<Image>().sprite = this._magicIconData.SpriteIconBase[1];
                this._imageBase.GetComponent<Image>().color = this._imageFrame.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorEnable;
                this._imageFrame.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorEnable;
                this._imageMagicIcon.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorEnable;
                this._imageMagicIcon_B.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorEnable;
                this._imageMagicIcon_C.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorEnable;
            }
            else
            {
                this._imageBase.GetComponent<Image>().enabled = false;
            }

        }

        // Recorded even when no base sprites exist, so MpLack always follows the requested look.
        this.MpLack = iconflg;
    }

    /// <summary>
    /// コマンド魔法の画像のセット
    /// </summary>
    private void setMagicIcon(MAGIC.Magic magic)
    {
        // The A sprite is always applied; the B and C layers appear only when the spell supplies
        // those sprites and are hidden otherwise.
        this._imageMagicIcon.GetComponent<Image>().sprite = this.CurrentMagic.SPRITE_ICONA;
        if (this.CurrentMagic.SPRITE_ICONB != null)
        {
            this._imageMagicIcon_B.SetActive(true);
            this._imageMagicIcon_B.GetComponent<Image>().sprite = this.CurrentMagic.SPRITE_ICONB;
        }
        else
        {
            this._imageMagicIcon_B.SetActive(false);
        }

        if (this.CurrentMagic.SPRITE_ICONC != null)
        {
            this._imageMagicIcon_C.SetActive(true);
            this._imageMagicIcon_C.GetComponent<Image>().sprite = this.CurrentMagic.SPRITE_ICONC;
        }
        else
        {
            this._imageMagicIcon_C.SetActive(false);
        }


        // The frame is re-enabled first and hidden again only if the list for the rarity is empty;
        // rarities not listed keep whatever frame sprite was there before.
        this._imageFrame.GetComponent<Image>().enabled = true;
        // Index 0 is the normal frame and index 1 the instant frame; for example, an instant RARE
        // spell gets SpriteFramesGold[1].
        int Framearrynum = 0;
        if (CurrentMagic.INSTANT)
        {
            Framearrynum++;
        }
        switch (CurrentMagic.RARITY)
        {
            case ERARITY.COMMON:
                if (this._magicIconData.SpriteFramesSilver.Count > 0)
                {
                    this._imageFrame.GetComponent<Image>().sprite = this._magicIconData.SpriteFramesSilver[Framearrynum];
                }
                else
                {
                    this._imageFrame.GetComponent<Image>().enabled = false;
                }
                break;
            case ERARITY.RARE:
                if (this._magicIconData.SpriteFramesGold.Count > 0)
                {
                    this._imageFrame.GetComponent<Image>().sprite = this._magicIconData.SpriteFramesGold[Framearrynum];
                }
                else
                {
                    this._imageFrame.GetComponent<Image>().enabled = false;
                }
                break;
            case ERARITY.SUPERRARE:
                if (this._magicIconData.SpriteFramesPlatinum.Count > 0)
                {
                    this._imageFrame.GetComponent<Image>().sprite = this._magicIconData.SpriteFramesPlatinum[Framearrynum];
                }
                else
                {
                    this._imageFrame.GetComponent<Image>().enabled = false;
                }
                break;
            case ERARITY.ULTRARARE:
                if (this._magicIconData.SpriteFramesVermillion.Count > 0)
                {
                    this._imageFrame.GetComponent<Image>().sprite = this._magicIconData.SpriteFramesVermillion[Framearrynum];
                }
                else
                {
                    this._imageFrame.GetComponent<Image>().enabled = false;
                }
                break;
            case ERARITY.LEGEND:
                if (this._magicIconData.SpriteFramesLegend.Count > 0)
                {
                    this._imageFrame.GetComponent<Image>().sprite = this._magicIconData.SpriteFramesLegend[Framearrynum];
                }
                else
                {
                    this._imageFrame.GetComponent<Image>().enabled = false;
                }
                break;
        }
    }

    /// <summary>
    /// Animates the shown number from its current text to ViewData.Value and plays a grow effect on
    /// the icon; the current text must parse as an int, so it fails while the tile shows "X" or is
    /// blank.
    /// </summary>
    public void ShowGlow()
    {
        // Counts over 0.25 s without thousands separators; for example, a displayed 3 with a
        // stored value of 7 counts 3 to 7.
        ShortcutExtensionsTMPText.DOCounter(_magicValue.GetComponent<TextMeshProUGUI>(), int.Parse(_magicValue.GetComponent<TextMeshProUGUI>().text), this.ViewData.Value, 0.25f, false);
        // The grow effect is parented to the main icon and reset to unit scale at its centre
        // before playing.
        GameObject GrowFx = Instantiate(_growFxPrefab);
        GrowFx.transform.SetParent(_imageMagicIcon.transform);
        GrowFx.transform.localScale = new Vector3(1, 1, 1);
        GrowFx.transform.localPosition = new Vector3(0, 0, 0);
        GrowFx.GetComponent<ParticleSystem>().Play();
    }

    /// <summary>
    /// Display input for a tile, built by the caller and passed to Init; Init_reload builds its own
    /// copy with only Cost set.
    /// </summary>
    public class MagicViewData
    {
        public MAGIC.Magic Magic;
        /// <summary>
        /// NONE selects the dungeon look; TOP, RIGHT, BOTTOM and LEFT select the battle look and
        /// the input action.
        /// </summary>
        public COMMANDID MagicPosition;
        public int Value;
        public int Cost;
        public int SEQ;
        public int UID;
        /// <summary>
        /// Used as the cost when the spell's power is calculated from MP.
        /// </summary>
        public int CurrentMaxMp;
        public MagicSlotData magicSlotData;
        public UnityEvent TouchEvent;
        /// <summary>
        /// When set, Init makes it the tile's only select listener and adds the column report.
        /// </summary>
        public UnityAction TouchEvent_Lib;
        public ELIBREAD eLIBREAD;
        public GameObject MaskView;
        public int Column;
        /// <summary>
        /// -1 leaves the prefab's sorting orders as they are; any other value sets icons to this
        /// value plus 1 and badges to this value plus 2.
        /// </summary>
        public int SortingOder = -1;
        /// <summary>
        /// Shows the NEW label when true.
        /// </summary>
        public bool NewFlg;
    }
}
