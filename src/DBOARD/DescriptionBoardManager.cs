/*
 * Fills a Unity description panel from a DescriptionBoardViewData and shows it. Awake caches the
 * GameManager and its SystemVariableMaster, sets the CanvasGroup alpha to 0 and hides the text and
 * image elements. Init then stores the view data and dispatches on its board type to one builder.
 * Each builder sets alpha to 1, turns on and fills the elements it needs, and moves or resizes
 * them. The magic, ability and amulet builders also instantiate magic-command prefabs under the
 * chain, enhance or holder panels. Many moves add an offset to the element's current position, so
 * each Init call on the same instance shifts those elements again.
 */
using ABILITY;
using COMDATA;
using DG.Tweening;
using MAGIC;
using SYS;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DBOARD
{
    /// <summary>
    /// A MonoBehaviour that needs a CanvasGroup and a Canvas on its own GameObject. The builders
    /// read that Canvas's sortingOrder so the magic commands they create render at the board's
    /// order.
    /// </summary>
    public class DescriptionBoardManager : MonoBehaviour
    {
        /// <summary>
        /// Public, unlike the other references, and recoloured by EnableButton using the colours
        /// cached in Awake.
        /// </summary>
        [SerializeField] public GameObject _commitButton;
        [SerializeField] private GameObject _textName;
        [SerializeField] private GameObject _textDescription;
        /// <summary>
        /// Awake hides this and _textCount_B. Only InitAbility shows them, for the magic-enhance
        /// ability types, and only when LibraryFLG is false.
        /// </summary>
        [SerializeField] private GameObject _textCount_A;
        [SerializeField] private GameObject _textCount_B;
        [SerializeField] private GameObject _imageLine;
        [SerializeField] private GameObject _imageBack;
        [SerializeField] private GameObject _imageBoard;
        [SerializeField] private GameObject _imageBoardShadow;
        [SerializeField] private GameObject _textEffect;
        [SerializeField] private GameObject _textEpisode;
        /// <summary>
        /// Set by Init and read by every builder, so no builder may run before Init has stored it.
        /// </summary>
        [SerializeField] private DescriptionBoardViewData _viewData;
        //魔法
        [SerializeField] private GameObject _panelChainImage;//連鎖ブロック
        /// <summary>
        /// Parent for the first chained magic command in the ability combo and amulet change
        /// layouts. The holder layout does not use it.
        /// </summary>
        [SerializeField] private GameObject _panelChainA;//連鎖ブロックセル１
        /// <summary>
        /// Parent for the second chained command. The holder layout also uses it as the first,
        /// temporary parent for each of its commands.
        /// </summary>
        [SerializeField] private GameObject _panelChainB;//連鎖ブロックセル２
        /// <summary>
        /// Shows the ability VALUE with a leading plus sign when two combo magics are built.
        /// </summary>
        [SerializeField] private GameObject _panelChainValue;//威力化倍率の表示
        [SerializeField] private GameObject _magicCommandPrefab;
        /// <summary>
        /// Parent for the single magic command built for the MAGIC_ENHANCE ability type.
        /// </summary>
        [SerializeField] private GameObject _panelEnhance;
        //クエスト
        [SerializeField] private Sprite _imageBoard_Quest;
        [SerializeField] private Sprite _imageLine_Quest;
        //護符
        [SerializeField] private GameObject _imageAllow;//矢印
        /// <summary>
        /// Awake hides it. InitAmulet shows it for the MAGIC_HOLDER amulet type, and the holder's
        /// magic commands end up as its children.
        /// </summary>
        [SerializeField] private GameObject _panelHolder;
        [SerializeField] private GameObject _panelDifficulty;
        //難易度用の星データ
        private List<GameObject> _starObjDifficultys = new List<GameObject>();

        private GameManager _gameManager;
        private SystemVariableMaster _systemVariable;

        /// <summary>
        /// Runs before Init. It caches the manager references and hides everything, so the board
        /// stays invisible until a builder raises the alpha. _textDescription and _textEpisode stay
        /// hidden on any path whose builder does not activate them.
        /// </summary>
        void Awake()
        {
            // Finds the scene object by name. If no object is named "GameManager", or it has no
            // GameManager component, this throws and no cached references are set.
            _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
            _systemVariable = _gameManager.systemVariableMaster;
            // Setting alpha to 0 hides the board while keeping its GameObject active, so Init can
            // still be called on it.
            gameObject.GetComponent<CanvasGroup>().alpha = 0;
            _textName.SetActive(false);
            _textDescription.SetActive(false);
            _textEffect.SetActive(false);
            _textEpisode.SetActive(false);
            _imageLine.SetActive(false);
            _imageBack.SetActive(false);
            _panelHolder.SetActive(false);
            _textCount_A.SetActive(false);
            _textCount_B.SetActive(false);

        }

        /// <summary>
        /// Entry point after instantiation. It stores the view data, applies language font
        /// settings, builds the layout for the board type and finally handles the modal backdrop.
        /// </summary>
        public void Init(DescriptionBoardViewData viewData)
        {
            _viewData = viewData;
            // These Thai font settings come before the dispatch, so they hold whatever the board
            // type is and any builder can still override them.
            if(SingletonMonoBehaviour<GameManager>.Ins.LANG == ELANG.THAI)
            {
                _textEffect.GetComponent<TextMeshProUGUI>().fontSizeMin = 9.0f;
                _textEffect.GetComponent<TextMeshProUGUI>().lineSpacing = 40.0f;
            }

            // Each EBOARD value picks one builder. For example, AMULET_MULTI runs the amulet
            // builder with multi set to true.
            switch (_viewData.Type)
            {
                case EBOARD.MAGIC:
                    InitMagic();
                    break;
                case EBOARD.ABILITY:
                    InitAbility();
                    break;
                case EBOARD.AMULET:
                    InitAmulet();
                    break;
                case EBOARD.AMULET_MULTI:
                    InitAmulet(true);
                    break;
                case EBOARD.QUEST:
                    InitQuest();
                    break;
                case EBOARD.DETAIL:
                    InitDetail();
                    break;
                // Any board type without its own case gets the plain name-and-effect layout.
                default:
                    Initdefault();
                    break;
            }

            // This only turns the backdrop on. Awake already hid it, and nothing here turns it off
            // again.
            if(this._viewData.Modal)
            {
                _imageBack.SetActive(true);
            }
        }

        /// <summary>
        /// Shows the name, effect, description and separator line with the view-data text. The
        /// episode is cleared, but its element stays hidden from Awake.
        /// </summary>
        private void InitMagic()
        {
            gameObject.GetComponent<CanvasGroup>().alpha = 1;
            _textName.SetActive(true);
            _textEffect.SetActive(true);
            _imageLine.SetActive(true);
            _textDescription.SetActive(true);
            _textEffect.GetComponent<TextMeshProUGUI>().color = _viewData.EffectColor;
            _textName.GetComponent<TextMeshProUGUI>().text = _viewData.Name;
            _textDescription.GetComponent<TextMeshProUGUI>().text = _viewData.Desc;
            // The name moves down 5 and the description up 21 from wherever they are now. The
            // two-argument Vector3 sets z to 0.
            _textName.transform.localPosition = new Vector3(_textName.transform.localPosition.x, _textName.transform.localPosition.y - 5);
            _textDescription.transform.localPosition = new Vector3(_textDescription.transform.localPosition.x, _textDescription.transform.localPosition.y + 21);
            _textEffect.GetComponent<TextMeshProUGUI>().text = _viewData.Effect;
            _textEpisode.GetComponent<TextMeshProUGUI>().text = "";

        }

        /// <summary>
        /// Makes the board and its shadow 195 high and lowers both by 5, then fills all four texts.
        /// The magic panels are added only for the two enhance ability types when the entry is not
        /// closed.
        /// </summary>
        private void InitAbility()
        {
            gameObject.GetComponent<CanvasGroup>().alpha = 1;
            _imageBoard.GetComponent<RectTransform>().sizeDelta = new Vector2(_imageBoard.GetComponent<RectTransform>().sizeDelta.x, 195);
            // The shadow takes the board's width, not its own, so the two stay the same size.
            _imageBoardShadow.GetComponent<RectTransform>().sizeDelta = new Vector2(_imageBoard.GetComponent<RectTransform>().sizeDelta.x, 195);
            _imageBoard.GetComponent<RectTransform>().localPosition = new Vector3(_imageBoard.GetComponent<RectTransform>().localPosition.x, _imageBoard.GetComponent<RectTransform>().localPosition.y - 5);
            _imageBoardShadow.GetComponent<RectTransform>().localPosition = new Vector3(_imageBoardShadow.GetComponent<RectTransform>().localPosition.x, _imageBoardShadow.GetComponent<RectTransform>().localPosition.y - 5);
            _textName.SetActive(true);
            _textDescription.SetActive(true);
            _textEffect.SetActive(true);
            _textEpisode.SetActive(true);
            _imageLine.SetActive(true);
            _textCount_A.SetActive(false);
            _textCount_B.SetActive(false);
            _textName.GetComponent<TextMeshProUGUI>().text = _viewData.Name;
            _textDescription.GetComponent<TextMeshProUGUI>().text = _viewData.Desc;
            _textEffect.GetComponent<TextMeshProUGUI>().text = _viewData.Effect;
            _textEpisode.GetComponent<TextMeshProUGUI>().text = _viewData.Episode;
            // A closed entry keeps the text filled above but gets no magic cells or hold counts.
            if (_viewData.Closed)
                return;

            // One StringConv variable is reused. Each count gets a fresh instance, so the values
            // do not leak between counts.
            StringConv format;
            switch (_viewData.Ability.eVALUTYPE)
            {
                // A single enhanced magic: one command under _panelEnhance plus the hold count A.
                case EABILITYTYPE.MAGIC_ENHANCE:
                    _imageAllow.SetActive(false);
                    if(_viewData.LibraryFLG == false)
                    {
                        _textCount_A.SetActive(true);
                    }
                    format = new StringConv();
                    // The hold-count template comes from the localized INPUT table.
                    // StringFormattingConv puts VALUE into it, so CountA 3 becomes VALUE "3" in
                    // the output.
                    format.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_HOLD_COUNT);
                    format.VALUE = _viewData.CountA.ToString();
                    _textCount_A.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(format);
                    // Setting x to 0 centres the count horizontally and keeps its y.
                    _textCount_A.transform.localPosition = new Vector3(0, _textCount_A.transform.localPosition.y);
                    // A DOTween move to local y 5 over 0.001 seconds. The tween sets the position
                    // over the next frames, not during this call.
                    _textEffect.transform.DOLocalMoveY(5, 0.001f);
                    // The chain block becomes visible through its CanvasGroup alpha, not by
                    // activation.
                    _panelChainImage.GetComponent<CanvasGroup>().alpha = 1;
                    GameObject magic = Instantiate(this._magicCommandPrefab);
                    magic.transform.SetParent(this._panelEnhance.transform);
                    magic.transform.localPosition = Vector3.zero;
                    MagicCommandManager.MagicViewData magicData = new MagicCommandManager.MagicViewData();
                    magicData.MagicPosition = COMMANDID.NONE;
                    // List Find returns null when no magic has ENHANCE_MAGICID, and that null is
                    // passed on to the command's Init.
                    magicData.Magic = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find((m) => { return m.ID == this._viewData.Ability.ENHANCE_MAGICID; });
                    // Value and cost stay 0 in this description view. The amulet layouts compute
                    // both from the magic definition instead.
                    magicData.Value = 0;
                    magicData.Cost = 0;
                    magicData.SEQ = 0;
                    // Copies the board canvas's sortingOrder so the new command draws at the same
                    // order.
                    magicData.SortingOder = this.gameObject.GetComponent<Canvas>().sortingOrder;
                    magic.GetComponent<MagicCommandManager>().Init(magicData);
                    magic.GetComponent<MagicCommandManager>().SetDescriptionView();
                    break;

                // Both combo ability types share one layout, with two chained magics and both hold
                // counts.
                case EABILITYTYPE.MAGIC_ENHANCE_A:
                case EABILITYTYPE.MAGIC_ENHANCE_B:

                    if (_viewData.LibraryFLG == false)
                    {
                        _textCount_A.SetActive(true);
                        _textCount_B.SetActive(true);
                    }

                    // Only an ability with exactly two combo IDs gets the chain cells, the chain
                    // value and the count texts. The counts may already have been turned on above.
                    if (_viewData.Ability.CONBOs.Count != 2)
                        return;
                    // Makes the effect text 162x52 at (0, 15) to leave room for the chain block.
                    _textEffect.GetComponent<RectTransform>().sizeDelta = new Vector2(162, 52);
                    _textEffect.transform.localPosition = new Vector3(0, 15);
                    _panelChainImage.GetComponent<CanvasGroup>().alpha = 1;
                    GameObject magicA = Instantiate(this._magicCommandPrefab);
                    magicA.transform.SetParent(this._panelChainA.transform);
                    magicA.transform.localPosition = Vector3.zero;
                    MagicCommandManager.MagicViewData magicDataA = new MagicCommandManager.MagicViewData();
                    magicDataA.MagicPosition = COMMANDID.NONE;
                    // The first combo ID goes into cell A.
                    magicDataA.Magic = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find((m) => { return m.ID == this._viewData.Ability.CONBOs[0]; });
                    magicDataA.Value = 0;
                    magicDataA.Cost = 0;
                    magicDataA.SEQ = 0;
                    magicDataA.SortingOder = this.gameObject.GetComponent<Canvas>().sortingOrder;
                    magicA.GetComponent<MagicCommandManager>().Init(magicDataA);
                    magicA.GetComponent<MagicCommandManager>().SetDescriptionView();

                    GameObject magicB = Instantiate(this._magicCommandPrefab);
                    magicB.transform.SetParent(this._panelChainB.transform);
                    magicB.transform.localPosition = Vector3.zero;
                    MagicCommandManager.MagicViewData magicDataB = new MagicCommandManager.MagicViewData();
                    magicDataB.MagicPosition = COMMANDID.NONE;
                    // The second combo ID goes into cell B.
                    magicDataB.Magic = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find((m) => { return m.ID == this._viewData.Ability.CONBOs[1]; });
                    magicDataB.Value = 0;
                    magicDataB.Cost = 0;
                    magicDataB.SEQ = 0;
                    magicDataB.SortingOder = this.gameObject.GetComponent<Canvas>().sortingOrder;
                    magicB.GetComponent<MagicCommandManager>().Init(magicDataB);
                    magicB.GetComponent<MagicCommandManager>().SetDescriptionView();
                    // For example, an ability VALUE of 2 shows as "+2".
                    _panelChainValue.GetComponent<TextMeshProUGUI>().text = "+" + _viewData.Ability.VALUE.ToString();

                    // Count A uses CountA and count B uses CountB, both with the same localized
                    // hold-count template.
                    format = new StringConv();
                    format.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_HOLD_COUNT);
                    format.VALUE = _viewData.CountA.ToString();
                    _textCount_A.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(format);
                    format = new StringConv();
                    format.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_HOLD_COUNT);
                    format.VALUE = _viewData.CountB.ToString();
                    _textCount_B.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(format);
                    break;
            }



        }

        /// <summary>
        /// Fills the shared amulet text, then lays out the first amulet value by its type. When
        /// multi is true, it also nudges the name and description as InitMagic does.
        /// </summary>
        private void InitAmulet(bool multi = false)
        {
            gameObject.GetComponent<CanvasGroup>().alpha = 1;
            _textDescription.SetActive(true);
            _textName.SetActive(true);
            _textEffect.SetActive(true);
            _imageLine.SetActive(true);
            _textEpisode.SetActive(true);
            _textEffect.GetComponent<TextMeshProUGUI>().color = _viewData.EffectColor;
            _textName.GetComponent<TextMeshProUGUI>().text = _viewData.Name;
            _textDescription.GetComponent<TextMeshProUGUI>().text = _viewData.Desc;
            _textEffect.GetComponent<TextMeshProUGUI>().text = _viewData.Effect;
            _textEpisode.GetComponent<TextMeshProUGUI>().text = _viewData.Episode;
            // A missing amulet, or an empty or null value list, leaves only the text layout. The
            // multi nudge at the end is skipped as well.
            if (_viewData.Amulet == null)
                return;

            if (_viewData.Amulet.AMULETVALUES == null || _viewData.Amulet.AMULETVALUES.Count == 0)
                return;

            // Only the first AMULETVALUES entry decides the layout. Any later entries are ignored
            // here.
            switch (_viewData.Amulet.AMULETVALUES[0].eAMULETYTYPE)
            {
                // Holder type: one magic command in _panelHolder for each entry in eX_MAGIC_LIST.
                case AMULET.EAMULETYTYPE.MAGIC_HOLDER: //護符タイプ 手札（所持魔法数が増加）
                    _panelHolder.SetActive(true);
                    // Logs the effect's local y before and after the layout changes below.
                    Debug.Log("before:" + _textEffect.transform.localPosition.y.ToString());
                    _textEffect.GetComponent<RectTransform>().sizeDelta = new Vector2(162, 52);
                    _textEffect.transform.localPosition = new Vector3(0, 15);
                    // For Thai, the board and shadow grow to 187x220 and move down, and the effect
                    // and holder panel are moved. These values replace the non-Thai ones just set.
                    if (SingletonMonoBehaviour<GameManager>.Ins.LANG == ELANG.THAI)
                    {
                        _textEffect.transform.localPosition = new Vector3(0, 5);
                        _panelHolder.transform.localPosition = new Vector3(0, -75);
                        _imageBoard.GetComponent<RectTransform>().sizeDelta = new Vector3(187, 220);
                        this._imageBoard.GetComponent<RectTransform>().localPosition = new Vector3(0, -20);
                        this._imageBoardShadow.GetComponent<RectTransform>().sizeDelta = new Vector3(187, 220);
                        this._imageBoardShadow.GetComponent<RectTransform>().localPosition = new Vector3(this._imageBoardShadow.GetComponent<RectTransform>().localPosition.x, -25);
                    }
                    Debug.Log("after:" + _textEffect.transform.localPosition.y.ToString());
                    
                    // Each magic ID adds one command. An empty list leaves the holder panel
                    // visible but empty.
                    foreach (var magicID in _viewData.Amulet.AMULETVALUES[0].eX_MAGIC_LIST)
                    {
                        GameObject magic = Instantiate(this._magicCommandPrefab);
                        magic.transform.SetParent(this._panelChainB.transform);
                        magic.transform.localPosition = Vector3.zero;
                        MagicCommandManager.MagicViewData magicData = new MagicCommandManager.MagicViewData();
                        magicData.MagicPosition = COMMANDID.NONE;
                        // Magic is looked up twice with the same ID. The second result replaces
                        // the first and also supplies power and cost.
                        magicData.Magic = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find((m) => { return m.ID == magicID; });
                        var magicUseDef = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find((m) => { return m.ID == magicID; });
                        magicData.Magic = magicUseDef;
                        magicData.Value = SingletonMonoBehaviour<UtilityManager>.Ins.CalcBasePower(magicUseDef);
                        // If the ID is not in MAGICs, Find returns null and reading MPCOST on it
                        // throws.
                        magicData.Cost = magicUseDef.MPCOST;
                        magicData.SEQ = 0;
                        magicData.SortingOder = this.gameObject.GetComponent<Canvas>().sortingOrder;
                        magic.GetComponent<MagicCommandManager>().Init(magicData);
                        // Uses the library view, unlike the description view in the ability
                        // layouts.
                        magic.GetComponent<MagicCommandManager>().SetLibraryView(true);
                        // The command moves from _panelChainB to the holder. SetParent keeps its
                        // world position, so its local position becomes relative to _panelHolder.
                        magic.transform.SetParent(this._panelHolder.transform);
                    }
                    break;
                // Change type: the base magic goes in cell A and the magic it changes into goes in
                // cell B. Both show base power and MP cost.
                case AMULET.EAMULETYTYPE.MAGIC_CHANGE:
                    // The effect text moves up 35 from where it is now, to make room for the chain
                    // block.
                    _textEffect.transform.localPosition = new Vector3(_textEffect.transform.localPosition.x, _textEffect.transform.localPosition.y + 35);
                    _panelChainImage.GetComponent<CanvasGroup>().alpha = 1;
                    GameObject commandA = Instantiate(this._magicCommandPrefab);
                    commandA.transform.SetParent(this._panelChainA.transform);
                    commandA.transform.localPosition = Vector3.zero;
                    MagicCommandManager.MagicViewData magicData1 = new MagicCommandManager.MagicViewData();
                    magicData1.MagicPosition = COMMANDID.NONE;
                    // BaseMagic and ChangeMagic come from the first amulet value's MagicChange. A
                    // missing ID leaves the magic null, and reading MPCOST then throws.
                    MAGIC.Magic magicA = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find((m) => { return m.ID == _viewData.Amulet.AMULETVALUES[0].MagicChange.BaseMagic; });
                    magicData1.Magic = magicA;
                    magicData1.Value = SingletonMonoBehaviour<UtilityManager>.Ins.CalcBasePower(magicA);
                    magicData1.Cost = magicA.MPCOST;
                    magicData1.SEQ = 0;
                    magicData1.SortingOder = this.gameObject.GetComponent<Canvas>().sortingOrder;
                    commandA.GetComponent<MagicCommandManager>().Init(magicData1);
                    commandA.GetComponent<MagicCommandManager>().SetLibraryView(true);

                    GameObject commandB = Instantiate(this._magicCommandPrefab);
                    commandB.transform.SetParent(this._panelChainB.transform);
                    commandB.transform.localPosition = Vector3.zero;
                    MagicCommandManager.MagicViewData magicData2 = new MagicCommandManager.MagicViewData();
                    magicData2.MagicPosition = COMMANDID.NONE;
                    MAGIC.Magic magicB = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find((m) => { return m.ID == _viewData.Amulet.AMULETVALUES[0].MagicChange.ChangeMagic; });
                    magicData2.Magic = magicB;
                    magicData2.Value = SingletonMonoBehaviour<UtilityManager>.Ins.CalcBasePower(magicB);
                    magicData2.Cost = magicB.MPCOST;
                    magicData2.SEQ = 0;
                    magicData2.SortingOder = this.gameObject.GetComponent<Canvas>().sortingOrder;
                    commandB.GetComponent<MagicCommandManager>().Init(magicData2);
                    commandB.GetComponent<MagicCommandManager>().SetLibraryView(true);
                    // Japanese, both Chinese and Korean keep the layout above. Thai enlarges the
                    // board and moves the chain block to y -80. Every other language tightens the
                    // name and effect and moves the chain block to y -50.
                    switch (SingletonMonoBehaviour<GameManager>.Ins.LANG)
                    {
                        case ELANG.JAPANESE:
                        case ELANG.CHINESE_SIMPLIFIED:
                        case ELANG.CHINESE_TRADITIONAL:
                        case ELANG.KOREAN:
                            break;
                        case ELANG.THAI:
                            _textName.transform.localPosition = new Vector3(_textName.transform.localPosition.x, 3);
                            _textEffect.transform.localPosition = new Vector3(0, 5);
                            _imageBoard.GetComponent<RectTransform>().sizeDelta = new Vector3(187, 220);
                            this._imageBoard.GetComponent<RectTransform>().localPosition = new Vector3(0, -20);
                            this._imageBoardShadow.GetComponent<RectTransform>().sizeDelta = new Vector3(187, 220);
                            this._imageBoardShadow.GetComponent<RectTransform>().localPosition = new Vector3(this._imageBoardShadow.GetComponent<RectTransform>().localPosition.x, -25);
                            _panelChainImage.transform.localPosition = new Vector3(_textName.transform.localPosition.x, -80);
                            break;
                        default:
                            _textName.transform.localPosition = new Vector3(_textName.transform.localPosition.x, 3);
                            _textName.GetComponent<RectTransform>().SetHeight(18.0f);
                            // The effect takes the name's x and sits at y 12. Its height becomes
                            // 61 with top alignment, so wrapped lines grow downward.
                            _textEffect.transform.localPosition = new Vector3(_textName.transform.localPosition.x, 12);
                            _textEffect.GetComponent<RectTransform>().SetHeight(61.0f);
                            _textEffect.GetComponent<TextMeshProUGUI>().alignment = TextAlignmentOptions.Top;
                            _panelChainImage.transform.localPosition = new Vector3(_textName.transform.localPosition.x, -50);
                            break;
                    }
                    break;
                default:
                    break;
            }

            // Moves the name down 5 and the description up 21 from their current positions, the
            // same offsets InitMagic uses.
            if (multi)
            {
                _textName.transform.localPosition = new Vector3(_textName.transform.localPosition.x, _textName.transform.localPosition.y - 5);
                _textDescription.transform.localPosition = new Vector3(_textDescription.transform.localPosition.x, _textDescription.transform.localPosition.y + 21);
            }
        }

        /// <summary>
        /// A wider quest board: 300 wide with its height kept, quest sprites, a 250-wide line, name
        /// and effect, and name font size 16. Description and episode are cleared, and the effect
        /// shows either difficulty stars with the message or the message alone.
        /// </summary>
        private void InitQuest()
        {
            gameObject.GetComponent<CanvasGroup>().alpha = 1;
            _textName.SetActive(true);
            _textEffect.SetActive(true);
            _imageLine.SetActive(true);
            _imageLine.SetActive(true);
            // The shadow width is set next from the board's height, so both keep the same height.
            _imageBoard.GetComponent<RectTransform>().sizeDelta = new Vector2(300, _imageBoard.GetComponent<RectTransform>().sizeDelta.y);
            _imageBoard.GetComponent<Image>().sprite = _imageBoard_Quest;
            _imageBoardShadow.GetComponent<RectTransform>().sizeDelta = new Vector2(300, _imageBoard.GetComponent<RectTransform>().sizeDelta.y);
            _imageBoardShadow.GetComponent<Image>().sprite = _imageBoard_Quest;
            _imageLine.GetComponent<RectTransform>().sizeDelta = new Vector2(250, _imageLine.GetComponent<RectTransform>().sizeDelta.y);
            _imageLine.GetComponent<Image>().sprite = _imageLine_Quest;
            _textEpisode.SetActive(false);
            _textEffect.GetComponent<TextMeshProUGUI>().color = _viewData.EffectColor;
            _textName.GetComponent<TextMeshProUGUI>().text = _viewData.Name;
            _textName.GetComponent<TextMeshProUGUI>().fontSize = 16;
            _textName.GetComponent<RectTransform>().sizeDelta = new Vector2(250, _textName.GetComponent<RectTransform>().sizeDelta.y);
            _textDescription.GetComponent<TextMeshProUGUI>().text = "";
            _textEffect.GetComponent<RectTransform>().sizeDelta = new Vector2(250, _textEffect.GetComponent<RectTransform>().sizeDelta.y);
            _textEffect.transform.localPosition = new Vector3(0, -20);
            _textEpisode.GetComponent<TextMeshProUGUI>().text = "";

            // A total of 0 means no difficulty display. For example, total 3 and current 1 gives
            // one filled star and two in the other colour.
            if(_viewData.DifficultyTotal != 0)
            {
                ShowDifficulty(_viewData.DifficultyTotal, _viewData.DifficultyCurrent, _viewData.Effect);
            }
            else
            {
                _textEffect.GetComponent<TextMeshProUGUI>().text = _viewData.Effect;
            }
            // Thai moves the effect from y -20, set above, to y -25.
            if (SingletonMonoBehaviour<GameManager>.Ins.LANG == ELANG.THAI)
            {
                _textEffect.transform.localPosition = new Vector3(0, -25);
            }
        }

        /// <summary>
        /// The plain layout: name, effect and line with the view-data text. Description and episode
        /// are cleared, and no size or position changes.
        /// </summary>
        private void Initdefault()
        {
            gameObject.GetComponent<CanvasGroup>().alpha = 1;
            _textName.SetActive(true);
            _textEffect.SetActive(true);
            _imageLine.SetActive(true);
            _textEpisode.SetActive(false);
            _textEffect.GetComponent<TextMeshProUGUI>().color = _viewData.EffectColor;
            _textName.GetComponent<TextMeshProUGUI>().text = _viewData.Name;
            _textDescription.GetComponent<TextMeshProUGUI>().text = "";
            _textEffect.GetComponent<TextMeshProUGUI>().text = _viewData.Effect;
            _textEpisode.GetComponent<TextMeshProUGUI>().text = "";
        }

        /// <summary>
        /// A wide, short detail board: 400x100 board and shadow, a 200x16 line and a 360x43 effect.
        /// Only the shadow gets the quest sprite. The board keeps the sprite it has.
        /// </summary>
        private void InitDetail()
        {
            gameObject.GetComponent<CanvasGroup>().alpha = 1;
            _textName.SetActive(true);
            _textEffect.SetActive(true);
            _imageLine.SetActive(true);
            _textEpisode.SetActive(false);
            _textEffect.GetComponent<TextMeshProUGUI>().color = _viewData.EffectColor;
            _textName.GetComponent<TextMeshProUGUI>().text = _viewData.Name;
            _textDescription.GetComponent<TextMeshProUGUI>().text = "";
            _textEffect.GetComponent<TextMeshProUGUI>().text = _viewData.Effect;
            _textEpisode.GetComponent<TextMeshProUGUI>().text = "";

            _imageBoard.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 100);
            this._imageBoard.GetComponent<RectTransform>().localPosition = new Vector3(0, 32.0f);
            _imageBoardShadow.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 100);
            _imageBoardShadow.GetComponent<Image>().sprite = _imageBoard_Quest;
            this._imageBoardShadow.GetComponent<RectTransform>().localPosition = new Vector3(2.6f, 28);

            _imageLine.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 16);

            _textEffect.GetComponent<RectTransform>().sizeDelta = new Vector2(360, 43);
            this._textEffect.GetComponent<RectTransform>().localPosition = new Vector3(0, 19.5f);

        }


        /// <summary>
        /// Colours the commit button's Image with the enable or disable colour from the
        /// SystemVariableMaster cached in Awake. It does not change the button's interactable
        /// state.
        /// </summary>
        public void EnableButton(bool flg)
        {
            if(flg)
            {
                _commitButton.GetComponent<Image>().color = _systemVariable.SystemColor.SystemColorEnable;        
            }
            else
            {
                _commitButton.GetComponent<Image>().color = _systemVariable.SystemColor.SystemColorDisable;
            }
        }

        /// <summary>
        /// Rebuilds the star row and then sets the effect text to msg. A total of 0 or less creates
        /// no stars, and any earlier stars are removed either way.
        /// </summary>
        public void ShowDifficulty(int total, int current, string msg)
        {

            foreach (var star in _starObjDifficultys)
            {
                // Unity's null check also treats stars that have already been destroyed as null,
                // so this skips them.
                if (star != null) Destroy(star);
            }
            _starObjDifficultys.Clear();

            // Each star is a new Star prefab at the panel's local origin. How the stars are spread
            // out depends on the _panelDifficulty object they are parented to.
            for (int i = 0; i < total; i++)
            {
                GameObject star = Instantiate(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.generalPrefab.Star);
                star.transform.SetParent(this._panelDifficulty.transform);
                star.transform.localPosition = Vector3.zero;
                // The first `current` stars get SystemAlphaDefult and the rest SystemAbilityOpend.
                // A current of total or more gives every star the first colour.
                if (i < current)
                {
                    star.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemAlphaDefult;
                }
                else
                {
                    star.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemAbilityOpend;
                }
                _starObjDifficultys.Add(star);

            }
            _textEffect.GetComponent<TextMeshProUGUI>().text = msg;
            

        }
    }
}
