/*
 * Records one cleared quest run: the quest, the clear time, play time, battle count, party and a
 * clear flag.
 */
using System;
using System.Collections.Generic;
using CHAR;
using QUEST;

public class ClearQuestData 
{
	//ClearDataに渡す用
	public int ClearInfoID;
	const int CLEARMAX = 30;

	public DateTime ClearTime;

	public float PlayTime;

	public int BattleNum;

	public List<CharaData> charaData = new();

	public EQUESTID eQUESTID;
	
	public bool ClearFlg;
}
