/*
 * Drives one ability icon in the UI. Init takes an AbilityIconViewData and sets visibility,
 * sprites, the cost text and its colour, listeners and the library read state. After that, callers
 * move the icon between looks with LockedView, OpendView, EarnedView, LibLockedView, LibEarnedView
 * and SetCoverView. Each of these recolours the same image layers, and all except SetCoverView
 * write AbiViewData.Status. Particle effects are created from prefabs and parented under the
 * icon's images; _preActiveFx and _activeFx are kept in fields so the earned views can destroy
 * them. Destroying the icon, for example at the end of FadeAndDestoroy, runs the callbacks Init
 * registered from the view data's UA once.
 */
using Coffee.UIExtensions;
using DG.Tweening;
using CALBETEC.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ABILITYICON
{
    //能力覚醒表示情報
    //init時にenumでデフォルト引数を設定し表示を振り分ける
    //rest,skillshopで利用
    public class AbilityIconManager : MonoBehaviour
    {
        /// <summary>
        /// Cached in Awake. The state methods read their colours through this reference, while Init
        /// and SetShortage read them through _systemMaster, which Awake takes from the same object.
        /// </summary>
        GameManager _gameManager;
        SYS.SystemVariableMaster _systemMaster;
        /// <summary>
        /// Init's cost check reads the LIFE entry of this save data's lacrimaDatas, so Awake has to
        /// run before Init.
        /// </summary>
        SaveData _saveData;
        
        /// <summary>
        /// The shadow layer is hidden only by SetCoverView, and nothing in this class turns it back
        /// on.
        /// </summary>
        [SerializeField] private GameObject _imageShadow;
        [SerializeField] private GameObject _imageAbilityIcon;
        [SerializeField] private GameObject _imageAbilityIcon_Main;
        /// <summary>
        /// Each of the Main, A and B layers has a _SUB overlay that shows a magic's second sprite
        /// (SPRITE_ICONB). Init hides all three overlays before its type switch, and only the
        /// connected and enhance cases turn them back on.
        /// </summary>
        [SerializeField] private GameObject _imageAbilityIcon_Main_SUB;
        [SerializeField] private GameObject _imageAbilityIcon_A;
        [SerializeField] private GameObject _imageAbilityIcon_A_SUB;
        [SerializeField] private GameObject _imageAbilityIcon_B;
        [SerializeField] private GameObject _imageAbilityIcon_B_SUB;
        [SerializeField] private GameObject _imageAbilityIconBase;
        [SerializeField] private GameObject _imageAbilityClosed;
        [SerializeField] private GameObject _imageLock;
        [SerializeField] private GameObject _imageLacrima;
        [SerializeField] private GameObject _textCost;
        [SerializeField] private GameObject _imageBase;
        [SerializeField] private GameObject _imageStar;
        /// <summary>
        /// Each of these particle prefabs is instantiated fresh on every call that uses it. Only
        /// the pre-active and active instances are kept in fields; the others are created and
        /// played, and their references are dropped.
        /// </summary>
        [SerializeField] private GameObject _openFxPrefab;
        [SerializeField] private GameObject _earndFxPrefab;
        [SerializeField] private GameObject _activeFxPrefab;
        [SerializeField] private GameObject _preActiveFxPrefab;
        [SerializeField] private GameObject _circleProgress;
        [SerializeField] private GameObject _starFxPrefab;
        [SerializeField] private GameObject _activateFxPrefab;
        [SerializeField] private GameObject _plusIcon;
        /// <summary>
        /// The get button's Button and its ButtonIndicatorHoldController are handed out through the
        /// getters below, so the owning screen can wire input without reaching into serialized
        /// fields.
        /// </summary>
        [SerializeField] private GameObject _buttonGet;
        [SerializeField] private GameObject _buttonSetStar;
        [SerializeField] private GameObject _imageHold;
        [SerializeField] private GameObject _imageNew;
        [SerializeField] private GameObject _textNew;

        /// <summary>
        /// Awake looks up GameManager by its scene object name, so a scene without an object called
        /// "GameManager" fails here with a null reference. It also hides the plus icon, the closed
        /// overlay and the NEW badge, so they appear only when a state method or NewFlg shows them.
        /// </summary>
        private void Awake()
        {
            // GameObject.Find runs once per icon instance, in Awake, rather than on every state
            // change.
            _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
            _systemMaster = _gameManager.systemVariableMaster;
            _saveData = _gameManager.GetSaveData();

            _plusIcon.SetActive(false);
            _imageAbilityClosed.SetActive(false);
            _imageNew.SetActive(false);
        }

        /// <summary>
        /// These getters call GetComponent on every call and cache nothing. Each one relies on the
        /// referenced object carrying that component.
        /// </summary>
        public Image GetProgressImage()
        {
            return _imageHold.GetComponent<Image>();
        }
        public Button GetGetButton()
        {
            return _buttonGet.GetComponent<Button>();
        }
        public ButtonIndicatorHoldController GetAbiIndicatorHold()
        {
            return _buttonGet.GetComponent<ButtonIndicatorHoldController>();
        }
        public Button GetSetStarButton()
        {
            return _buttonSetStar.GetComponent<Button>();
        }

        /// <summary>
        /// Collects the UA callbacks registered by Init and fires them in OnDestroy. Init adds to
        /// it without clearing, so an icon initialised three times with a UA callback runs that
        /// callback three times when destroyed.
        /// </summary>
        UnityEngine.Events.UnityEvent DestroyEvent = new UnityEngine.Events.UnityEvent();
        /// <summary>
        /// Public, and written by every state method except SetCoverView through its Status field.
        /// Init must have run with non-null data before any of those methods is called.
        /// </summary>
        public AbilityIconViewData AbiViewData;
        /// <summary>
        /// Held so EarnedView and LibEarnedView can destroy the effect created by
        /// EarnedView(effect: true).
        /// </summary>
        GameObject _activeFx;
        /// <summary>
        /// Held so the earned views can destroy the effect created by OpendView. Each OpendView
        /// call overwrites this reference with a new instance.
        /// </summary>
        GameObject _preActiveFx;

        /// <summary>
        /// Both helpers look the component up again on each call, so the icon's root object must
        /// carry a CanvasGroup and a CustomButton.
        /// </summary>
        private CanvasGroup GetCanvasGroup()
        {
            return GetComponent<CanvasGroup>();
        }
        private CustomButton GetCustomButton()
        {
            return GetComponent<CustomButton>();
        }
        /// <summary>
        /// MaskView is not read anywhere in Init.
        /// </summary>
        public void Init(AbilityIconViewData abiviewdata, GameObject MaskView = null)
        {
            //UIの描画を行動データに応じて変更する（DataはMAGICとABILITYがある）
            AbiViewData = abiviewdata;
            // A SortingOrder of -1 leaves the icon's Canvas order alone. Any other value puts the
            // icon one above it: SortingOrder 5 gives sortingOrder 6. This requires a Canvas on
            // the same object.
            if (abiviewdata != null && abiviewdata.SortingOrder != -1)
            {
                gameObject.GetComponent<Canvas>().sortingOrder = abiviewdata.SortingOrder + 1;
            }
            // Null data makes the icon invisible and non-interactive, then returns before sprites,
            // listeners or read state are touched. AbiViewData is then null, so calling any state
            // method afterwards would fail.
            if (abiviewdata == null)
            {
                //非表示
                GetCanvasGroup().alpha = 0.0f;
                GetCanvasGroup().blocksRaycasts = false;
                GetCanvasGroup().interactable = false;
                return;
            }
            else
            {
                GetCanvasGroup().alpha = 1.0f;
                GetCanvasGroup().blocksRaycasts = true;
                GetCanvasGroup().interactable = true;
            }

            // NewFlg only ever turns the badge on; Init never turns it off. The badge text is
            // fetched through UtilityManager's string table, so it follows the current
            // localisation.
            if (abiviewdata.NewFlg)
            {
                _imageNew.SetActive(true);
                _textNew.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_NEW);
            }

            // The library touch handler is registered first, then a second handler passes this
            // view data's Column to LibraryManager. The column is captured from abiviewdata when
            // Init runs, not when the tap happens.
            if (abiviewdata.TouchEvent_Lib != null)
            {
                GetCustomButton().RemoveAllAndAddListenerOnSelect(abiviewdata.TouchEvent_Lib);
                GetCustomButton().AddListenerOnSelect(() =>
                {
                    SingletonMonoBehaviour<LIB.LibraryManager>.Ins.SetColum(abiviewdata.Column);
                });
            }

            //アイコン表示設定処理
            if (AbiViewData.AbilityData != null)
            {
                // When ICON is set, each of the five layers is shown only if its own sprite
                // exists. When ICON is absent, four layers are hidden, but _imageAbilityIcon_Main
                // keeps whatever state it had before.
                if (AbiViewData.AbilityData.ICON != null)
                {
                    //能力アイコン描画にしないとエラー出る
                    if (AbiViewData.AbilityData.ICON == null)
                    {
                        _imageAbilityIcon.SetActive(false);
                    }
                    else
                    {
                        _imageAbilityIcon.SetActive(true);
                        _imageAbilityIcon.GetComponent<Image>().sprite = AbiViewData.AbilityData.ICON;
                    }
                    if (AbiViewData.AbilityData.ICON_MAIN == null)
                    {
                        _imageAbilityIcon_Main.SetActive(false);
                    }
                    else
                    {
                        _imageAbilityIcon_Main.SetActive(true);
                        _imageAbilityIcon_Main.GetComponent<Image>().sprite = AbiViewData.AbilityData.ICON_MAIN;
                    }
                    if (AbiViewData.AbilityData.ICON_SUB_A == null)
                    {
                        _imageAbilityIcon_A.SetActive(false);
                    }
                    else
                    {
                        _imageAbilityIcon_A.SetActive(true);
                        _imageAbilityIcon_A.GetComponent<Image>().sprite = AbiViewData.AbilityData.ICON_SUB_A;
                    }
                    if (AbiViewData.AbilityData.ICON_SUB_B == null)
                    {
                        _imageAbilityIcon_B.SetActive(false);
                    }
                    else
                    {
                        _imageAbilityIcon_B.SetActive(true);
                        _imageAbilityIcon_B.GetComponent<Image>().sprite = AbiViewData.AbilityData.ICON_SUB_B;
                    }
                    if (AbiViewData.AbilityData.ICON_BASE == null)
                    {
                        _imageAbilityIconBase.SetActive(false);
                    }
                    else
                    {
                        _imageAbilityIconBase.SetActive(true);
                        _imageAbilityIconBase.GetComponent<Image>().sprite = AbiViewData.AbilityData.ICON_BASE;
                    }
                }
                else
                {
                    _imageAbilityIcon.SetActive(false);
                    _imageAbilityIconBase.SetActive(false);
                    _imageAbilityIcon_A.SetActive(false);
                    _imageAbilityIcon_B.SetActive(false);
                }

                // The overlays are cleared before the switch, so an icon reused for a different
                // ability does not keep stale secondary sprites.
                _imageAbilityIcon_Main_SUB.SetActive(false);
                _imageAbilityIcon_A_SUB.SetActive(false);
                _imageAbilityIcon_B_SUB.SetActive(false);
                // Only SUB_CONNETED, SUB_CONNETED2 and MAGIC_ENHANCE change the display here;
                // every other type leaves the layers as set above.
                switch (AbiViewData.AbilityData.eVALUTYPE)
                {
                    case ABILITY.EABILITYTYPE.NONE:
                        break;
                    case ABILITY.EABILITYTYPE.INDIVIDUAL_SUCCESSOR:
                        break;
                    case ABILITY.EABILITYTYPE.INDIVIDUAL_COPMATIBILITY:
                        break;
                    case ABILITY.EABILITYTYPE.INDIVIDUAL_CONTENT:
                        break;
                    case ABILITY.EABILITYTYPE.INDIVIDUAL_POTENTIAL:
                        break;
                    case ABILITY.EABILITYTYPE.INDIVIDUAL_HPHEAL:
                        break;
                    case ABILITY.EABILITYTYPE.SUB_CONNETED:
                    case ABILITY.EABILITYTYPE.SUB_CONNETED2:
                        {
                            // The first two IDs in CONBOs are looked up in magicMaster.MAGICs. The
                            // first magic's sprites go to layer A and A_SUB, and the second
                            // magic's to B and B_SUB, replacing the ICON_SUB_A and ICON_SUB_B
                            // sprites when the magic has a SPRITE_ICONA. CONBOs needs at least two
                            // entries, and both IDs must exist in MAGICs.
                            var magic = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find(m => m.ID == abiviewdata.AbilityData.CONBOs[0]);
                            // A layer is switched on only when the magic has that sprite. A
                            // missing sprite leaves the layer as the ICON_* step set it.
                            if (magic.SPRITE_ICONA != null)
                            {
                                _imageAbilityIcon_A.SetActive(true);
                                _imageAbilityIcon_A.GetComponent<Image>().sprite = magic.SPRITE_ICONA;
                            }
                            if (magic.SPRITE_ICONB != null)
                            {
                                _imageAbilityIcon_A_SUB.GetComponent<Image>().sprite = magic.SPRITE_ICONB;
                                _imageAbilityIcon_A_SUB.SetActive(true);
                            }
                            // The magic variable is reused for the second combo partner, which
                            // fills the B layers the same way the first partner filled A.
                            magic = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find(m => m.ID == abiviewdata.AbilityData.CONBOs[1]);
                            if (magic.SPRITE_ICONA != null)
                            {
                                _imageAbilityIcon_B.SetActive(true);
                                _imageAbilityIcon_B.GetComponent<Image>().sprite = magic.SPRITE_ICONA;
                            }
                            if (magic.SPRITE_ICONB != null)
                            {
                                _imageAbilityIcon_B_SUB.GetComponent<Image>().sprite = magic.SPRITE_ICONB;
                                _imageAbilityIcon_B_SUB.SetActive(true);
                            }
                            break;
                        }
                    case ABILITY.EABILITYTYPE.MAGIC_ENHANCE:
                    {
                        // The enhanced magic's sprites go onto the Main layer and its overlay,
                        // replacing ICON_MAIN when SPRITE_ICONA exists. ENHANCE_MAGICID must match
                        // an entry in MAGICs.
                        var magic = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find(m => m.ID == abiviewdata.AbilityData.ENHANCE_MAGICID);

                        if (magic.SPRITE_ICONA != null)
                        {
                            _imageAbilityIcon_Main.SetActive(true);
                            _imageAbilityIcon_Main.GetComponent<Image>().sprite = magic.SPRITE_ICONA;
                        }
                        if (magic.SPRITE_ICONB != null)
                        {
                            _imageAbilityIcon_Main_SUB.GetComponent<Image>().sprite = magic.SPRITE_ICONB;
                            _imageAbilityIcon_Main_SUB.SetActive(true);
                        }
                    }
                    break;
                    case ABILITY.EABILITYTYPE.ADD_ITEM:
                    case ABILITY.EABILITYTYPE.ONE_MISSION:
                    case ABILITY.EABILITYTYPE.DUNGEON_HERO:
                    case ABILITY.EABILITYTYPE.DUNGEON_ARTIST:
                    case ABILITY.EABILITYTYPE.MF_POINT:
                    case ABILITY.EABILITYTYPE.CARRIED_ITEM_CAPACITY:
                    case ABILITY.EABILITYTYPE.SHOP_BALANCER:
                    case ABILITY.EABILITYTYPE.TUTORIAL_TIME_SKIP:
                    case ABILITY.EABILITYTYPE.SAVE_POINT_OPEN:
                    case ABILITY.EABILITYTYPE.ELIGIBLE_ELEMMENT_UP:
                    case ABILITY.EABILITYTYPE.ELIGIBLE_ELEMMER_UP_ATTACK:
                    default:
                        break;
                }

                //コスト表示処理
                var cost = (AbiViewData.AbilityData.COST + SingletonMonoBehaviour<UtilityManager>.Ins.GetAmuletSkill_CostDownValue()) * AbiViewData.Sale;
                // The cost is (COST + amulet cost-down value) × Sale, floored for display. For
                // example, COST 100, a cost-down value of -10 and Sale 0.75 give 67.5, which is
                // shown as 67.
                _textCost.GetComponent<TextMeshProUGUI>().text = Mathf.Floor(cost).ToString();
                // Only EDITMODE and SALEMODE colour the cost by what the player can afford; every
                // other mode uses the default text colour.
                switch (AbiViewData.eVIEW_MODE)
                {
                    case RestManager.EVIEW_MODE.EDITMODE:
                    case RestManager.EVIEW_MODE.SALEMODE:
                        {
                            //自分とアビリティマスターの差を比較してプレイヤーが不足していたら表示変更
                            var life = _saveData.lacrimaDatas.Find(lc => lc.eLACRIMAID == LA.ELACRIMAID.LIFE);
                            // The player's LIFE lacrima count is compared with the same floored
                            // cost that is shown. A count of 67 against a cost of 67.5 is enough
                            // and gets the default colour, while 66 gets the shortage colour. This
                            // requires a LIFE entry in lacrimaDatas.
                            if (life.Number < (int)Mathf.Floor(cost))
                            {
                                _textCost.GetComponent<TextMeshProUGUI>().color = _systemMaster.SystemColor.SystemColorCostShortage;
                            }
                            else
                            {
                                _textCost.GetComponent<TextMeshProUGUI>().color = _systemMaster.SystemColor.SystemColorTextDefult;
                            }
                            break;
                        }
                    default:
                        {
                            _textCost.GetComponent<TextMeshProUGUI>().color = _systemMaster.SystemColor.SystemColorTextDefult;
                            break;
                        }
                }
            }

            // This step and the read-state switch below run even when AbilityData is null, because
            // only the icon and cost block is guarded by that check.
            if (abiviewdata.UA != null)
            {
                //外部設定イベントをリスナーに登録
                DestroyEvent.AddListener(abiviewdata.UA);
            }

            // READ applies the earned look and destroys any held effects. NO_READ greys the icon
            // layers with the library-disabled colour. NONE leaves the look chosen so far.
            switch (abiviewdata.eLIBREAD)
            {
                case COMDATA.ELIBREAD.NONE:
                    //表示
                    break;
                case COMDATA.ELIBREAD.READ:
                    //既読
                    LibEarnedView(effect : true);
                    break;
                case COMDATA.ELIBREAD.NO_READ:
                    //未読
                    LibLockedView();
                    break;
                default:
                    break;
            }
        }

        //方向描画
        public void DrawLine(ABILITY.EABILITYICONWAY eABILITYICONWAY)
        {
        }



        /// <summary>
        /// Marks the icon LOCKED and tints the six icon layers and the plus icon with the locked
        /// colour. It shows the closed overlay, hides the star, cost and lacrima, and shows the
        /// base in its locked colour. It does not touch _imageLock or destroy any held effect.
        /// </summary>
        public void LockedView()
        {
            AbiViewData.Status = EABILITYICONSTATUS.LOCKED;
            _imageAbilityIcon_Main.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityLocked;
            _imageAbilityIcon_Main_SUB.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityLocked;
            _imageAbilityIcon.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityLocked;
            _imageAbilityIconBase.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityLocked;
            _imageAbilityIcon_A.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityLocked;
            _imageAbilityIcon_B.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityLocked;
            _imageAbilityClosed.SetActive(true);
            _plusIcon.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityLocked;
            _imageStar.SetActive(false);
            _textCost.SetActive(false);
            _imageLacrima.SetActive(false);
            _imageBase.SetActive(true);
            _imageBase.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityBaseLocked;
        }

        //プリアクティブ用
        public void OpendFX()
        {
            // The instance is not stored, so nothing in this class can stop or destroy it later.
            // It is parented under the icon base and placed at its local origin.
            var fx = Instantiate(_openFxPrefab);
            fx.transform.SetParent(_imageAbilityIconBase.transform);
            fx.transform.localPosition = Vector3.zero;
            fx.GetComponent<ParticleSystem>().Play();
        }
        /// <summary>
        /// Marks the icon OPEND and applies the opened colours. costflg decides whether the cost
        /// text shows, while the lacrima image always shows.
        /// </summary>
        public void OpendView(bool costflg = true)
        {
            AbiViewData.Status = EABILITYICONSTATUS.OPEND;

            _imageAbilityIcon_Main.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityOpend;
            _imageAbilityIcon_Main_SUB.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityOpend;
            _imageAbilityIcon.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityOpend;
            _imageAbilityIconBase.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityOpend;
            _imageAbilityIcon_A.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityOpend;
            _imageAbilityIcon_B.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityOpend;
            _plusIcon.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityOpend;
            _imageAbilityClosed.SetActive(false);
            _textCost.SetActive(costflg);
            _imageLacrima.SetActive(true);
            _imageBase.SetActive(true);
            _imageStar.SetActive(false);
            _imageBase.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityBaseOpend;


            // Each call creates a new pre-active effect 7 units below the icon centre and
            // overwrites _preActiveFx. The earned views can therefore only destroy the most recent
            // one.
            _preActiveFx = Instantiate(_preActiveFxPrefab);
            _preActiveFx.transform.SetParent(_imageAbilityIcon.transform);
            _preActiveFx.transform.localScale = new Vector3(1, 1, 1);
            _preActiveFx.transform.localPosition = new Vector3(0, -7, 0);
            _preActiveFx.GetComponent<ParticleSystem>().Play();
        }
        //能力取得用
        public void EarnedFX()
        {
            // Same as OpendFX, but the local scale is reset to 1 after parenting, so the effect
            // keeps its prefab size inside the icon base.
            var fx = Instantiate(_earndFxPrefab);
            fx.transform.SetParent(_imageAbilityIconBase.transform);
            fx.transform.localScale = new Vector3(1, 1, 1);
            fx.transform.localPosition = new Vector3(0, 0, 0);
            fx.GetComponent<ParticleSystem>().Play();
        }
        /// <summary>
        /// Marks the icon EARNED and applies the earned colours. It hides the lock, lacrima and
        /// cost, and shows the star only when star is true.
        /// </summary>
        public void EarnedView(bool effect = true, bool star = false)
        {
            _imageStar.SetActive(star);
            AbiViewData.Status = EABILITYICONSTATUS.EARNED;

            _imageAbilityIcon_Main.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityEarnd;
            _imageAbilityIcon_Main_SUB.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityEarnd;
            _imageAbilityIcon.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityEarnd;
            _imageAbilityIconBase.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityEarnd;
            _imageAbilityIcon_A.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityEarnd;
            _imageAbilityIcon_B.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityEarnd;
            _imageAbilityClosed.SetActive(false);
            _plusIcon.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityEarnd;
            _imageLock.SetActive(false);
            _imageLacrima.SetActive(false);
            _textCost.SetActive(false);
            _imageBase.SetActive(true);
            _imageBase.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityBaseEarnd;

            // Switches on the shine effect on the icon base. ResetShiny later restarts this same
            // component.
            _imageAbilityIconBase.GetComponent<UIShiny>().SetEnable(true);

            // Both held effects are destroyed before a new _activeFx is created. In the reverse
            // order, the fresh effect would be destroyed at once.
            Destroy(_preActiveFx);
            Destroy(_activeFx);

            if (effect)
            {
                // The active effect is parented to the icon root, not to an image, and pushed to
                // local z 60.
                _activeFx = Instantiate(_activeFxPrefab);
                _activeFx.transform.SetParent(gameObject.transform);
                _activeFx.transform.localScale = new Vector3(1, 1, 1);
                _activeFx.transform.localPosition = new Vector3(0, 0, 60);
                _activeFx.GetComponent<ParticleSystem>().Play();
            }
        }
        //アビリティライブラリ用
        public void LibLockedView()
        {
            // Like LockedView, the icon is marked LOCKED, but the icon layers use the
            // library-disabled colour while the plus icon and base keep the locked colours. This
            // view also hides _imageLock.
            AbiViewData.Status = EABILITYICONSTATUS.LOCKED;
            _imageAbilityIcon_Main.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemLantanDisable;
            _imageAbilityIcon_Main_SUB.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemLantanDisable;
            _imageAbilityIcon.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemLantanDisable;
            _imageAbilityIconBase.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemLantanDisable;
            _imageAbilityIcon_A.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemLantanDisable;
            _imageAbilityIcon_B.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemLantanDisable;
            _imageAbilityClosed.SetActive(true);
            _plusIcon.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityLocked;
            _imageStar.SetActive(false);
            _textCost.SetActive(false);
            _imageLock.SetActive(false);
            _imageLacrima.SetActive(false);
            _imageBase.SetActive(true);
            _imageBase.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityBaseLocked;
        }
        /// <summary>
        /// Uses the same colours and visibility as EarnedView but neither enables the shine nor
        /// creates _activeFx; it only destroys held effects. Init calls this for READ entries.
        /// </summary>
        public void LibEarnedView(bool effect = true, bool star = false)
        {
            _imageStar.SetActive(star);
            AbiViewData.Status = EABILITYICONSTATUS.EARNED;
            _imageAbilityIcon_Main.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityEarnd;
            _imageAbilityIcon_Main_SUB.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityEarnd;
            _imageAbilityIcon.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityEarnd;
            _imageAbilityIconBase.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityEarnd;
            _imageAbilityIcon_A.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityEarnd;
            _imageAbilityIcon_B.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityEarnd;
            _imageAbilityClosed.SetActive(false);
            _plusIcon.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityEarnd;
            _imageLock.SetActive(false);
            _imageLacrima.SetActive(false);
            _textCost.SetActive(false);
            _imageBase.SetActive(true);
            _imageBase.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityBaseEarnd;

            Destroy(_preActiveFx);
            Destroy(_activeFx);
        }
        //能力取得時用
        public void AciteveFX()
        {
            // Plays a one-off activation burst centred on the ability icon image; the instance is
            // not kept.
            var fx = Instantiate(_activateFxPrefab);
            fx.transform.SetParent(_imageAbilityIcon.transform);
            fx.transform.localScale = new Vector3(1, 1, 1);
            fx.transform.localPosition = new Vector3(0, 0, 0);
            fx.GetComponent<ParticleSystem>().Play();
        }
        //コスト不足処理用
        public void SetShortage()
        {
            // Changes only the cost text colour, without recomputing the cost. The next Init
            // resets the colour from the view mode and LIFE count.
            _textCost.GetComponent<TextMeshProUGUI>().color = _systemMaster.SystemColor.SystemColorCostShortage;
        }
        //スターセットFX用
        public void SetStar(bool effect = false)
        {
            // The star is shown whether or not effect is set; effect only adds a one-off particle
            // burst parented under the star image.
            _imageStar.SetActive(true);
            if (effect)
            {
                var fx = Instantiate(_starFxPrefab);
                fx.transform.SetParent(_imageStar.transform);
                fx.transform.localScale = new Vector3(1, 1, 1);
                fx.transform.localPosition = new Vector3(0, 0, 0);
                fx.GetComponent<ParticleSystem>().Play();
            }
        }
        //スターリセットのみ
        public void ClearStar()
        {
            // Hides the star without touching Status or any other layer.
            _imageStar.SetActive(false);
        }


        //セール用（素材使用後）
        public void SetCoverView()
        {
            // Uses the earned colours, hides every badge including the shadow, and makes the base
            // transparent with SystemAlphaZero. It changes neither Status nor CanvasGroup alpha,
            // so the icon stays visible.
            _imageAbilityIcon_Main.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityEarnd;
            _imageAbilityIcon_Main_SUB.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityEarnd;
            _imageAbilityIcon.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityEarnd;
            _imageAbilityIconBase.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityEarnd;
            _imageAbilityIcon_A.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityEarnd;
            _imageAbilityIcon_B.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityEarnd;
            _plusIcon.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityEarnd;
            _imageAbilityClosed.SetActive(false);
            _imageLock.SetActive(false);
            _imageLacrima.SetActive(false);
            _imageShadow.SetActive(false);
            _textCost.SetActive(false);
            _imageStar.SetActive(false);
            _imageBase.SetActive(true);
            _imageBase.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAlphaZero;

            // With interaction and raycast blocking off, taps pass through the covered icon to
            // whatever lies behind it.
            gameObject.GetComponent<CanvasGroup>().interactable = false;
            gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
        }
        public void FadeAndDestoroy()
        {
            // Moves the icon to local y 105 (an absolute target, not an offset) and fades it to
            // zero at the same time, because Join runs both over the same 0.7 seconds with InQuart
            // easing. SetLink pauses the tweens while the object is disabled. OnComplete belongs
            // to the whole sequence and destroys the object, which in turn runs OnDestroy.
            var Sequence = DOTween.Sequence()
                .Append(
                    gameObject.transform.DOLocalMoveY(105, 0.7f)
                      .SetEase(Ease.InQuart)
                      .SetLink(gameObject, LinkBehaviour.PauseOnDisablePlayOnEnable)
                )
                .Join(
                    gameObject.GetComponent<CanvasGroup>().DOFade(0, 0.7f)
                      .SetEase(Ease.InQuart)
                      .SetLink(gameObject, LinkBehaviour.PauseOnDisablePlayOnEnable))
                      .OnComplete(() => { Destroy(gameObject); });
            ;
        }

        /// <summary>
        /// Invokes every registered UA callback, then clears them, so each registration fires once
        /// when the icon is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            DestroyEvent.Invoke();
            DestroyEvent.RemoveAllListeners();
        }
        private RectTransform GetRectTransform(GameObject obj)
        {
            // Returns null when obj is null; otherwise it returns obj's RectTransform.
            return obj?.GetComponent<RectTransform>();
        }

        public void ResetShiny()
        {
            // Stops the shine, rewinds effectFactor to 0 and plays it again, so the sweep restarts
            // from its beginning rather than continuing mid-way.
            _imageAbilityIconBase.GetComponent<UIShiny>().Stop(true);
            _imageAbilityIconBase.GetComponent<UIShiny>().effectFactor = 0f;
            _imageAbilityIconBase.GetComponent<UIShiny>().Play(true);
        }

    }
}
