/*
 * Shows an achievement notice with a title, icon and name, then fades it out and destroys it.
 * Awake caches the system variable master, and Init relies on that cache: it fills the texts and
 * sprite, then starts the fade.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CALBETEC;
using SYS;

namespace GBOARD {
	//実績解除アイコン
	public class GimmickBoardManager : MonoBehaviour
	{
		
		[SerializeField] private GameObject _textAchiveTitle = default;
		[SerializeField] private GameObject _textName = default;
		[SerializeField] private GameObject _Icon = default;
		
		SystemVariableMaster _systemVariable;
		
		private void Awake() {
			_systemVariable = GameManager.Ins.systemVariableMaster;
		}

		public void Init(GimmickBoardManager_In viewData) {
			
			Debug.Log("GimmickBoardManager Init()");
			_textAchiveTitle.GetComponent<TextMeshProUGUI>().text = viewData.Title;
			_Icon.GetComponent<Image>().sprite = viewData.Icon;
			_textName.GetComponent<TextMeshProUGUI>().text = viewData.Name;
			
			if (GameManager.Ins.LANG ==  COMDATA.ELANG.THAI) {
				_textName.GetComponent<TextMeshProUGUI>().fontSizeMax = 11;
				_textName.GetComponent<TextMeshProUGUI>().lineSpacing = -30f;
			}
			// Fades this object's CanvasGroup to 0 over WaitTime with the configured ease, then
			// destroys the whole notice object.
			base.gameObject.GetComponent<CanvasGroup>().DOFade(
				0f, _systemVariable.AchieveVarivable.WaitTime
			).SetEase(_systemVariable.AchieveVarivable.eASE).OnComplete(()=> {
				Destroy(base.gameObject);
			});
		}
		
	}
	public class GimmickBoardManager_In {
		public Sprite Icon;
		public string Title;
		public string Name;

	}
}
