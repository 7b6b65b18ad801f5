/*
 * Shows the amulets the save data lists as acquired as a scrollable grid of icons, with a
 * description board for the one chosen and a back button that closes the screen. Awake caches the
 * game manager, save data, utility manager and system variables that later calls read, so
 * Initialized must run after it. Initialized rebuilds the icons, sets up grid navigation and the
 * back input, and raises the depth flag. Touch fills the board for one icon. TouchReturn clears
 * shortcuts, invokes the caller's EndEvent, then lowers the depth flag and asks the game manager
 * to close the screen.
 */
using AMURETICON;
using AMULET;
using AUDIO;
using COMDATA;
using CHAR;
using DBOARD;
using DG.Tweening;
using CALBETEC;
using CALBETEC.UI;
using SYS;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace AMULET
{
    public class AmuletInfoManager : SingletonMonoBehaviour<AmuletInfoManager>
    {
        [SerializeField] private GameObject _imageBackGround;
        [SerializeField] private GameObject _audioSE;
        [SerializeField] private GameObject _buttonBack;
        [SerializeField] private GameObject _textTitleRight;
        [SerializeField] private GameObject _textTitle;
        [SerializeField] private GameObject _amluletScrollView;
        [SerializeField] private GameObject _amluletScrollContent;
        [SerializeField] private GameObject _scrollbarVertical;
        [SerializeField] private GameObject _amuletIconPrefab;
        [SerializeField] private GameObject _descriptionFukidashiPrefab;
        [SerializeField] private GameObject _descriptionBoardPrefab;
        [SerializeField] private GameObject _selectIconPrefab;
        private GameManager _gameManager;
        private SaveData _savedata;
        private UtilityManager _utilityManager;
        private CharaData _charaData;
        private MemoryLacryma _memoryLacryma;
        private SystemVariableMaster _systemVariable;
        private GameObject _restManager;
        private GameObject _descriptionFukidashi;
        private GameObject _selectIcon;
        private AmuletInfoManager_In _amuletInfoManager_In;
        private Tweener _selectIconTweener;
        /// <summary>
        /// Icons created by the latest Initialized call, in acquisition order; navigation and the
        /// first selection rely on this order.
        /// </summary>
        private List<GameObject> _amuletIcons = new();
        /// <summary>
        /// Last icon passed to Touch; stays null until one is touched or selected.
        /// </summary>
        public GameObject SelectedAmulet { get; set; }
        private void Awake()
        {
            // Both components are read from the scene object named "GameManager"; if that object
            // is missing, Find returns null and this line throws.
            _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
            _savedata = _gameManager.GetSaveData();
            _utilityManager = GameObject.Find("GameManager").GetComponent<UtilityManager>();
            _systemVariable = _gameManager.systemVariableMaster;
        }
        /// <summary>
        /// Can be called again on a live screen: earlier icons are destroyed and the list cleared
        /// before new ones are made, so navigation only ever links the current set.
        /// </summary>
        public void Initialized(AmuletInfoManager_In amuletInfoManager_In)
        {
            SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(true);
            _amuletInfoManager_In = amuletInfoManager_In;
            _amuletIcons.ForEach(ai => Destroy(ai));
            _amuletIcons.Clear();
            int i = 0;
            // Each acquired ID gets one icon whose No is its position, e.g. three IDs yield No 0,
            // 1 and 2; IDs missing from the amulet master give null AmuletData.
            _savedata.AcquiredAmulets.ForEach(x =>
            {
                var amulet = Instantiate(_amuletIconPrefab);
                _amuletIcons.Add(amulet);
                // Pointer events and controller selection both route to Touch, so hovering and
                // moving focus refresh the board alike.
                _utilityManager.AddEventListenerOnPointer(amulet, _ => Touch(amulet));
                amulet.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(() => Touch(amulet));
                amulet.transform.SetParent(_amluletScrollContent.transform);
                amulet.transform.localScale = new Vector3(1, 1, 1);
                AmuletIconViewData amuletIconViewData = new AmuletIconViewData();
                amuletIconViewData.No = i;
                amuletIconViewData.AmuletData = _gameManager.amuletMaster.Amulets.Find(amu => amu.ID == x);
                amuletIconViewData.eVIEW_MODE = EVIEW_MODE.VIEWMODE;
                amulet.GetComponent<AmuletIconManager>().Init(amuletIconViewData, null);
                amulet.GetComponent<AmuletIconManager>().OpendView();
                i++;
            });
            // Links the icons as a grid ten wide, so 23 icons form rows of 10, 10 and 3, using the
            // Repeat wrap mode at the edges.
            _amuletIcons
                .Select(GetButton)
                .SetGridNavigationSideToSide(10, SelectableUtility.SelectionWrapMode.Repeat);
            // With no acquired amulets nothing is selected and the cancel sound is left as it was.
            if (_amuletIcons.Count > 0)
            {
                SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(ESE.SELECT);
                _amuletIcons[0].GetComponent<Button>().Select();
            }
            _utilityManager.AddEventListenerOnButton(_buttonBack, _ => TouchReturn());
            _buttonBack.GetComponent<ButtonIndicatorController>().SetCallback(() => TouchReturn());
            SetShortCut();
        }
        private Button GetButton(GameObject obj)
            => obj?.GetComponent<Button>();
        /// <summary>
        /// Clears any shortcuts left by the previous screen before binding the back button to the
        /// bottom-right slot.
        /// </summary>
        public void SetShortCut()
        {
            ShortCutUIManager.Ins.ClearShortCut();
            ShortCutUIManager.Ins.SetConsole(
                      _buttonBack,
                     ESHORTCUTLAYOUT.BOTTOM_R,
                      SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_BACK.ToString()));
            ShortCutUIManager.Ins.SetScreen(ESCREEN.AMULETINFO);
        }
        public void Touch(GameObject Amuleticon)
        {
            SelectedAmulet = Amuleticon;
            Amulet amulet = SelectedAmulet.GetComponent<AmuletIconManager>().AmuletIconView.AmuletData;
            string name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, amulet.ID.ToString());
            string desc="";
            // The extra line under the name is shown only when the first value is a magic change,
            // and it names the changed magic between dashes; otherwise it stays empty.
            if(amulet.AMULETVALUES.Count>0 && amulet.AMULETVALUES[0].eAMULETYTYPE == EAMULETYTYPE.MAGIC_CHANGE)
            {
                desc = "-" +SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, amulet.AMULETVALUES[0].MagicChange.ChangeMagic.ToString()) + "-";
            }
            string effect = _utilityManager.MakeAmuletEffect(amulet);
            string episode = _utilityManager.MakeVolumeAndEpisode(amulet.SOURCE_VOLUME, amulet.SOURCE_OTHER_FLG, amulet.SOURCE_EPISODE, amulet.SOURCE_EPISODE_STRING);
            DescriptionBoardViewData descriptionBoardViewData = new DescriptionBoardViewData
            {
                Type = EBOARD.AMULET,
                Name = name,
                Desc = desc,
                Effect = effect,
                EffectColor = _utilityManager.MakeAmuletEffectColor(amulet),
                Episode = episode,
                Amulet = amulet,
            };
            _utilityManager.SetDescriptionBoard(descriptionBoardViewData, this.gameObject, _systemVariable.Utility.BOARD_BOTTOMRIGHT);
        }
        /// <summary>
        /// EndEvent is invoked before CloseScreen, so listeners run while the screen is still open.
        /// </summary>
        private void TouchReturn()
        {
            ShortCutUIManager.Ins.ClearShortCut();
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.CANCEL);
            if (_amuletInfoManager_In.EndEvent != null)
            {
                _amuletInfoManager_In.EndEvent.Invoke();
            }
            CloseScreen();
        }

        private void CloseScreen()
        {
            // Lowers the depth flag that Initialized raised.
            SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(false);
            _gameManager.CloseAmuletInfoScreen();
        }
    }
    public class AmuletInfoManager_In
    {
        /// <summary>
        /// Created here so callers can add listeners without allocating the event themselves.
        /// </summary>
        public UnityEvent EndEvent = new();
    }
}
