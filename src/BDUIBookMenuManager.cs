/*
 * Opens and closes the book menu from its button. Opening records the selected UI object, plays
 * the open animation and opens a rest screen with two callbacks. One callback fully closes the
 * menu; the other only restores the selection and the saved UI states. MenuStatusFlg makes a
 * repeated open or close do nothing, and in battle the button opens the battle manager's menu
 * instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BDUIBookMenuManager : MonoBehaviour
{
	private GameObject _prevSelectedObj;

	[SerializeField]
	private GameObject _lacrima;

	public bool MenuStatusFlg { get; set; }

	private void Awake()
	{
		// Bound once in Awake, so each click of this object's Button goes to OpenBookMenu.
		GetComponent<Button>().RemoveAllAndAddListener(delegate
		{
			OpenBookMenu();
		});
	}

	public void CloseBookMenu()
	{
		// Only an open menu can close. The flag is cleared below, so a second call returns here.
		if (!MenuStatusFlg)
		{
			return;
		}
		SaveData saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
		if (SingletonMonoBehaviour<GameManager>.Ins.GetScreenBattle() != null)
		{
			SingletonMonoBehaviour<BDUIManager>.Ins.SetBDUIBattleScreen();
		}
		else
		{
			SingletonMonoBehaviour<BDUIManager>.Ins.SetBDUIDungeonScreen(saveData.currentDungeon.qUESTID);
		}
		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_CLOSE);
		MenuStatusFlg = false;
		// Earlier triggers are cleared before the new one is set, so a pending "open" trigger
		// cannot fire after "close".
		SingletonMonoBehaviour<UtilityManager>.Ins.ResetTriggers(base.gameObject.GetComponent<Animator>());
		base.gameObject.GetComponent<Animator>().SetTrigger("close");
		if (SingletonMonoBehaviour<GameManager>.Ins.GetCutScreen() != null)
		{
			SingletonMonoBehaviour<GameManager>.Ins.GetCutScreen().GetComponent<CutSceneManager>().IsShopAndUpdate();
		}
	}

	/// <summary>
	/// Runs as the rest screen's mode-change callback. It restores shortcut control and the
	/// selection saved in OpenBookMenu but leaves MenuStatusFlg set.
	/// </summary>
	public void CloseBookMenuUI()
	{
		SingletonMonoBehaviour<UtilityManager>.Ins.DungeonShourtCutControl(1);
		EventSystem.current.SetSelectedGameObject(_prevSelectedObj);
	}

	public void OpenBookMenu()
	{
		// In battle, the battle menu opens instead and MenuStatusFlg is not touched.
		if (SingletonMonoBehaviour<GameManager>.Ins.GetScreenBattle() != null)
		{
			SingletonMonoBehaviour<BattleManager>.Ins.OpenMenu();
			return;
		}
		if (MenuStatusFlg)
		{
			return;
		}
		_prevSelectedObj = EventSystem.current.currentSelectedGameObject;
		SingletonMonoBehaviour<UtilityManager>.Ins.DungeonScreenControl(false);
		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_OPEN);
		MenuStatusFlg = true;
		SingletonMonoBehaviour<UtilityManager>.Ins.ResetTriggers(base.gameObject.GetComponent<Animator>());
		base.gameObject.GetComponent<Animator>().SetTrigger("open");
		RestManager.RestViewData restViewData = new RestManager.RestViewData();
		QUEST.Quest quest = SingletonMonoBehaviour<GameManager>.Ins.questMaster.Quests.Find((QUEST.Quest qa) => qa.ID == SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().currentDungeon.qUESTID);
		restViewData.CharaDatas = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().charaDatas;
		bool num = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemPrm.DungeonMenuRestOpenFlg;
		bool flag = quest.eQUESTTYPE == QUEST.EQUESTTYPE.SOLO || quest.eQUESTTYPE == QUEST.EQUESTTYPE.MUGEN;
		restViewData.PARENTSCREEN = COMDATA.ESCREEN.DUGEON;
		UnityEvent restEvent = new UnityEvent();
		UnityEvent changeModeEvent = new UnityEvent();
		restEvent.AddListener(delegate
		{
			CloseBookMenu();
		});
		changeModeEvent.AddListener(delegate
		{
			CloseBookMenuUI();
		});
		Dictionary<EUIOBJ, GameObject> uiObjects = new Dictionary<EUIOBJ, GameObject>();
		Dictionary<EUIOBJ, bool> uiObjectStates = new Dictionary<EUIOBJ, bool>();
		// Edit mode needs both the system flag and a SOLO or MUGEN quest. For example, the flag
		// set with any other quest type gives view mode.
		if (num && flag)
		{
			restViewData.ViewMode = RestManager.EVIEW_MODE.EDITMODE;
		}
		else
		{
			restViewData.ViewMode = RestManager.EVIEW_MODE.VIEWMODE;
		}
		// The dictionaries filled here are captured by the listener below, so the same saved
		// states are restored when the mode-change event fires. That listener was added after the
		// CloseBookMenuUI one, so it runs second.
		SingletonMonoBehaviour<BDUIManager>.Ins.SaveUIObjectStates(uiObjects, uiObjectStates);
		changeModeEvent.AddListener(delegate
		{
			SingletonMonoBehaviour<BDUIManager>.Ins.RestoreUIObjectStates(uiObjects, uiObjectStates);
		});
		restViewData.qUESTTYPE = quest.eQUESTTYPE;
		restViewData.EndEvent = restEvent;
		restViewData.EndEvent_UI = changeModeEvent;
		SingletonMonoBehaviour<GameManager>.Ins.OpenRestScreen(restViewData);
	}
}
