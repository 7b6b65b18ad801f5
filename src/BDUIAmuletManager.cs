/*
 * Spawns one icon per amulet under a content object, keeps the icons in a list, and shows a
 * description board for an amulet when its icon is hovered, described or selected. AddAmulet
 * creates and wires each icon. SetTouchAmulet and SetNavigate switch the icons between selectable
 * and not selectable. OpenNavigate rebinds the icons and hands navigation to the dungeon or
 * cut-scene manager. TouchAmulet reads the amulet back from the icon's view data, so an icon must
 * have passed through AddAmulet's Init before it is touched.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BDUIAmuletManager : SingletonMonoBehaviour<BDUIAmuletManager>
{
	[SerializeField]
	private GameObject _amluletContent;

	[SerializeField]
	private GameObject _amuletIconPrefab;

	/// <summary>
	/// Icons in the order they were created. OpenNavigate indexes into this list by position, so
	/// index n is the n-th amulet added.
	/// </summary>
	private List<GameObject> _amuletIcons = new List<GameObject>();

	private int _currentLantern;

	private SaveData _saveData;

	private void Awake()
	{
	}

	public void AddAmulet(AmuletData amuletData)
	{
		GameObject obj = Object.Instantiate(_amuletIconPrefab);
		_amuletIcons.Add(obj);
		obj.transform.SetParent(_amluletContent.transform);
		// SetParent keeps the world transform by default, which can rescale the icon to offset the
		// parent's scale. Resetting the local scale to 1 makes the icon follow the content's scale
		// instead.
		obj.transform.localScale = new Vector3(1f, 1f, 1f);
		AMURETICON.AmuletIconViewData amuletIconViewData = new AMURETICON.AmuletIconViewData();
		amuletIconViewData.No = amuletData.Slot;
		amuletIconViewData.AmuletData = SingletonMonoBehaviour<GameManager>.Ins.amuletMaster.Amulets.Find((AMULET.Amulet amu) => amu.ID == amuletData.eAMULETID);
		amuletIconViewData.eVIEW_MODE = EVIEW_MODE.VIEWMODE;
		AMULET.Amulet amulet = SingletonMonoBehaviour<GameManager>.Ins.amuletMaster.Amulets.Find((AMULET.Amulet a) => a.ID == amuletData.eAMULETID);
		// Only the first value's type is checked. RESURRECTION and HPHEAL_PER amulets start
		// inactive, and any other type keeps the view data's default Active value.
		if (amulet.AMULETVALUES != null && amulet.AMULETVALUES.Count > 0)
		{
			AMULET.EAMULETYTYPE eAMULETYTYPE = amulet.AMULETVALUES[0].eAMULETYTYPE;
			if (eAMULETYTYPE == AMULET.EAMULETYTYPE.RESURRECTION || eAMULETYTYPE == AMULET.EAMULETYTYPE.HPHEAL_PER)
			{
				amuletIconViewData.Active = false;
			}
		}
		obj.GetComponent<AMURETICON.AmuletIconManager>().Init(amuletIconViewData);
		obj.GetComponent<AMURETICON.AmuletIconManager>().EarnedView(effect: true);
		// Object.Destroy takes effect at the end of the frame, after which long-press handling no
		// longer acts on this icon.
		Object.Destroy(obj.GetComponent<LongPressButtonManager>());
		// The description listener shows the board without moving the selection pointer, because
		// showPointer is false. Its second callback removes the board.
		SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDescription(obj, delegate
		{
			TouchAmulet(obj, showPointer: false);
		}, delegate
		{
			SingletonMonoBehaviour<UtilityManager>.Ins.DelDescriptionBoard();
		});
		obj.GetComponent<AMURETICON.AmuletIconManager>().HideBase();
		// Hover enter and exit handlers are added only outside the tutorial. During the tutorial
		// the icon still answers the description listener above.
		if (!SingletonMonoBehaviour<UtilityManager>.Ins.IsTutorial())
		{
			SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(obj, delegate
			{
				TouchAmulet(obj, showPointer: false);
			});
			SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointerExit(obj, delegate
			{
				ExitAmulet();
			});
		}
	}

	/// <summary>
	/// ret is the index of the amulet to focus and must be valid for _amuletIcons. The method reads
	/// the top of the screen stack, which is its last entry. On the dungeon or cut screen it
	/// rebinds every icon's select to TouchAmulet with the pointer shown, opens navigation there
	/// and touches icon ret. On any other screen it does nothing.
	/// </summary>
	private void OpenNavigate(int ret)
	{
		switch (SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs[SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs.Count - 1])
		{
		case COMDATA.ESCREEN.DUGEON:
			// Each foreach iteration has its own amuletIcon variable, so each delegate touches its
			// own icon rather than the last one in the list.
			foreach (GameObject amuletIcon in _amuletIcons)
			{
				amuletIcon.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(delegate
				{
					TouchAmulet(amuletIcon);
				});
			}
			SingletonMonoBehaviour<DUNGEON.DungeonManager>.Ins.OpenBDUINavigate(ret);
			TouchAmulet(_amuletIcons[ret]);
			break;
		case COMDATA.ESCREEN.CUT:
			foreach (GameObject amuletIcon in _amuletIcons)
			{
				amuletIcon.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(delegate
				{
					TouchAmulet(amuletIcon);
				});
			}
			SingletonMonoBehaviour<GameManager>.Ins.GetCutScreen().GetComponent<CutSceneManager>().OpenBDUINavigate(ret);
			TouchAmulet(_amuletIcons[ret]);
			break;
		}
	}

	public void SetTouchAmulet()
	{
		// Turns per-icon selection back on and binds select to TouchAmulet with the pointer shown.
		// SetNavigate undoes both.
		foreach (GameObject amuletIcon in _amuletIcons)
		{
			amuletIcon.GetComponent<CustomButton>().EnableIndividualOnSelect(enable: true);
			amuletIcon.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(delegate
			{
				TouchAmulet(amuletIcon);
			});
		}
	}

	/// <summary>
	/// Strips the select listeners and turns off per-icon selection, so the icons stop reacting to
	/// select until SetTouchAmulet runs again.
	/// </summary>
	public void SetNavigate()
	{
		int num = 0;
		foreach (GameObject amuletIcon in _amuletIcons)
		{
			amuletIcon.GetComponent<CustomButton>().RemoveAllListenerOnSelect();
			amuletIcon.GetComponent<CustomButton>().EnableIndividualOnSelect(enable: false);
			num++;
		}
	}

	public void ExitAmulet()
	{
		SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
		SingletonMonoBehaviour<UtilityManager>.Ins.DelDescriptionBoard();
	}

	/// <summary>
	/// showPointer is true on the navigation and select paths and false for the hover and
	/// description callbacks set up in AddAmulet. When false, the existing pointers are left where
	/// they are.
	/// </summary>
	public void TouchAmulet(GameObject obj, bool showPointer = true)
	{
		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.SELECT);
		if (showPointer)
		{
			SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointerMain();
			SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
			SingletonMonoBehaviour<UtilityManager>.Ins.SetPointer(obj, 20f, 20f, fromSelf: false, selectSE: false, selectVibe: false, selfparent: true);
		}
		// The amulet comes from the icon's view data, which AddAmulet set, not from a new master
		// lookup.
		AMULET.Amulet amuletData = obj.GetComponent<AMURETICON.AmuletIconManager>().AmuletIconView.AmuletData;
		string amuletName = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, amuletData.ID.ToString());
		Debug.Log("Call TouchAmulet" + amuletName);
		string desc = "";
		// A MAGIC_CHANGE amulet gets "-" + the changed magic's name + "-". If INSTANT_FLG is set,
		// that text is overwritten: RESURRECTION or HPHEAL_PER amulets get the DONE text and any
		// other type gets the ACTIVE text. An amulet with no values keeps desc empty.
		if (amuletData.AMULETVALUES.Count > 0)
		{
			if (amuletData.AMULETVALUES[0].eAMULETYTYPE == AMULET.EAMULETYTYPE.MAGIC_CHANGE)
			{
				desc = "-" + SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, amuletData.AMULETVALUES[0].MagicChange.ChangeMagic.ToString()) + "-";
			}
			if (amuletData.INSTANT_FLG)
			{
				AMULET.EAMULETYTYPE eAMULETYTYPE = amuletData.AMULETVALUES[0].eAMULETYTYPE;
				if (eAMULETYTYPE == AMULET.EAMULETYTYPE.RESURRECTION || eAMULETYTYPE == AMULET.EAMULETYTYPE.HPHEAL_PER)
				{
					desc = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_AMULET_DONE.ToString());
				}
				else
				{
					desc = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_AMULET_ACTIVE.ToString());
				}
			}
		}
		string effect = SingletonMonoBehaviour<UtilityManager>.Ins.MakeAmuletEffect(amuletData);
		string episode = SingletonMonoBehaviour<UtilityManager>.Ins.MakeVolumeAndEpisode(amuletData.SOURCE_VOLUME, amuletData.SOURCE_OTHER_FLG, amuletData.SOURCE_EPISODE, amuletData.SOURCE_EPISODE_STRING);
		DBOARD.DescriptionBoardViewData descriptionBoardViewData = new DBOARD.DescriptionBoardViewData();
		descriptionBoardViewData.Type = COMDATA.EBOARD.AMULET_MULTI;
		descriptionBoardViewData.Name = amuletName;
		descriptionBoardViewData.Desc = desc;
		descriptionBoardViewData.Effect = effect;
		descriptionBoardViewData.EffectColor = SingletonMonoBehaviour<UtilityManager>.Ins.MakeAmuletEffectColor(amuletData);
		descriptionBoardViewData.Episode = episode;
		descriptionBoardViewData.Amulet = amuletData;
		// The board is placed on the BDUI screen at the bottom-left board position from the system
		// variables.
		SingletonMonoBehaviour<UtilityManager>.Ins.SetDescriptionBoard(descriptionBoardViewData, SingletonMonoBehaviour<GameManager>.Ins.GetScreenBDUI(), SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.Utility.BOARD_BOTTOMLEFT);
	}

	/// <summary>
	/// Each icon's sorting override and navigation mode are set from the same flag, so the two
	/// always change together.
	/// </summary>
	public void SetSortingOveride(bool flg)
	{
		_amuletIcons.ForEach(delegate(GameObject a)
		{
			a.GetComponent<AMURETICON.AmuletIconManager>().SetSortingOveride(flg);
			a.GetComponent<AMURETICON.AmuletIconManager>().SetNaviMode(flg);
		});
	}

	public List<GameObject> GetAmuletObjects()
	{
		// Returns the live list, not a copy. A caller that adds or removes entries changes what
		// OpenNavigate and the other loops here iterate over.
		return _amuletIcons;
	}
}
