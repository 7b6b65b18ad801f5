/*
 * Serializable quest entry: quest id, talk skip, difficulty and per-floor data, where mapindex and
 * BossIndex default to -1.
 */
using System.Collections.Generic;
using DIFF;
using QUEST;

[System.Serializable]
public class QuestEntryData
{
	public EQUESTID ID;
	
	public bool TalkSkip;
	public List<FloorData> floorDatas = new();
	
	public EDEFFID eDEFFID;

	/// <summary>
	/// Shallow copy, so floorDatas is shared with the original.
	/// </summary>
	public QuestEntryData Clone()
	{
		return (QuestEntryData)MemberwiseClone();
	}
}

[System.Serializable]
public class FloorData
{
	public int FloorNum;

	public int mapindex = -1;
	public int BossIndex = -1;
}
