using System;
using System.Collections.Generic;
using CHAR;
using DIFF;
using DUN;
using DUNGEON;
using DUNRANK;
using ENEMY;
using EV;
using QUEST;
using UnityEngine;


/// <summary>
/// データ残すために下のRoomDataに渡す
/// </summary>
[Serializable]
public class DungeonData
{
	//プレイヤーのデータ
	public List<CharaData> charaDatas;

	//続きから始める時の現在地
	public int CurrentFloor;

	//途中から始められるための現在地
	public Vector2 CurrentPos = Vector2.zero;

	//パーティーの行動ポイント
	public int DP;

	//使用しているお守り
	public List<AmuletData> currentAmulet;

	// 歩数 歩数
	public int StepCount;

	public int CurrentLantan;

	public int StepTotalCount;
	
	//戦闘時の計略時間
	public Time Strategytime;

	//Turn制限
	public int Currentturn;
	
	//どの階層か
	public List<RoomData> RoomDatas;
	
	//データ転送用
	public EDUNGEONID eDUNGEONID;

	public int CurrentWave;

	//どのクエストか
	public EQUESTID qUESTID;

	//バトルだけのクエストか何かクエストにするか
	public EQUESTTYPE eQUESTTYPE;

	//中身
	public QuestDetails QuestDetails;

	// 今歩いた経路
	public List<Vector2> TrailPos = new();
	
	// 歩いてきた経路
	public List<Vector2> HistoryPos = new();

	public List<EnemyData> currentBattleEnemy;

	public List<DPointCountr> dPoints = new();
	public EROOMTYPE CURRENT_ROOMTYPE;

	//ベルゼブブ戦の扉の座標
	public Vector2 FloorBossPos;

	public bool BattleLantanUseFlg;

	public List<SaveRoomEvent> SaveRoomEvents = new();

	//ランタンの交換数
	public int LanternCnvNum;

	//イベント回収のために使用する難易度
	public EDEFFID eDEFFID;

	// 過去用 どの道の交換所　交換所に要求されるイベント　Eventセンター 点線不出現用
	public List<EROOMTYPE> eROOMTYPEs = new();

	//確保用　サブ　どの道が交換所か
	public EROOMCONNECT eROOMCONNECT;

	//開始ポイント
	public EROOMCONNECT eDIRECTION;

	//確保用　サブ　横1以外こないときは１　無い時は０
	public int SelectCost = 1;

	public RewardSaveResume rewardSaveResume;
	public CutScrreenSave cutScrreenSave;
	public NgRoomType ProhibitConsecutive;

	/// <summary>
	/// Shallow copy: lists and other reference-type fields stay shared, so editing a list in the
	/// copy changes the original too.
	/// </summary>
	public DungeonData Clone()
	{
		return (DungeonData)MemberwiseClone();
	}
}

/// <summary>
/// A room type paired with an index, stored in DungeonData.SaveRoomEvents.
/// </summary>
[Serializable]
public class SaveRoomEvent
{
	public EROOMTYPE eROOMTYPE;

	public int PreIndex;
}
