/*
 * Serializable configuration types that quest and dungeon masters are built from: room encounter
 * and reward settings, follow-up events, unlock conditions, shop steps, floor-type probabilities
 * and room or terrain replacements. Most are plain field holders edited in the Unity Inspector,
 * with their Header text as labels. Their behavior lies in the copy helpers, Reward.Clone,
 * RewardData.Clone and the NextFloorProb copy constructor, and in the reward-type predicates on
 * RewardData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CUT;

namespace QUEST
{
	[System.Serializable]
	public class QuestRoomTypeDetails
	{
		[Header("部屋の種類)")]
		public EV.EROOMTYPE eROOMTYPE;
		[Header("部屋の出現割合（ランダムMAPだけ有効）)")]
		public int ROOMSPROB;
		[Header("部屋の中で入手可能なリワード情報)")]
		public Reward DROPREWARD;
		[Header("魔法入手確率制御")]
		public RewardMagicDiff rewardMagicDiff;
		[Header("部屋の中で発生させるカットシーン情報)")]
		public List<EventCut> EventCuts;
        /// <summary>
        /// EnemyGroupMaster.SetQuestEncount clears and fills this list for normal-battle rooms.
        /// </summary>
        [Header("エンカウントし得る敵のリスト)")]
        public List<EnemyGroupData> ENEMYGROUPDATAs;
		[Header("（未使用）初回のみイベント後に再生するカットID")]
		public ECUTID FIRSTONLY_CUT;
	}

	[System.Serializable]
	public class QuestNextEvent
	{
		public ECUTID EVENTCUTID;
		public ENEMY.EENEMYID eNEMYID;
		public int NEXTFLOOR = -1;
		public bool NEXTFLG;
		public int ADD_LANTANN_NUM;
		public ECUTID EVENTCUTID_FIRST;
		public ECUTID EVENTCUTID_FIRST_SUB;
		public List<QuestNextEventChara> EVENTCUTID_CHARA_FIRSTs;
	}
	[System.Serializable]
	public class QuestNextEventChara
	{
		public CHAR.ECHARAID eCHARAID;
		public ECUTID FIRSTCUTID;
	}

	[System.Serializable]
	public class QuestCondition
	{
		public ECONDITIONTYPE eCONDITIONTYPE;
		public EQUESTID COMPeQUESTID;
		public ECUTID COMPeCUTID;
		public int value;
	}

	[System.Serializable]
	public class Reward
	{
		public int REWARDNUMMAX;
		public eRewardType eRewardType;
		public List<RewardProbTable> REWARD_PROB_TABLE;
		public bool ReplaceCard;
		public bool MugenIncrease;
		public List<RewardData> REWARD_DATA;

		/// <summary>
		/// Gives an independent REWARD_DATA list by cloning each RewardData. REWARD_PROB_TABLE is
		/// only a new list holding the same RewardProbTable objects, so changing an entry's PROB or
		/// SPACE through the clone also changes it in the source.
		/// </summary>
		public Reward Clone()
        {
			Reward ret = new Reward();
			ret.REWARDNUMMAX = REWARDNUMMAX;
			ret.eRewardType = eRewardType;
			ret.REWARD_PROB_TABLE = new List<RewardProbTable>(REWARD_PROB_TABLE);
			ret.REWARD_DATA = new List<RewardData>();
			ret.ReplaceCard = ReplaceCard;
			ret.MugenIncrease = MugenIncrease;
			foreach (RewardData data in REWARD_DATA)
			{
				ret.REWARD_DATA.Add(data.Clone());
			}
			return ret;
		}
	}

	[System.Serializable]
	public class DungeonShop
    {
		public int Step;
		public SHOP.ESHOPTABLEID eSHOPTABLEID;
    }

    [System.Serializable]
    public class RewardProbTable
    {
        public EREWARDTYPE eREWARDTYPE;
        public float PROB;
        public int SPACE;
    }

    [System.Serializable]
    public class RewardData
    {
		public EREWARDTYPE eREWARDTYPE;
		public float PROB;
		public bool NO_DUPLICATION;
		public ITEM.EITEMID eITEMID;
		public LA.ELACRIMAID eLACRIMAID;		
        public List<MAGIC.EMAGICID> eMAGICIDs = new List<MAGIC.EMAGICID>();
		public AMULET.EAMULETID eAMULETID;
		public ABILITY.EABILITID eABILITID;
		public COMDATA.EVALUTYPE_STATUS EVALUTYPE_STATUS;

		public int NUMMAX;
		public int NUMMIN;
		public int NUM;

		/// <summary>
		/// Field-by-field copy; eMAGICIDs gets a new list, and since its elements are enum values,
		/// the clone's magic ids are fully separate from the source.
		/// </summary>
		public RewardData Clone()
        {
			return new RewardData
			{
				eREWARDTYPE = eREWARDTYPE,
				PROB = PROB,
				NO_DUPLICATION = NO_DUPLICATION,
				NUMMAX = NUMMAX,
				NUMMIN = NUMMIN,
				NUM = NUM,
				eITEMID = eITEMID,
				eLACRIMAID = eLACRIMAID,
				eMAGICIDs = new List<MAGIC.EMAGICID>(eMAGICIDs),
				eAMULETID = eAMULETID,
				eABILITID = eABILITID,
				EVALUTYPE_STATUS = EVALUTYPE_STATUS
			};
		}



		/// <summary>
		/// True only for JEWEL, LACRIMA, AMULET and ABILITY; every other type, including ITEM and
		/// MAGIC, returns false.
		/// </summary>
		bool IsEnable_NUM()
        {
			switch(eREWARDTYPE)
            {
				case EREWARDTYPE.JEWEL:
				case EREWARDTYPE.LACRIMA:
				case EREWARDTYPE.AMULET:
				case EREWARDTYPE.ABILITY:
					return true;
            }
			return false;
        }

		/// <summary>
		/// Each single-type predicate from here on tests eREWARDTYPE against one distinct type, so
		/// at most one of them is true for a given reward; IsEnable_NUM overlaps with the LACRIMA
		/// and AMULET checks.
		/// </summary>
		bool IsEnable_ITEM()
        {
			if(eREWARDTYPE == EREWARDTYPE.ITEM)
            {
				return true;
            }
			return false;
        }
		bool IsEnable_LACRIMA()
        {
			if (eREWARDTYPE == EREWARDTYPE.LACRIMA)
			{
				return true;
			}
			return false;
		}
		bool IsEnable_MAGIC()
        {
			if (eREWARDTYPE == EREWARDTYPE.MAGIC)
			{
				return true;
			}
			return false;
		}
		bool IsEnable_AMULET()
        {
			if (eREWARDTYPE == EREWARDTYPE.AMULET)
			{
				return true;
			}
			return false;
		}
		bool IsEnable_SKILL()
        {
			if (eREWARDTYPE == EREWARDTYPE.SKILL)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Returns false for every reward type.
		/// </summary>
		bool IsEnable_HIDDEN()
		{
			return false;
		}

		bool IsEnable_STATUS()
        {
			if (eREWARDTYPE == EREWARDTYPE.STATUS)
			{
				return true;
			}
			return false;
		}



	}

    [System.Serializable]
    public class QuestReward
    {
        public EREWARDTYPE eREWARDTYPE;
		public int JEWEL;	
		public CHAR.ECHARAID REWARDCHARID;
		public List<ItemData> ITEMs;
	}


	[System.Serializable]
	public class RewardMagicDiff
	{
		public List<MAGIC.EMAGICID> NOT_REWARDs;
        public List<RarityLot> RARITY_Lots;
        public List<MagicLot> MAGIC_Lots;
	}


	[System.Serializable]
	public class DungeonSelectPrm
    {
		[Header("フロアの種類")]
		public DS.E_DUNGEON_FLOOR_TYPE CURRENT_FLOOR_TYPE;
		[Header("フロア内の部屋の種類の置き換え用リスト")]
		public List<FloorRoomChange> FLOOR_ROOM_CHANGE_PRMS;
		[Header("フロア内の部屋に適応する地形効果リスト")]
		public List<TerrainRoomChange> TERRAIN_ROOM_CHANGE_PRMS;
		[Header("フロアの変更用のMAPID")]
		public List<MAPDATA.MAPID> CHANGE_MAP_IDs;
        [Header("元の部屋の変更機能を有効にするかどうかのフラグ")]
        public bool ENABLE_ORIGINAL_ROOM_CHANGE;
        [Header("次の扉の出現確率")]
        public List<NextFloorProb> NEXT_FLOOR_PROBs;
	}

    [System.Serializable]
    public class NextFloorProb
    {
        [Header("フロアの種類")]
        public DS.E_DUNGEON_FLOOR_TYPE e_DUNGEON_TYPE;
        [Header("フロアの抽選確率")]
        public float PROBABILITY;

        /// <summary>
        /// Copies both fields from another instance; a null other throws on the first read.
        /// </summary>
        public NextFloorProb(NextFloorProb other)
        {
            e_DUNGEON_TYPE = other.e_DUNGEON_TYPE;
            PROBABILITY = other.PROBABILITY;
        }
    }



    [System.Serializable]
	public class FloorRoomChange
	{
		[Header("変更前の部屋の種類")]
		public EV.EROOMTYPE BASETYPE;
		[Header("変更後の部屋の種類")]
		public EV.EROOMTYPE CHANGE_TYPE;
		[Header("変更する数 -1 で全体化")]
		public int NUM;
    }

    [System.Serializable]
    public class TerrainRoomChange
	{
        [Header("変更前の部屋の種類")]
        public EV.EROOMTYPE BASETYPE;
        [Header("地形効果適応数 DungeonVariable TERRAIN_ENABLE_ROOM_TYPE を設定している場合に適応")]
        public int NUM;
		[Header("適応する地形効果")]
		public TE.E_TERRAIN_ID e_TERRAIN_ID;
    }


	[System.Serializable]
	public class RarityLot
	{
		public MAGIC.ERARITY RARITY;	
		public ELOT eLOT;
		/// <summary>
		/// HideInInspector keeps PROB out of the Inspector while it stays serialized, so RARITY and
		/// eLOT are the fields edited there.
		/// </summary>
		[HideInInspector]
		public float PROB;
	}
    [System.Serializable]
    public class MagicLot
    {
        public MAGIC.EMAGICID MAGICID;      
        public ELOT eLOT;
        /// <summary>
        /// As in RarityLot, PROB is hidden from the Inspector but still serialized.
        /// </summary>
        [HideInInspector]
        public float PROB;
    }
}
