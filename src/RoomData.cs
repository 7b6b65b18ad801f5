using System;
using System.Collections.Generic;
using EV;
using TE;
using UnityEngine;

/// <summary>
/// One room of a dungeon floor. Id is the room's place on the floor grid; neighbours sit at
/// (±60, ±30) from it. Kept in DungeonData.RoomDatas and in the map master's layouts.
/// </summary>
[Serializable]
public class RoomData
{
	//部屋の座標（ID）
	public Vector2 Id;

	//プレイヤーから見た描画位置
	public Vector2 DrawPos;

	//描画中の部屋オブジェクト
	public GameObject RoomObj;

	//接続している部屋
	public List<ConnectRoom> connectRooms = new List<ConnectRoom>();

	//部屋のイベント
	public EROOMTYPE eROOMTYPE;

	//ショップの品揃え（抽選前はnull）
	public ShopData ShopData;

	//描画済みか
	public bool DrawFlag;

	//部屋タイプと経路が設定済みか
	public bool RoomPreConfiguredFlg;

	//見た部屋か
	public bool LookedFlg;

	//環境効果
	public E_TERRAIN_ID e_TERRAIN_ID;

	public int Roomlife;

	/// <summary>
	/// Copies the room with its own list of links, so changes to the copy leave the original
	/// (for example a map master's layout) as it was.
	/// </summary>
	public RoomData Clone()
	{
		RoomData roomData = (RoomData)MemberwiseClone();
		roomData.connectRooms = new List<ConnectRoom>(connectRooms);
		return roomData;
	}
}

/// <summary>
/// A link from a room to its neighbour in one direction.
/// </summary>
[Serializable]
public class ConnectRoom
{
	//接続の方角
	public EROOMCONNECT eROOMCONNECT;

	//接続先の部屋ID
	public Vector2 ConnectRoomid;
}
