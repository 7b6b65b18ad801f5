/*
 * Fills one behaviour-prediction icon from a BehaviorPredictionPanel_in. The number text is hidden
 * when Value is -1, the range marker follows RangeFlg, and the icon sprite and number colour come
 * from the magic's sprite and type. The input is kept for GetBehaviorPredictionPanel_In.
 */
using CHAR;
using MAGIC;
using UnityEngine;

namespace ICON
{
	public class BehaviorPredictionPanelManager : MonoBehaviour
	{
		[SerializeField]
		private GameObject _textNum;
		[SerializeField]
		private GameObject _imageIcon;
		[SerializeField]
		private GameObject _imageIconRange;

		private BehaviorPredictionPanel_in _behaviorPredictionPanel_In;

		public void Init(BehaviorPredictionPanel_in behaviorPredictionPanel_In)
		{
			_behaviorPredictionPanel_In = behaviorPredictionPanel_In;

			if(_behaviorPredictionPanel_In.Value == -1)
				_textNum.SetActive(false);
			else
				_textNum.GetComponent<TMPro.TextMeshProUGUI>().text = _behaviorPredictionPanel_In.Value.ToString();

			if(_behaviorPredictionPanel_In.RangeFlg)
				_imageIconRange.SetActive(true);
			else
				_imageIconRange.SetActive(false);

			_imageIcon.GetComponent<UnityEngine.UI.Image>().sprite = _behaviorPredictionPanel_In.MagicIcon;
			SingletonMonoBehaviour<UtilityManager>.Ins.SetFontColor(_behaviorPredictionPanel_In.eMAGICTYPE, _textNum);
		}

		public BehaviorPredictionPanel_in GetBehaviorPredictionPanel_In()
		{
			return _behaviorPredictionPanel_In;
		}
	}
	public class BehaviorPredictionPanel_in
	{
		public Sprite MagicIcon;
		public EMAGICTYPE eMAGICTYPE;
		/// <summary>
		/// -1 is the default and means no number is shown.
		/// </summary>
		public int Value = -1;
		public bool RangeFlg;
	}
}
