/*
 * Shows text in a description panel. IconDiscription sets free text and can first size the panel
 * to fit it. StatusDescription builds the text from a character's non-zero buff and debuff
 * percentages.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BDUIDescriptionBoxManager : MonoBehaviour
{
	[SerializeField]
	private GameObject _panelBackGround;

	[SerializeField]
	private GameObject _textDescription;

	private GameManager _gameManager;

	private SYS.SystemVariableMaster _systemVariableMaster;

	private void Awake()
	{
		// Found by object name, so a GameObject named "GameManager" must exist when this component
		// wakes.
		_gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		_systemVariableMaster = _gameManager.systemVariableMaster;
	}

	public void IconDiscription(string descriptionText, bool resize = true)
	{
		if (resize)
		{
			ResizingTextBox(descriptionText);
		}
		_textDescription.GetComponent<TextMeshProUGUI>().text = "";
		_textDescription.GetComponent<TextMeshProUGUI>().text = descriptionText;
	}

	/// <summary>
	/// Height is 15 per row, where rows is the newline count plus one row per 10 characters, using
	/// integer division. Width stays 125. For example, 25 characters with one newline give 1 + 2 =
	/// 3 rows and a height of 45; an empty string gives a height of 0.
	/// </summary>
	private void ResizingTextBox(string descriptiontext)
	{
		int height = 0;
		int rows = CountOf(descriptiontext, "\n");
		int length = descriptiontext.Length;
		if (length != 0)
		{
			rows += length / 10;
		}
		height = rows * 15;
		_panelBackGround.GetComponent<RectTransform>().sizeDelta = new Vector2(125f, height);
		_textDescription.GetComponent<RectTransform>().sizeDelta = new Vector2(125f, height);
	}

	/// <summary>
	/// Sums the counts of non-overlapping occurrences of each search string. Each search resumes
	/// just past the end of the previous match.
	/// </summary>
	private static int CountOf(string target, params string[] strArray)
	{
		int count = 0;
		foreach (string value in strArray)
		{
			int index = target.IndexOf(value, 0);
			while (index != -1)
			{
				count++;
				index = target.IndexOf(value, index + value.Length);
			}
		}
		return count;
	}

	/// <summary>
	/// Each of ATK, DEF, SPD and LUC is added as "label:value%" on its own line only when it is
	/// non-zero. For example, ATK 10 and SPD -5 give two lines, and all zero leaves the text empty.
	/// The panel is not resized here.
	/// </summary>
	public void StatusDescription(CHAR.CharaData charaData)
	{
		int num = 0;
		string text = "";
		num = SingletonMonoBehaviour<UtilityManager>.Ins.CalcBuffDebuff(charaData, BU.EVALUTYPE_BUFFDEBUFF.ATK);
		if (num != 0)
		{
			text = text + SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ATK) + ":" + num + "%\n";
			num = 0;
		}
		num = SingletonMonoBehaviour<UtilityManager>.Ins.CalcBuffDebuff(charaData, BU.EVALUTYPE_BUFFDEBUFF.DEF);
		if (num != 0)
		{
			text = text + SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DEF) + ":" + num + "%\n";
			num = 0;
		}
		num = SingletonMonoBehaviour<UtilityManager>.Ins.CalcBuffDebuff(charaData, BU.EVALUTYPE_BUFFDEBUFF.SPD);
		if (num != 0)
		{
			text = text + SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SPD) + ":" + num + "%\n";
			num = 0;
		}
		num = SingletonMonoBehaviour<UtilityManager>.Ins.CalcBuffDebuff(charaData, BU.EVALUTYPE_BUFFDEBUFF.LUC);
		if (num != 0)
		{
			text = text + SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_LUC) + ":" + num + "%\n";
			num = 0;
		}
		_textDescription.GetComponent<TextMeshProUGUI>().text = "";
		_textDescription.GetComponent<TextMeshProUGUI>().text = text;
	}
}
