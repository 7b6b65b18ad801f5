/*
 * Shows a character-info screen over the cut-scene. Each playable character in the save data is
 * reset to its starting Lacryma setup, and its existing cut-scene object is wired as a selectable
 * button. Selecting a character records it and zooms the battle camera onto it. Pressing it, or
 * pressing Submit once a character is recorded, opens the bookshelf in view mode. While the
 * bookshelf is open, SubScreenInitialize(true) disables this screen and the cut-scene canvas, and
 * the bookshelf's end event calls SubScreenInitialize(false) to restore them, the shortcuts and
 * the earlier selection. Back invokes the caller's EndEvent and closes the screen through
 * GameManager.
 */
using AMULET;
using AUDIO;
using BU;
using COMDATA;
using CUT;
using DG.Tweening;
using DUNRANK;
using CALBETEC;
using CALBETEC.UI;
using ICON;
using MAGIC;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CHAR;
using ABILITY;

namespace CHARAINFO
{
	public class CharaInfoManager : SingletonMonoBehaviour<CharaInfoManager>
	{
		[SerializeField]
		private GameObject _imageBackGround;
		[SerializeField]
		private GameObject _textTitle;
		[SerializeField]
		private GameObject _textPrompt;
		[SerializeField]
		private GameObject _buttonBack;
		[SerializeField]
		private GameObject _buttonSubmit;
		[SerializeField]
		private GameObject _scrollViewChara;
		[SerializeField]
		private GameObject _charaContent;
		[SerializeField]
		private GameObject _characterSelectPanelPrefab;

		private GameManager _gameManager;
		private UtilityManager _utilityManager;
		private SaveData _saveData;
		private SYS.SystemVariableMaster _systemVariableMaster;
		private SYS.ScreenCharaSelectVariable _charaSelecVariable;
		private SYS.TextMassage _textMassage;
		private DungeonRankTableMaster _dungeonRankTableMaster;
		private BuffDebuffMaster _buffDebuffMaster;
		private MAGIC.MagicMaster _magicMaster;
		private CHAR.CharaMaster _charaMaster;
		private CHAR.CharaData _charaData;
		private QUEST.QuestMaster _questMaster;
		private GUILD.GuildMaster _guildMaster;
		private AMULET.AmuletMaster _amuletMaster;
		private GUILD.Guild _guild;
		private CharaInfoManager_in _charaInfoManager_in;

		private UnityEvent _unityEvent = new UnityEvent();
		private List<CHAR.CharaData> _selectedCharaDatas = new List<CHAR.CharaData>();
		private List<GameObject> _charaPanel = new List<GameObject>();  // パネルを格納

		// 依頼
		private List<QUEST.EQUESTID> EQUESTIDs;

		private int _questIndex;
		private int _entryMaxNum;
		private int _entryNum;
		/// <summary>
		/// Set by TouchChara when a panel gains selection and again by OpenBookShelf. TouchSubmit
		/// does nothing while it is null.
		/// </summary>
		private CHAR.CharaData _selectCharaData;
		/// <summary>
		/// Remembered when the bookshelf opens so the same button can regain focus when it closes.
		/// </summary>
		private GameObject _prevSelectedObj;
		private Button _selectedChara;

		/// <summary>
		/// Caches save data and master tables from GameManager. Initialized reads _saveData, so it
		/// must run after this.
		/// </summary>
		private void Awake()
		{
			_saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
			_systemVariableMaster = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster;
			_charaSelecVariable = _systemVariableMaster.ScreenCharaSelect;
			_textMassage = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.TextMassage;
			_buffDebuffMaster = SingletonMonoBehaviour<GameManager>.Ins.buffDebuffMaster;
			_magicMaster = SingletonMonoBehaviour<GameManager>.Ins.magicMaster;
			_questMaster = SingletonMonoBehaviour<GameManager>.Ins.questMaster;
			_charaMaster = SingletonMonoBehaviour<GameManager>.Ins.charaMaster;
			_dungeonRankTableMaster = SingletonMonoBehaviour<GameManager>.Ins.dungeonRankTableMaster;
			_guildMaster = SingletonMonoBehaviour<GameManager>.Ins.guildMaster;
		}

		/// <summary>
		/// Stores the caller's input so TouchBack can fire its EndEvent, then builds the panels
		/// from the save's playable characters and makes the cut-scene canvas usable.
		/// </summary>
		public void Initialized(CharaInfoManager_in charaInfoManager_In)
		{
			_charaInfoManager_in = charaInfoManager_In;
			_selectedCharaDatas.Clear();
			TextSetting();
			CreateChara(_saveData.PlayableCharacters);
			CutScreenCanvasContolor(true);
            // This screen's own canvas lets touches pass through, so clicks reach the character
            // objects on the cut-scene canvas.
            GetCanvasGroup(gameObject).blocksRaycasts = false;

            _buttonBack.GetComponent<Button>().RemoveAllAndAddListener(() => {
				TouchBack();
				}
			);
			SetShortCut();
		}

		/// <summary>
		/// Binds Back and Submit to the bottom-right console after clearing existing shortcuts.
		/// SubScreenInitialize(false) calls it again because opening the bookshelf clears them.
		/// </summary>
		public void SetShortCut()
		{
			SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
			SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_buttonBack, ESHORTCUTLAYOUT.BOTTOM_R,
			   SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_BACK.ToString()), false, false, "",false, false, false, 1f, () => {
				   TouchBack();
			   }, false, false);
			SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_buttonSubmit, ESHORTCUTLAYOUT.BOTTOM_R,
			   SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_SUBMIT.ToString()), false, false,"",false, false, false, 1f, () => {
				   TouchSubmit();
			   }, false, false);

		}



		private void TextSetting()
		{
			_textTitle.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BOOKSHELF);
			_textPrompt.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_CS_CHARA_SELECTTITLE);
		}


		/// <summary>
		/// キャラを生成
		/// </summary>
		private void CreateChara(List<CHAR.CharaData> charaDatas)
		{

			int index = 0;
			foreach (CHAR.CharaData item in charaDatas)
			{
				// Resets the character's Lacryma before its panel is wired, so a bookshelf opened
				// later sees the starting setup.
				InitCurrentLacrima(item);

				// The panel is the character's existing object on the cut-scene, looked up by
				// character ID. Nothing is instantiated here.
				GameObject cutSceneObj = SingletonMonoBehaviour<GameManager>.Ins.GetCutScreen().GetComponent<CutSceneManager>().GetObj(item.PlayerData.eCHARAID);
				GameObject panel = cutSceneObj;


				CharaSelectPanel_In charaSelectPanel_In = new CharaSelectPanel_In();
				charaSelectPanel_In.InfoMode = true;

				charaSelectPanel_In.chara = _charaMaster.Charas.Find(ch => ch.ID == item.PlayerData.eCHARAID);

				// パネルを作成して表示用リストに入れる
				SetCharaButton(panel, item, index);

				index++;

				_charaPanel.Add(cutSceneObj);
            }

            AudioManager.Ins.SetCancelSE(ESE.SELECT);

			// Requires at least one playable character. Focus goes to the first character in save
			// order, because the list is sorted only afterwards.
			_charaPanel[0].GetComponent<Button>().Select();

			// Orders the panels left to right by local x, so horizontal navigation follows the
			// on-screen layout and wraps at the ends.
			_charaPanel.Sort((a, b) => a.transform.localPosition.x.CompareTo(b.transform.localPosition.x));
			_charaPanel.Select(GetButton).SetHorizontalNavigation(SelectableUtility.SelectionWrapMode.Repeat, 1);
		}
		/// <summary>
		/// Returns the world position of the object tagged with the character ID's name, or (0,0,0)
		/// when no such object is found.
		/// </summary>
		private Vector3 GetCharaPos(CHAR.ECHARAID eCHARAID)
		{
			Vector3 vector3 = new Vector3();

			if (GameObject.FindWithTag(eCHARAID.ToString()) != null)
			{
				vector3 = GameObject.FindWithTag(eCHARAID.ToString()).GetComponent<Transform>().position;
			}

			return vector3;
		}

		/// <summary>
		/// キャラにタッチしたとき
		/// </summary>
		private void TouchChara(GameObject obj, CHAR.CharaData C, GameObject btn)
		{
            //　現在選択しているボタンを格納
            _selectedChara = btn.GetComponent<Button>();
            // Recorded for TouchSubmit, so Submit opens the bookshelf for whichever character last
            // gained selection.
            _selectCharaData = C;

            // ポインター移動
            GetCustomButton(obj).SetPointer();

			// キャラクターにカメラをズーム
			ProCameraData proCameraData = new ProCameraData();
			proCameraData.ZoomDuration = 0.1f;
			proCameraData.ZoomOffsetY = 0.125f;
			proCameraData.ZoomRate = 148f;

			// ズームアップ
			SingletonMonoBehaviour<BattleCameraManager>.Ins.AddZoomCameraTargetOne(obj, proCameraData);
		}

		private Button GetButton(GameObject obj)
		{
			return obj?.GetComponent<Button>();
		}


		/// <summary>
		/// 現在のLacrimaを初期化
		/// </summary>
		private void InitCurrentLacrima(CharaData charaData)
		{
			// キャラデータ
			ECHARAID eCHARAID = charaData.PlayerData.eCHARAID;

			// キャラデータのIDからマスターデータキャラのインスタンスを取得
			Chara charaMaster = _charaMaster.Charas.Find(ch => ch.ID == eCHARAID);

			// currntLacryma初期化
			charaData.PlayerData.currentLacryma = new MemoryLacryma();

			// 初期Lacryma作成
			charaData.PlayerData.PlayerDataInit(charaMaster);

			// 初期に持ってるLacrimaの修正
			charaData.PlayerData.MakeAbilityMatrix(charaMaster);

			// 持たせるLacrimaがあるかを確認
			EABILITID havaLacrimaID = EABILITID.AB_NONE;
			// マスターデータをキャラデータのIDから取得
			foreach (EABILITID aid in SingletonMonoBehaviour<GameManager>.Ins.charaMaster.Charas.Find(c => c.ID == charaData.PlayerData.eCHARAID).eABILITIEs)
			{
				// Picks the first ability in the character's master list whose master level is 0.
				// If none has level 0, the ID stays AB_NONE and nothing is granted.
				if (SingletonMonoBehaviour<GameManager>.Ins.abilityMaster.ABILITIES.Find(ab => ab.ID == aid).LV == 0)
				{
					// LVが０の習得アビリティからIDを取得
					havaLacrimaID = aid;
					break;
				}
			}

			// 見つかったなら付与する
			if (havaLacrimaID != EABILITID.AB_NONE)
			{
				// Granted through SaveData into the just-created currentLacryma. InitPlayerStatus
				// then recomputes status from the updated PlayerData.
				SingletonMonoBehaviour<GameManager>.Ins.GetSaveData()
				.SetAbility(charaData.PlayerData.currentLacryma, havaLacrimaID);
			}


			// 　ステータスも更新しておく
			charaData.InitPlayerStatus(charaData.PlayerData, charaData.ePOS, charaData.SEQ);
		}

		/// <summary>
		/// 戻る
		/// </summary>
		/// 
		private void TouchBack()
		{
			SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointerMain();
			SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
			AudioManager.Ins.PlaySE(ESE.CANCEL, true, 0, 1f);

			// A caller may leave the event null, and it is then skipped.
			if (_charaInfoManager_in.EndEvent != null)
			{
				_charaInfoManager_in.EndEvent.Invoke();
			}

			// キャンバスの反応を切る
			CutScreenCanvasContolor(false);
			SingletonMonoBehaviour<GameManager>.Ins.CloseCharaInfoScreen();
		}


		/// <summary>
		/// そのシーンのキャンバスのタッチ制御
		/// </summary>
		/// <param name="Flg"></param>
		private void CutScreenCanvasContolor(bool Flg)
		{
			// Sets both interactable and raycast blocking on the cut-scene's CanvasGroup, so false
			// makes the characters ignore touches and navigation.
			GameObject cutScreen = SingletonMonoBehaviour<GameManager>.Ins.GetCutScreen();

            GetCanvasGroup(cutScreen).interactable = Flg;
			GetCanvasGroup(cutScreen).blocksRaycasts = Flg;
		}

		/// <summary>
		/// ゲームオブジェクトからCanvasGroupを取得
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		private CanvasGroup GetCanvasGroup(GameObject obj)
		{
			return obj?.GetComponent<CanvasGroup>();
		}

		private CustomButton GetCustomButton(GameObject obj)
		{
			return obj.GetComponent<CustomButton>();
		}

		private Button GetButton(Button obj)
		{
			return obj.GetComponent<Button>();
		}

		private void SetCharaButton(GameObject obj, CharaData C, int index)
		{
			// ボタンを有効にする
			GetButton(obj).enabled = true;
			// Listeners are replaced, not added, so rewiring a panel does not stack handlers.
			// Selection moves the pointer and zooms the camera, and a click opens the bookshelf
			// directly without Submit.
			obj.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(() =>
			{
				TouchChara(obj, C, obj);
			});

			obj.GetComponent<Button>().RemoveAllAndAddListener(() => {
				OpenBookShelf(C);
				}
			);

		}

		/// <summary>
		/// 決定ボタンを押したとき
		/// </summary>
		private void TouchSubmit()
		{
			// Submit does nothing until a character has been selected at least once.
			if (_selectCharaData == null)
			{
				return;
			}

			OpenBookShelf(_selectCharaData);
		}

		private void OpenBookShelf(CharaData charaData)
		{

			SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, true, 0, 1f);
			BookShelfManager_in bookShelfManager_In = new BookShelfManager_in();
			UnityEvent unityEvent = new UnityEvent();
			CharaSelectManager_recv charaSelectManager_Recv = new CharaSelectManager_recv();

			charaSelectManager_Recv.CharaData = charaData;

			// Runs when the bookshelf ends and restores this screen.
			unityEvent.AddListener(() =>
			{
				SubScreenInitialize(false);
			});

			bookShelfManager_In.EBook = EBookShelfMode.VIEWMODE;
			bookShelfManager_In.endEvent = unityEvent;
			bookShelfManager_In.GrowCharaData = charaData;
			bookShelfManager_In.charaSelectManager = this.gameObject.GetComponent<CharaSelectManager>();

			// Called before the bookshelf opens so the currently focused button is captured while
			// it still has focus.
			SubScreenInitialize(true);
			SingletonMonoBehaviour<GameManager>.Ins.OpenBookShelfScreen(bookShelfManager_In);

			// Also recorded here, so Submit after returning reopens the same character even when
			// the bookshelf was opened by a direct click.
			_selectCharaData = charaData;


		}

		/// <summary>
		/// With true, raises depth, clears shortcuts, moves the pointer away, makes this canvas
		/// non-interactable but raycast-blocking, remembers the focused object and locks the
		/// cut-scene canvas. With false, undoes these and rebinds the shortcuts.
		/// </summary>
		public void SubScreenInitialize(bool flg)
		{
            if (flg == true)
            {
                SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(true);
				SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
				SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
				this.gameObject.GetComponent<CanvasGroup>().interactable = false;
				_prevSelectedObj = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
                GetCanvasGroup(this.gameObject).blocksRaycasts = true;
                CutScreenCanvasContolor(false);
            }
            else
            {
                GetCanvasGroup(this.gameObject).blocksRaycasts = false;
                CutScreenCanvasContolor(true);
                SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(false);
				this.gameObject.GetComponent<CanvasGroup>().interactable = true;
				SetShortCut();




                // Skipped when nothing was focused as the bookshelf opened. Otherwise the
                // remembered object must carry a Button.
                if (_prevSelectedObj != null)
				{
					SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(ESE.SELECT);
					_prevSelectedObj.GetComponent<Button>().Select();
				}
            }
		}

		public void ReturnBookShelf(int LacrimaIndex)
		{
		}
	}

	// Manager Interface -------------------------------------------->

	public class CharaInfoManager_in
	{
		/// <summary>
		/// Created empty by default, so TouchBack's null check matters only if a caller assigns
		/// null.
		/// </summary>
		public UnityEvent EndEvent = new UnityEvent();
	}



}
