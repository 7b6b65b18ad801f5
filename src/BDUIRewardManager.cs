/*
 * Makes this object's button open the reward screen over the dungeon UI.
 */
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using DG.Tweening;
using SYS;
using UnityEngine;
using UnityEngine.Events;

public class BDUIRewardManager : SingletonMonoBehaviour<BDUIRewardManager>
{
	public Button GetButton()
	{
		return gameObject.GetComponent<Button>();
	}

	public void Awake()
	{	
		// Click listeners are replaced through RemoveAllAndAddListener so that CallButton is the
		// handler.
		gameObject.GetComponent<Button>().RemoveAllAndAddListener(() => CallButton());
	}

	private void CallButton()	
	{
				// 報酬画面呼び出す。
		if (SingletonMonoBehaviour<GameManager>.Ins.GetRewardScreen() == null)
		{
			// Without a reward screen the click does nothing.
			return;
		}
		SingletonMonoBehaviour<GameManager>.Ins.OpenScreenTemp(COMDATA.ESCREEN.REWARD);
		// The selected object is read after OpenScreenTemp and passed to RewardOpen, along with an
		// event whose listener calls DungeonShourtCutControl(0).
		GameObject actionobj = EventSystem.current.currentSelectedGameObject;
		var rs = SingletonMonoBehaviour<GameManager>.Ins.GetRewardScreen().GetComponent<RewardManager>();
		SingletonMonoBehaviour<UtilityManager>.Ins.DungeonScreenControl(false, EUIOBJ.NONE);
		rs.gameObject.SetActive(true);			
		UnityEvent ev = new UnityEvent();
		ev.AddListener(() => {
			SingletonMonoBehaviour<UtilityManager>.Ins.DungeonShourtCutControl(0);
		});
		rs.RewardOpen(ev, actionobj);			
	}
}
