/*
 * Declares the story sequence master asset, a list of StorySeq records that each tie a story ID to
 * a cut, a list of conditions, an address, a quest and a flag for opening the guild screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cysharp.Threading.Tasks;
using SYS;
namespace SSEQ
{
	[CreateAssetMenu(fileName = "StorySeqMaster", menuName = "Masters/StorySeqMaster", order = 0)]
	public class StorySeqMaster : ScriptableObject
	{

		public List<StorySeq> STORYSEQS = new List<StorySeq>();
	}
	[System.Serializable]
	public class StorySeq
	{
		public ESTORYID ID;
		public string DESCRIPTION;

		public CUT.ECUTID eCUTID;
		public List<StoryCondition> CONDITIONs;
		public CUT.EADDRES eADDRES;
		public QUEST.EQUESTID QUESTID;
		public bool OpenGuildScreenFlg = false;
	}

	[System.Serializable]
	public class StoryCondition
	{
		public ECONDITION_TYPE eCONDITION;
		public CUT.ECUTID eCUTID;
		public QUEST.EQUESTID eQUEST;
		public CHAR.ECHARAID eCHARAID;

	}

}
