using System.Collections.Generic;
using QUEST;

/// <summary>
/// Keeps each quest's entry settings (difficulty, talk skip, the maps and bosses drawn per floor)
/// in the save data, one entry per quest.
/// </summary>
public class QuestEntryDataManager : SingletonMonoBehaviour<QuestEntryDataManager>
{
	/// <summary>
	/// The stored entry of that quest, or null when the quest has none yet.
	/// </summary>
	public QuestEntryData GetQuestEntryData(EQUESTID eQUESTID)
	{
		return GetQuestEntryDatas().Find(qe => qe.ID == eQUESTID);
	}

	/// <summary>
	/// Stores the entry, replacing the one already kept for the same quest.
	/// </summary>
	public void SetQuestEntryData(QuestEntryData questEntryData)
	{
		List<QuestEntryData> questEntryDatas = GetQuestEntryDatas();
		int index = questEntryDatas.FindIndex(qe => qe.ID == questEntryData.ID);
		if (index == -1)
		{
			questEntryDatas.Add(questEntryData);
		}
		else
		{
			questEntryDatas[index] = questEntryData;
		}
	}

	List<QuestEntryData> GetQuestEntryDatas()
	{
		return SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().questEntryDatas;
	}
}
