/*
 * Serializable layout of quest posters on two floors, with each entry pairing a quest ID with a
 * position, plus a flag that allows posters to be flipped or rehung.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QUEST
{
    [Serializable]
    public class QuestData
    {
        public const int MaxQuestNum = 6;
        public List<QestPosterData> FloorF1 = new List<QestPosterData>();
        public List<QestPosterData> FloorF2 = new List<QestPosterData>();
        //ポスターをひっくり返す、外しなおせるかのフラグ
        public bool QuestReCleateFlg = true;
    }
    [Serializable]
    public class QestPosterData
    {
        public EQUESTID eQUESTID;
        public int QUESTPOS;
    }
}
