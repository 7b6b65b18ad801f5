using TMPro;
using UnityEngine;

/// <summary>
/// クエスト受注: shows the quest about to be taken.
/// </summary>
public class QuestOrderManager : MonoBehaviour
{
	[SerializeField] GameObject _textQuestName;

	QUEST.Quest _quest;

	public void Init(QUEST.EQUESTID eQUESTID)
	{
		_quest = SingletonMonoBehaviour<GameManager>.Ins.questMaster.Quests.Find(qu => qu.ID == eQUESTID);
		_textQuestName.GetComponent<TextMeshProUGUI>().text = _quest.NAME;
	}
}
