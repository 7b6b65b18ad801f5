/*
 * Drives one amulet icon in a UI grid. Init shows or hides the whole icon through its CanvasGroup
 * and wires the library selection handlers. It then picks the sprite, which comes from the amulet
 * itself or, for a MAGIC_CHANGE amulet without its own icon, from the target magic's two sprites.
 * Finally it stacks the child canvases and applies the opened or locked look from the read state.
 * LockedView, OpendView, ClosedView and EarnedView recolor the child images from the system color
 * master and write the matching status into the shared AmuletIconViewData. _flgMagi, set by Init,
 * decides whether the opened and earned looks also tint the magic layers.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using MAGIC;
using AM;
using LIB;
using AMULET;
using DamageNumbersPro;
using AMURETICON;

namespace AM
{
    public class ShowAbiltyData
    {
        public ABILITY.EABILITID eABILITID;  // ID 
        public GameObject bcuistatus;        // BCUIAbilityStatusのオブジェクト
    }
}
namespace AMURETICON
{
    /// <summary>
    /// Expects CanvasGroup, CustomButton, Image and Button components on its own object, a Canvas
    /// on each child layer it sorts, and a ClipRectToTarget on each layer it clips.
    /// </summary>
    public class AmuletIconManager : MonoBehaviour
    {
        /// <summary>
        /// Filled in Awake, so every view method depends on Awake having run first.
        /// </summary>
        GameManager _gameManager = null;
        SYS.SystemVariableMaster _systemMaster;
        SaveData _saveData;
        GameObject _activeFx = null;
        GameObject _preActiveFx = null;

        [SerializeField] GameObject _imageShadow = null;
        [SerializeField] GameObject _imageAbilityIcon = null;
        [SerializeField] GameObject _imageAmuletEmptyIcon = null;
        [SerializeField] GameObject _imageLock = null;
        [SerializeField] GameObject _imageLacrima = null;
        [SerializeField] GameObject _textCost = null;
        [SerializeField] GameObject _imageBase = null;
        [SerializeField] GameObject _imageStar = null;
        [SerializeField] GameObject _openFxPrefab = null;
        [SerializeField] GameObject _earndFxPrefab = null;
        [SerializeField] GameObject _activeFxPrefab = null;
        [SerializeField] GameObject _preActiveFxPrefab = null;
        [SerializeField] GameObject _circleProgress = null;
        [SerializeField] GameObject _starFxPrefab = null;
        [SerializeField] GameObject _imageAmuletIcon_Sub = null;
        [SerializeField] GameObject _imageMagi = null;
        [SerializeField] GameObject _imageMagiBack = null;
     
        /// <summary>
        /// True only while the current data is a MAGIC_CHANGE amulet without its own icon; Init
        /// clears it each time before deciding.
        /// </summary>
        bool _flgMagi = false;
        public AmuletIconViewData AmuletIconView { get; set;}
      
        private void Awake()
        {
            // Looks the manager up by object name, so Awake throws if no object called GameManager
            // exists; the empty placeholder starts hidden and only CanselInit shows it again.
            _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
            _systemMaster = _gameManager.systemVariableMaster;
            _saveData = _gameManager.GetSaveData();
            _imageAmuletEmptyIcon.SetActive(false);
        }

        /// <summary>
        /// The view methods read AmuletIconView and need it to be non-null.
        /// </summary>
        public void Init(AmuletIconViewData amuletIcon,GameObject MaskView = null)
        {
            AmuletIconView = amuletIcon;

            // ビューがなければ終了
            if(amuletIcon==null)
            {
                // Alpha 0 with raycasts and interaction off hides the icon and makes it
                // unclickable while it keeps its layout slot.
                GetCanvasGroup().alpha = 0;
                GetCanvasGroup().blocksRaycasts = false;
                GetCanvasGroup().interactable = false;
                return;
            }
            else
            {
                GetCanvasGroup().alpha = 1;
                GetCanvasGroup().blocksRaycasts = true;
                GetCanvasGroup().interactable = true;
            }

            // MaskView is optional; when given, the icon, magic frame and magic back layers are
            // clipped to its rect.
            if(MaskView != null)
            {
                SetClipRectToTarget(MaskView);
            }


            //　ライブラリ側遷移波下記
            //books\assets\scripts\dataview\dataview.cs を参照
            //DATA_VIEW_X.DATA_LIBRARYへイベントを記載
            if (amuletIcon.TouchEvent_Lib != null)
            {
                // The added lambda reads AmuletIconView when the icon is selected, not when Init
                // runs, so a later Init changes which Column is sent to the LibraryManager.
                GetCustomButton().RemoveAllAndAddListenerOnSelect(AmuletIconView.TouchEvent_Lib);
                GetCustomButton().AddListenerOnSelect(
                    ()=> 
                    {
                        SingletonMonoBehaviour<LibraryManager>.Ins.SetColum(AmuletIconView.Column); 
                    });
            }

            Image ImageAbilityIcon= _imageAbilityIcon.GetComponent<Image>();

                
            // With no AmuletData the sprite layers keep whatever state the previous Init left them
            // in.
            if (AmuletIconView.AmuletData != null)
            {
                if (AmuletIconView.AmuletData.ICON != null)
                {
                    ImageAbilityIcon.sprite = AmuletIconView.AmuletData.ICON;
                    _imageAbilityIcon.SetActive(true);
                    _imageAmuletIcon_Sub.SetActive(false);
                }
                else
                {
                    _imageAmuletIcon_Sub.SetActive(false);
                    _imageAbilityIcon.SetActive(false);
                }
                    
            }
            
           
            //機能の多いアビリティの場合
            _flgMagi = false;
            _imageMagi.SetActive(false);
            _imageMagiBack.SetActive(false);
            // The else branch above has already hidden both sprite layers, so any type other than
            // MAGIC_CHANGE leaves the icon blank.
            if (amuletIcon.AmuletData != null && amuletIcon.AmuletData.AMULETVALUES.Count > 0  && amuletIcon.AmuletData.ICON == null)
            {

                switch (amuletIcon.AmuletData.AMULETVALUES[0].eAMULETYTYPE)
                {
                    case EAMULETYTYPE.MAGIC_CHANGE:
                            {
                            // ChangeMagic must match an ID in the magic master; otherwise Find
                            // returns null and the next line throws.
                            Magic MagicData = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find(m => m.ID == AmuletIconView.AmuletData.AMULETVALUES[0].MagicChange.ChangeMagic);
                            _flgMagi = true;
                            ImageAbilityIcon.sprite = MagicData.SPRITE_ICONA;
                            _imageAbilityIcon.SetActive(true);
                            RectTransform rect = _imageAbilityIcon.GetComponent<RectTransform>();
                            // Icon and sub icon are scaled to 90% so they sit inside the magic
                            // frame shown below.
                            rect.localScale = new Vector3(0.9f, 0.9f);
                            
                            if (MagicData.SPRITE_ICONB != null)
                            {
                                RectTransform rect2 = _imageAmuletIcon_Sub.GetComponent<RectTransform>();
                                rect2.localScale = new Vector3(0.9f, 0.9f);
                                _imageAmuletIcon_Sub.GetComponent<Image>().sprite = MagicData.SPRITE_ICONB;
                                _imageAmuletIcon_Sub.SetActive(true);
                            }

                            _imageMagi.SetActive(true);
                            _imageMagiBack.SetActive(true);

                            break;
                            }
                }


            }


                // The default -1 leaves the child canvases alone. Otherwise the layers stack back
                // < icon < sub < frame; for example, SortingOrder 10 gives back 10, icon 11, sub
                // 12 and frame 13.
                if (AmuletIconView.SortingOrder != -1)
            {
                var childCanvasGroup = GetCanvasGroup(_imageMagi);
                childCanvasGroup.sortingOrder = AmuletIconView.SortingOrder + 3; // ずれ込んだ
                var childCanvasGroup2 = GetCanvasGroup(_imageAmuletIcon_Sub);
                childCanvasGroup2.sortingOrder = AmuletIconView.SortingOrder + 2; // ずれ込んだ
                var childCanvasGroup3 = GetCanvasGroup(_imageAbilityIcon);
                childCanvasGroup3.sortingOrder = AmuletIconView.SortingOrder + 1; // ずれ込んだ
                var childCanvasGroup4 = GetCanvasGroup(_imageMagiBack);
                childCanvasGroup4.sortingOrder = AmuletIconView.SortingOrder; // ずれ込んだ
            }

            // This runs after _flgMagi is set because OpendView reads it; any other ELIBREAD value
            // keeps the colors from before.
            switch (AmuletIconView.eLIBREAD)
            {
                case COMDATA.ELIBREAD.READ:
                    OpendView();
                    break;
                case COMDATA.ELIBREAD.NO_READ:
                    LockedView();
                    break;
            }
        }


        /// <summary>
        /// This overload returns the child's Canvas, used for sorting order; the parameterless
        /// overload returns this object's CanvasGroup.
        /// </summary>
        Canvas GetCanvasGroup(GameObject obj)
        {
            return  obj.GetComponent<Canvas>();
        }
        /// <summary>
        /// Swaps the icon for the empty placeholder and leaves visibility, interaction and button
        /// listeners as they are.
        /// </summary>
        public void CanselInit(AmuletIconViewData amuletIcon)
        {
            AmuletIconView = amuletIcon; 
            _imageShadow.SetActive(false);
            _imageBase.SetActive(false);
            _imageAbilityIcon.SetActive(false);
            _imageAmuletEmptyIcon.SetActive(true);
        }

        public void HideBase()
        {
            _imageBase.SetActive(false);
        }

        public void DrawLine(ABILITY.EABILITYICONWAY  eABILITYICONWAY)
        {
        }

        /// <summary>
        /// The sub icon layer is not recolored here, unlike in ClosedView.
        /// </summary>
        public void LockedView()
        {
            AmuletIconView.Status = EABILITYICONSTATUS.LOCKED;
           

            _imageAbilityIcon.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityLocked;

            _imageMagi.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityLocked;
            _imageMagiBack.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityLocked;
            _imageAbilityIcon.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityLocked;

            _imageStar.SetActive(false);
            _textCost.SetActive(false);
            _imageLacrima.SetActive(false);
            _imageBase.SetActive(true);
            _imageBase.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityBaseLocked;
        }
        /// <summary>
        /// The spawned particle object is parented to the icon and is not destroyed here, so its
        /// lifetime depends on the prefab.
        /// </summary>
        public void OpendFX()
        {
            GameObject OpendFx = GameObject.Instantiate(_openFxPrefab);
            OpendFx.transform.SetParent(_imageAbilityIcon.transform);
            OpendFx.transform.localPosition = Vector3.zero;
            OpendFx.GetComponent<ParticleSystem>().Play();
        }

        /// <summary>
        /// The base is tinted with the amulet base color, and the icon takes the earned color
        /// unless the magic branch below overrides it.
        /// </summary>
        public void OpendView()
        {
            AmuletIconView.Status = EABILITYICONSTATUS.OPEND;
            _imageAbilityIcon.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityEarnd;
            _textCost.SetActive(false);
            _imageLacrima.SetActive(false);
            _imageBase.SetActive(true);
            _imageStar.SetActive(false);
            _imageBase.SetActive(true);
            _imageBase.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAmuletBaseColor;

            // Magic amulets keep the frame and back in the earned color but tint both icon sprites
            // with the magic color.
            if (_flgMagi == true)
            {
                _imageMagi.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityEarnd;
                _imageMagiBack.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityEarnd;
                _imageAbilityIcon.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemMgaiColor;
                _imageAmuletIcon_Sub.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemMgaiColor;
            }
        }

        /// <summary>
        /// Disabled colors go on all four layers whatever _flgMagi is, with a separate disabled
        /// color for the magic frame.
        /// </summary>
        public void ClosedView()
        {
            AmuletIconView.Status = EABILITYICONSTATUS.CLOSED;
            _imageAbilityIcon.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemColorDisable;
            _imageMagi.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemMgaiColorDisable;
            _imageMagiBack.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemColorDisable;
            _imageAmuletIcon_Sub.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemColorDisable;
            _textCost.SetActive(false);
            _imageLacrima.SetActive(false);
            _imageBase.SetActive(true);
            _imageStar.SetActive(false);
            _imageBase.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemColorDisable;
        }
        public void EarnedFX()
        {
        }
        /// <summary>
        /// When Active, the icon takes the earned color, and otherwise the opened color; for magic
        /// amulets the branch below then overrides both sprites.
        /// </summary>
        public void EarnedView(bool effect = true,bool star = false)
        {
            _imageStar.SetActive(star);

            AmuletIconView.Status = EABILITYICONSTATUS.EARNED;

            if (AmuletIconView.Active)
            {
                _imageAbilityIcon.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityEarnd;
            }
            else
            {
                _imageAbilityIcon.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityOpend;
            }

            _imageLock.SetActive(false);
            _imageLacrima.SetActive(false);
            _textCost.SetActive(false);
            _imageBase.SetActive(true);
            _imageBase.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAmuletBaseColor;

            if (_flgMagi == true)
            {
                _imageAbilityIcon.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemMgaiColor;
                _imageAmuletIcon_Sub.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemMgaiColor;
            }

            // Any active or pre-active effect instances are removed once the amulet counts as
            // earned.
            Destroy(_preActiveFx);
            Destroy(_activeFx);

            // Makes the root image clickable again.
            base.gameObject.GetComponent<Image>().raycastTarget = true;
        }


        /// <summary>
        /// Only recolors the cost text; every view method here hides that text.
        /// </summary>
        public void SetShortage()
        {
            _textCost.GetComponent<TextMeshProUGUI>().color = _systemMaster.SystemColor.SystemColorCostShortage;
        }

        public void SetStar(bool effect = false)
        {
            _imageStar.SetActive(true);
        }

        public void ClearStar()
        {
            _imageStar.SetActive(false);
        }

        /// <summary>
        /// The base stays active but takes the zero-alpha color, so it is invisible; the status is
        /// not changed.
        /// </summary>
        public void SetCoverView()
        {
            _imageAbilityIcon.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAbilityEarnd;
            _imageLock.SetActive(false);
            _imageLacrima.SetActive(false);
            _imageShadow.SetActive(false);
            _textCost.SetActive(false);
            _imageStar.SetActive(false);
            _imageBase.SetActive(true);
            _imageBase.GetComponent<Image>().color = _gameManager.systemVariableMaster.SystemColor.SystemAlphaZero;
        }

        /// <summary>
        /// Moves only the magic frame canvas by 50 and undoes it on false, so calls must alternate:
        /// 13 becomes -37 with true and 13 again with false, while two true calls in a row lower it
        /// by 100.
        /// </summary>
        public void SetNaviMode(bool flg)
        {
            var childCanvasGroup = GetCanvasGroup(_imageMagi);
            if (flg == true)
                childCanvasGroup.sortingOrder -= 50; // ずれ込んだ
            else
                childCanvasGroup.sortingOrder += 50; // ずれ込んだ
        }


        private ClipRectToTarget GetClipRectToTarget(GameObject obj)
        {
            return obj?.GetComponent<ClipRectToTarget>();
        }

        private RectTransform GetRectTransform(GameObject obj)
        {
            return obj?.GetComponent<RectTransform>();
        }

        /// <summary>
        /// The sub icon is not clipped. A null targetObj sets null targets, but a layer without
        /// ClipRectToTarget throws.
        /// </summary>
        public void SetClipRectToTarget(GameObject targetObj)
        {
            var clipMask = GetClipRectToTarget(_imageAbilityIcon);
            clipMask.target = GetRectTransform(targetObj);

            var clipMask2 = GetClipRectToTarget(_imageMagi);
            clipMask2.target = GetRectTransform(targetObj);

            var clipMask3 = GetClipRectToTarget(_imageMagiBack);
            clipMask3.target = GetRectTransform(targetObj);
        }

        CanvasGroup GetCanvasGroup()
        {
            return this.GetComponent<CanvasGroup>();
        }

        CustomButton GetCustomButton()
        {
            return this.GetComponent<CustomButton>();
        }

        /// <summary>
        /// Unity sends OnMouseOver and OnMouseExit only to objects with a Collider. Both handlers
        /// only select the Button when OnMouseEvent is set and never invoke the event.
        /// </summary>
        private void OnMouseOver()
        {
            if (AmuletIconView.OnMouseEvent != null)
            {
                gameObject.GetComponent<Button>().Select();
            }
            Debug.Log("OnMouseOver");
        }

        private void OnMouseExit()
        {
            if (AmuletIconView.OnMouseEvent != null)
            {
                gameObject.GetComponent<Button>().Select();
            }
            Debug.Log("OnMouseExit");
        }

        /// <summary>
        /// With overrideSorting off, the sortingOrder that Init gives the icon layer has no effect.
        /// </summary>
        public void SetSortingOveride(bool flg)
        {
            _imageAbilityIcon.GetComponent<Canvas>().overrideSorting = flg;
        }
    }
}
