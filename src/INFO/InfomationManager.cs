/*
 * Shows pending notices from the save data one at a time on an information panel, then closes the
 * screen. Initialized binds the close button and a bottom-right shortcut to NextMassageOpen. That
 * method pops the front InfomationData and fills the title, message, description and picture for
 * its type through UpdateInfoMassage; once the list is empty it removes the effect and shortcuts
 * and runs CloseScreen. CutInitialized shows a single amulet named in InfomationManager_In through
 * CutSceneInfo. Both paths share ClearMessage and the spawned effect, amulet icon and magic
 * command objects held in fields.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Vector3 = UnityEngine.Vector3;
using DG.Tweening;
using UnityEngine.Events;
using MAGIC;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;
using CALBETEC.UI;
using CALBETEC;
using COMDATA;

namespace INFO {
	//追加.情報画面の操作クラスmanager
	public class InfomationManager : SingletonMonoBehaviour<InfomationManager>
	{
		[SerializeField] private GameObject _backPanel = default;
		[SerializeField] private GameObject _panelnfomation = default;
		[SerializeField] private GameObject _imageBackGround = default;
		[SerializeField] private GameObject _ftd_book_logo_1 = default;
		[SerializeField] private GameObject _fadePanel = default;
		[SerializeField] private GameObject _panelGet = default;
		[SerializeField] private GameObject _TextNew = default;
		[SerializeField] private GameObject _TextDescription = default;
		[SerializeField] private GameObject _TextMessage = default;
		[SerializeField] private GameObject _TextMessageTitle = default;
		[SerializeField] private GameObject _ButtonClose = default;
		[SerializeField] private ButtonIndicatorController _ButtonClose_I = default;
		/// <summary>
		/// _fxPrefab is instantiated again for each notice; _fxOBJ holds the live instance,
		/// destroyed before the next one is made and when the screen closes.
		/// </summary>
		[SerializeField] private GameObject _fxPrefab = default;
		[SerializeField] private GameObject _fxOBJ = default;
		/// <summary>
		/// Amulet icon spawned for amulet notices; ClearMessage destroys it and sets it to null so
		/// the next notice starts without it.
		/// </summary>
		[SerializeField] private GameObject _amuletIcon = default;
		/// <summary>
		/// Holds the spawned magic command for ADD_MAGIC notices; it is destroyed at the start of
		/// every notice.
		/// </summary>
		[SerializeField] private GameObject _magicCommand = default;
		[SerializeField] private GameObject _magicCommandPrefab = default;
		
		private GameObject magicComand ;
		
		/// <summary>
		/// Settings from the last Initialized or CutInitialized call; read again on close for the
		/// end events, and by CutSceneInfo for the amulet ID.
		/// </summary>
		InfomationManager_In _infomationManager_In;
		/// <summary>
		/// Its infomationDatas list is the notice queue; entries are removed as they are shown, so
		/// the list itself tracks progress.
		/// </summary>
		SaveData _saveData;

		private void Awake() {

			
		}
		/// <summary>
		/// Entry point for the queued path; the end events in the settings run once the queue has
		/// been emptied.
		/// </summary>
		public void Initialized(InfomationManager_In infomationManager_In) {
			//データのInitialize
			_infomationManager_In = infomationManager_In;
			 
			// A click on the close button advances to the next notice, or closes when none remain.
			_ButtonClose_I.SetCallback(() => {
				
				NextMassageOpen();
				
			});
			// Must be fetched before NextMassageOpen, which reads the queue from it.
			_saveData = GameManager.Ins.GetSaveData();
			NextMassageOpen();
			SetShortCut();
			// Paired with SwithcDepth(false) in each close branch.
			GameManager.Ins.SwithcDepth(true);
		}
		/// <summary>
		/// Shared by the button callback and the shortcut. It plays the OK sound on every press,
		/// then either shows the next queued notice or, with an empty list, clears shortcuts,
		/// removes the effect, resets depth and closes.
		/// </summary>
		void NextMassageOpen() {
			AudioManager.Ins.PlaySE(AUDIO.ESE.OK, true);
			if (0 < _saveData.infomationDatas.Count) {
				UpdateInfoMassage();
			}else {
				//ショートカットの初期化
				ShortCutUIManager.Ins.ClearShortCut();
				Destroy(_fxOBJ);
				GameManager.Ins.SwithcDepth(false);
				CloseScreen();
			}
		}
		/// <summary>
		/// Close handler for the shortcut in the single-notice path; it ends in CloseScreenCut,
		/// which has no autosave and no switch to the GUILD shortcut screen.
		/// </summary>
		void NextMassageOpenCut() {
			AudioManager.Ins.PlaySE(AUDIO.ESE.OK, true);
			ShortCutUIManager.Ins.ClearShortCut();
			Destroy(_fxOBJ);
			GameManager.Ins.SwithcDepth(false);
			CloseScreenCut();
		}
		
		
		/// <summary>
		/// Entry point for one amulet notice whose ID comes from infomationManager_In.eAMULETID
		/// instead of the save-data queue; the save data is not read here.
		/// </summary>
		public void CutInitialized(InfomationManager_In infomationManager_In) {
			//データのInitialize
			_infomationManager_In = infomationManager_In;
			 
			// A click here closes through CloseScreen (with autosave and the GUILD shortcut
			// screen), while the shortcut from SetShortCutCut closes through CloseScreenCut.
			_ButtonClose_I.SetCallback(() => {
				
				//ショートカットの初期化
				ShortCutUIManager.Ins.ClearShortCut();
				Destroy(_fxOBJ);
				GameManager.Ins.SwithcDepth(false);
				CloseScreen();
				
			});
			
			CutSceneInfo();
			SetShortCutCut();
			GameManager.Ins.SwithcDepth(true);
		}

		/// <summary>
		/// Builds the same amulet view as the ADD_AMULET case of UpdateInfoMassage, but with the ID
		/// from the settings, without changing the save data and without a heading line.
		/// </summary>
		void CutSceneInfo() {
			Destroy(_magicCommand);
			_magicCommand = null;
			
			//サウンド
			AudioManager.Ins.PlaySE(AUDIO.ESE.se_adv_zoomin);
			AudioManager.Ins.PlaySE(AUDIO.ESE.se_btl_twinkl);
			AudioManager.Ins.PlaySE(AUDIO.ESE.se_btl_ice_light);
				
			Destroy(_fxOBJ);
			_fxOBJ = Instantiate(_fxPrefab);
			// Parenting to this object first places the effect at (0, 25, 0) relative to it;
			// SetParent keeps world position by default, so moving it under the main canvas keeps
			// that spot.
			_fxOBJ.transform.SetParent(this.gameObject.transform);
			_fxOBJ.transform.localPosition = new Vector3(0,25f,0f);

			_fxOBJ.transform.SetParent(GameManager.Ins.GetMainCanvas().transform);
			_fxOBJ.GetComponent<ParticleSystem>().Play();
				
			ClearMessage();
			if (GameManager.Ins.LANG == ELANG.THAI) {
				_TextDescription.GetComponent<TextMeshProUGUI>().lineSpacing = 40f;
			}
			
			
			// Snaps the panel to its start position, then tweens its local X to the MoveY setting
			// over MoveDuration, so the panel slides in each time.
			_panelnfomation.transform.localPosition = GameManager.Ins.systemVariableMaster.ScreenInfomation.FromInformationPanelPos;
			_panelnfomation.transform.DOLocalMoveX(
				GameManager.Ins.systemVariableMaster.ScreenInfomation.MoveY,
				GameManager.Ins.systemVariableMaster.ScreenInfomation.MoveDuration
			).SetEase(GameManager.Ins.systemVariableMaster.ScreenInfomation.MoveEase);
			
			StringConv format = new StringConv();
			
			//アミュレットが付与された時の情報
			_amuletIcon = GameObject.Instantiate(GameManager.Ins.systemVariableMaster.generalPrefab.AmuletIcon);

			// The ID must exist in amuletMaster, because Find returns null when nothing matches.
			AMULET.Amulet amulet = GameManager.Ins.amuletMaster.Amulets.Find(am => am.ID == _infomationManager_In.eAMULETID);
			
			AMURETICON.AmuletIconViewData amuletIconViewData = new AMURETICON.AmuletIconViewData();
			amuletIconViewData.AmuletData = amulet;
			amuletIconViewData.Status = AMURETICON.EABILITYICONSTATUS.OPEND;
			amuletIconViewData.eVIEW_MODE = EVIEW_MODE.VIEWMODE;
			amuletIconViewData.SortingOrder = GameManager.Ins.systemVariableMaster.ScreenInfomation.AmuletIconSortingOder;
			_amuletIcon.GetComponent<AMURETICON.AmuletIconManager>().Init(amuletIconViewData);
			_amuletIcon.transform.SetParent(_fadePanel.transform);
			_amuletIcon.transform.localPosition = GameManager.Ins.systemVariableMaster.ScreenInfomation.AmuletIconPos;
			// The icon is for display only; its CanvasGroup takes no input.
			_amuletIcon.GetComponent<CanvasGroup>().interactable = false;
			string title = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT,ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_INFO_ADD_AMULET.ToString());
			// Description is the localized amulet name, a newline, then the effect text built from
			// the amulet data.
			string effect = UtilityManager.Ins.GetString_N(ESTRINGTABLE.INPUT,_infomationManager_In.eAMULETID.ToString()) +Environment.NewLine+ UtilityManager.Ins.MakeAmuletEffect(amulet);
			GetTextMeshProUGUI(_TextMessage).text = title;
			GetTextMeshProUGUI(_TextDescription).text =effect;
			
			_amuletIcon.GetComponent<AMURETICON.AmuletIconManager>().HideBase();
			_amuletIcon.GetComponent<RectTransform>().localScale = GameManager.Ins.systemVariableMaster.ScreenInfomation.AmuletIconScale;
			// Makes the _panelGet image transparent so only the spawned amulet icon shows;
			// ClearMessage restores the default alpha.
			GetImage(_panelGet).color = GameManager.Ins.systemVariableMaster.SystemColor.SystemAlphaZero;
		}
		/// <summary>
		/// Takes one notice from the front of the queue, so notices show in the order they were
		/// added, and rebuilds the panel for it.
		/// </summary>
		void UpdateInfoMassage() {
			Destroy(_magicCommand);
			_magicCommand = null;
			
			//サウンド
			AudioManager.Ins.PlaySE(AUDIO.ESE.se_adv_zoomin);
			AudioManager.Ins.PlaySE(AUDIO.ESE.se_btl_twinkl);
			AudioManager.Ins.PlaySE(AUDIO.ESE.se_btl_ice_light);
				
			Destroy(_fxOBJ);
			_fxOBJ = Instantiate(_fxPrefab);
			_fxOBJ.transform.SetParent(this.gameObject.transform);
			_fxOBJ.transform.localPosition = new Vector3(0,25f,0f);

			_fxOBJ.transform.SetParent(GameManager.Ins.GetMainCanvas().transform);
			_fxOBJ.GetComponent<ParticleSystem>().Play();
				
				
			// Read from index 0 and removed before display; NextMassageOpen calls this only when
			// the list is non-empty.
			InfomationData infomationData = _saveData.infomationDatas[0];
			_saveData.infomationDatas.RemoveAt(0);
			ClearMessage();
			// This switch only picks the heading line from the notice's origin; ACHIEVE also
			// grants the amulet in the save data as the notice is shown. Other values keep the
			// heading empty from ClearMessage.
			switch (infomationData.eINFO_IN_TYPE) {
			case EINFO_IN_TYPE.RANKBOUNUS:
				GetTextMeshProUGUI(_TextMessageTitle).text = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_INFO_ADD_RANK_BONUS);
				break;
			case EINFO_IN_TYPE.ACHIEVE:
				_saveData.SetAmulet(infomationData.aMULETID);
				GetTextMeshProUGUI(_TextMessageTitle).text = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_INFO_ADD_ACHIVE);
				break;
			}
			_panelnfomation.transform.localPosition = GameManager.Ins.systemVariableMaster.ScreenInfomation.FromInformationPanelPos;
			_panelnfomation.transform.DOLocalMoveX(
				GameManager.Ins.systemVariableMaster.ScreenInfomation.MoveY,
				GameManager.Ins.systemVariableMaster.ScreenInfomation.MoveDuration
			).SetEase(GameManager.Ins.systemVariableMaster.ScreenInfomation.MoveEase);
			// One StringConv is shared by the cases below; each sets format and CHARA_NAME, and
			// ADD_MAGIC also VALUE, before StringFormattingConv builds the text.
			StringConv format = new StringConv();
			// A type not listed here keeps the texts and image as ClearMessage left them.
			switch (infomationData.eINFO) {
				
				//アミュレットが付与された時の情報
				case EINFO_TYPE.ADD_AMULET:
					_amuletIcon = GameObject.Instantiate(GameManager.Ins.systemVariableMaster.generalPrefab.AmuletIcon);

					// aMULETID must exist in amuletMaster, or Find returns null.
					AMULET.Amulet amulet = GameManager.Ins.amuletMaster.Amulets.Find(am => am.ID == infomationData.aMULETID);
				
					AMURETICON.AmuletIconViewData amuletIconViewData = new AMURETICON.AmuletIconViewData();
					amuletIconViewData.AmuletData = amulet;
					amuletIconViewData.Status = AMURETICON.EABILITYICONSTATUS.OPEND;
					amuletIconViewData.eVIEW_MODE = EVIEW_MODE.VIEWMODE;
					amuletIconViewData.SortingOrder = GameManager.Ins.systemVariableMaster.ScreenInfomation.AmuletIconSortingOder;
					_amuletIcon.GetComponent<AMURETICON.AmuletIconManager>().Init(amuletIconViewData);
					_amuletIcon.transform.SetParent(_fadePanel.transform);
					_amuletIcon.transform.localPosition = GameManager.Ins.systemVariableMaster.ScreenInfomation.AmuletIconPos;
					_amuletIcon.GetComponent<CanvasGroup>().interactable = false;
					string title = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT,ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_INFO_ADD_AMULET.ToString());
					string effect = UtilityManager.Ins.GetString_N(ESTRINGTABLE.INPUT,infomationData.aMULETID.ToString()) +Environment.NewLine+ UtilityManager.Ins.MakeAmuletEffect(amulet);
					GetTextMeshProUGUI(_TextMessage).text = title;
					GetTextMeshProUGUI(_TextDescription).text =effect;
				
					_amuletIcon.GetComponent<AMURETICON.AmuletIconManager>().HideBase();
					_amuletIcon.GetComponent<RectTransform>().localScale = GameManager.Ins.systemVariableMaster.ScreenInfomation.AmuletIconScale;
					GetImage(_panelGet).color = GameManager.Ins.systemVariableMaster.SystemColor.SystemAlphaZero;
					break;
				//マジックが付与された時の情報
				case EINFO_TYPE.ADD_MAGIC:
					
					// eMAGICID must exist in magicMaster; magic is read right away below.
					MAGIC.Magic magic = GameManager.Ins.magicMaster.MAGICs.Find(
						am => am.ID == infomationData.eMAGICID);
					
					
					
					MagicCommandManager.MagicViewData mgCommandViewData = new MagicCommandManager.MagicViewData();
					MagicSlotData magicSlotData = new MagicSlotData();

					
					// Magic whose power depends on MP shows a cost and max MP of 0; others show
					// MPCOST for both, so MPCOST 12 gives Cost 12 and CurrentMaxMp 12.
					if (magic.EMAGIC_POWER_CALC_KIND == EMAGIC_POWER_CALC_KIND.DAMAGE_BY_MP_VALUE) {
						mgCommandViewData.Cost = 0;
						mgCommandViewData.CurrentMaxMp = 0;

					}
					else {
						mgCommandViewData.Cost = magic.MPCOST;
						mgCommandViewData.CurrentMaxMp = magic.MPCOST;
					}
					mgCommandViewData.Magic  = magic;
					mgCommandViewData.magicSlotData = magicSlotData;
					mgCommandViewData.Value = UtilityManager.Ins.CalcBasePower(magic);
					mgCommandViewData.SortingOder= GameManager.Ins.systemVariableMaster.ScreenLibraryVariable.IconSortingOder;
					// The command view is parented to _panelGet and centred on it; the _panelGet
					// image is made transparent below so only the command shows.
					_magicCommand = Instantiate(_magicCommandPrefab);
					_magicCommand.GetComponent<MagicCommandManager>().Init(mgCommandViewData);
					_magicCommand.transform.SetParent(_panelGet.transform);
					_magicCommand.transform.localPosition = new Vector3(0,0);
					string magicTitle = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT,ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_INFO_ADD_MAGIC.ToString());
					format.format = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT,ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_INFO_ADD_MAGIC_DESC.ToString());
					// CHARA_NAME gets the localized magic name and VALUE gets the localized name
					// of the magic's eCHARAID.
					format.CHARA_NAME = UtilityManager.Ins.GetString_N(ESTRINGTABLE.INPUT,magic.ID.ToString());
					format.VALUE = UtilityManager.Ins.GetString_N(ESTRINGTABLE.INPUT,magic.eCHARAID.ToString());
					string magicDesc = UtilityManager.Ins.StringFormattingConv(format, false);
					GetTextMeshProUGUI(_TextMessage).text = magicTitle;
					GetTextMeshProUGUI(_TextDescription).text = magicDesc;
					GetImage(_panelGet).color = GameManager.Ins.systemVariableMaster.SystemColor.SystemAlphaZero;
					break;
				//ギルドが付与された時の情報
				case EINFO_TYPE.ADD_GUILD:
					GUILD.Guild guild = GameManager.Ins.guildMaster.Guilds.Find(
						am => am.ID == infomationData.eGUILDID);
					string guildTitle = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT,ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_INFO_ADD_GUILD.ToString());
					format.format = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT,ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_INFO_ADD_GUILD_DESC.ToString());
					format.CHARA_NAME = UtilityManager.Ins.GetString_N(ESTRINGTABLE.INPUT,guild.ID.ToString());
					string guildDesc = UtilityManager.Ins.StringFormattingConv(format, false);
					GetTextMeshProUGUI(_TextMessage).text = guildTitle;
					GetTextMeshProUGUI(_TextDescription).text = guildDesc;
					// Guild, quest, chara, difficulty and slot notices show their picture as the
					// _panelGet sprite, at the default alpha set by ClearMessage.
					GetImage(_panelGet).sprite = guild.ICON;
					break;
				//クエストが付与された時の情報
				case EINFO_TYPE.ADD_QUEST:
					QUEST.Quest quest = GameManager.Ins.questMaster.Quests.Find(
						dm => dm.ID == infomationData.qUESTID);
					// For quests the formatted text carrying the quest name becomes the title and
					// the description is fixed, where magic and guild format the description
					// instead.
					format.format = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT,ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_INFO_ADD_QUEST.ToString());
					format.CHARA_NAME = UtilityManager.Ins.GetString_N(ESTRINGTABLE.INPUT,infomationData.qUESTID.ToString());
					string questTitle = UtilityManager.Ins.StringFormattingConv(format, false);
					string questDesc = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT,ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_INFO_ADD_QUEST_DESC.ToString());
					GetTextMeshProUGUI(_TextMessage).text = questTitle;
					GetTextMeshProUGUI(_TextDescription).text = questDesc;
					GetImage(_panelGet).sprite = quest.QuestIcon;
					break;
				//キャラが付与された時の情報
				case EINFO_TYPE.ADD_CHARA:
					CHAR.Chara chara = GameManager.Ins.charaMaster.Charas.Find(
						ca => ca.ID == infomationData.eCHARAID);
					// Same layout as quests: the chara name goes into the formatted title, and the
					// description is a fixed string.
					format.format = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT,ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_INFO_ADD_CHARA.ToString());
					format.CHARA_NAME = UtilityManager.Ins.GetString_N(ESTRINGTABLE.INPUT,infomationData.eCHARAID.ToString());
					string charaTitle = UtilityManager.Ins.StringFormattingConv(format, false);
					string charaDesc = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT,ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_INFO_ADD_CHARA_DESC.ToString());
					GetTextMeshProUGUI(_TextMessage).text = charaTitle;
					GetTextMeshProUGUI(_TextDescription).text = charaDesc;
					GetImage(_panelGet).sprite = chara.IMGFACE;
					break;
				//難易度が追加された時の情報
				case EINFO_TYPE.ADD_DIFFICULTY:
					string difficultyTitle = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT,ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DIFFICUTY_INFO_TITLE.ToString());
					string difficultyDesc = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT,ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DIFFICUTY_INFO_DESC.ToString());
					GetTextMeshProUGUI(_TextMessage).text = difficultyTitle;
					GetTextMeshProUGUI(_TextDescription).text = difficultyDesc;
					GetImage(_panelGet).sprite = GameManager.Ins.systemVariableMaster.SystemImage.ImageQuestDifficultyIcon;
					break;
				//アミュレットスロットが追加された時の情報
				case EINFO_TYPE.ADD_AMULET_SLOT:
					string slotTitle = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT,ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_AMULET_SLOT_ADD_INFO.ToString());
					string slotDesc = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT,ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_AMULET_SLOT_ADD_DESC.ToString());
					GetTextMeshProUGUI(_TextMessage).text = slotTitle;
					GetTextMeshProUGUI(_TextDescription).text = slotDesc;
					// Resizes _panelGet to AmuletSlotIconSize to hold the slot image.
					_panelGet.GetComponent<RectTransform>().sizeDelta = GameManager.Ins.systemVariableMaster.ScreenInfomation.AmuletSlotIconSize;
					GetImage(_panelGet).sprite = GameManager.Ins.systemVariableMaster.SystemImage.ImageAmuletSlot;
					break;
			}
		}
		
		
		
		
		/// <summary>
		/// Resets the panel between notices: removes any amulet icon, clears the sprite and all
		/// three texts, and restores the default alpha that the amulet and magic cases lower.
		/// </summary>
		void ClearMessage() {
			if (_amuletIcon != null) {
				Destroy(_amuletIcon);
				_amuletIcon = null;
			}
			
			GetImage(_panelGet).sprite = null;
			GetTextMeshProUGUI(_TextMessage).text = "";
			
			GetTextMeshProUGUI(_TextDescription).text = "";
			GetTextMeshProUGUI(_TextMessageTitle).text = "";
			
			

			GetImage(_panelGet).color = GameManager.Ins.systemVariableMaster.SystemColor.SystemAlphaDefult;
		}

		/// <summary>
		/// Both helpers fetch the component on each call rather than caching it.
		/// </summary>
		TextMeshProUGUI GetTextMeshProUGUI(GameObject obj) {
			return obj.GetComponent<TextMeshProUGUI>();
		}
		Image GetImage(GameObject obj) {
			return obj.GetComponent<Image>();
		}

		/// <summary>
		/// Queued close: autosaves, runs the caller's end events if set, switches the shortcut
		/// screen to GUILD, then asks GameManager to close this screen.
		/// </summary>
		void CloseScreen() {
			// Runs after the queue has been drained by the removals in UpdateInfoMassage.
			GameManager.Ins.AutoSave(true);
			if (_infomationManager_In.EndEvent != null) {
				_infomationManager_In.EndEvent.Invoke();
			}
			if (_infomationManager_In.EndEvent_UI != null) {
				_infomationManager_In.EndEvent_UI.Invoke();
			}
			
			ShortCutUIManager.Ins.SetScreen(ESCREEN.GUILD);
			GameManager.Ins.CloseInfomationScreen();
		}	
		
		/// <summary>
		/// Like CloseScreen but without the autosave and the GUILD shortcut screen.
		/// </summary>
		void CloseScreenCut() {
			
			if (_infomationManager_In.EndEvent != null) {
				_infomationManager_In.EndEvent.Invoke();
			}
			if (_infomationManager_In.EndEvent_UI != null) {
				_infomationManager_In.EndEvent_UI.Invoke();
			}
			GameManager.Ins.CloseInfomationScreen();
		}	
		
		/// <summary>
		/// Replaces all shortcuts with one bottom-right "next" entry tied to _ButtonClose that
		/// advances the queue, then marks the shortcut screen as INFO.
		/// </summary>
		void SetShortCut() {
			//ショートカットの初期化
			ShortCutUIManager.Ins.ClearShortCut();
		
			ShortCutUIManager.Ins.SetConsole(_ButtonClose, ESHORTCUTLAYOUT.BOTTOM_R,
				UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT,ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_NEXT.ToString()),  false, false,"", false, false, false, 1.0f,
				()=> {
					NextMassageOpen();
				});
		
			ShortCutUIManager.Ins.SetScreen(ESCREEN.INFO);
		}
		/// <summary>
		/// As SetShortCut, except the entry closes through NextMassageOpenCut.
		/// </summary>
		void SetShortCutCut() {
			//ショートカットの初期化
			ShortCutUIManager.Ins.ClearShortCut();
			
			ShortCutUIManager.Ins.SetConsole(_ButtonClose, ESHORTCUTLAYOUT.BOTTOM_R,
				UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT,ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_NEXT.ToString()),  false, false,"", false, false, false, 1.0f,
				()=> {
					NextMassageOpenCut();
				});
		
			ShortCutUIManager.Ins.SetScreen(ESCREEN.INFO);
		}
	}

	/// <summary>
	/// One queued notice. eINFO selects which ID field is read: aMULETID for ADD_AMULET, eMAGICID,
	/// eGUILDID, qUESTID or eCHARAID for the others; the other ID fields are ignored for that type.
	/// </summary>
	public class InfomationData {
		public EINFO_TYPE eINFO;
		public AMULET.EAMULETID aMULETID;
		public CHAR.ECHARAID eCHARAID;
		public QUEST.EQUESTID qUESTID;
		public MAGIC.EMAGICID eMAGICID;
		public GUILD.EGUILDID eGUILDID;
		
		/// <summary>
		/// Chooses the heading; ACHIEVE also makes UpdateInfoMassage grant aMULETID in the save
		/// data.
		/// </summary>
		public EINFO_IN_TYPE eINFO_IN_TYPE;
	}
	
	//初期設定
	public class InfomationManager_In {
		/// <summary>
		/// Each event is invoked on close only if not null, EndEvent before EndEvent_UI.
		/// </summary>
		public UnityEvent EndEvent;
		public UnityEvent EndEvent_UI;
		/// <summary>
		/// Read only by the CutInitialized path.
		/// </summary>
		public AMULET.EAMULETID eAMULETID;
	}
	
	
}
