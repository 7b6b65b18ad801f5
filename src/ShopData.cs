using System;
using System.Collections.Generic;

/// <summary>
/// A shop room's stock, drawn once by DungeonRoomManager.ShopLottery and kept in the room's
/// RoomData so a return visit shows the same goods. Not [Serializable]: Unity's serializer would
/// make a map master's rooms carry an empty stock instead of null, and the draw would never run.
/// </summary>
public class ShopData
{
	public List<ItemShopData> ITEMIDs = new List<ItemShopData>();
	public List<AmuletShopData> AMULETIDs = new List<AmuletShopData>();
	public List<LacrimaShopData> LACRIMAIDs = new List<LacrimaShopData>();
	public List<MagicShopData> eMAGICIDs = new List<MagicShopData>();
}

/// <summary>
/// 道具の品物。SHOPPOS is the slot (0 to 5) it was drawn for.
/// </summary>
[Serializable]
public class ItemShopData
{
	public ITEM.EITEMID ID;
	public int SHOPPOS;
	public bool SOLDOUT;
	public int Num;
}

/// <summary>
/// 護石の品物
/// </summary>
[Serializable]
public class AmuletShopData
{
	public AMULET.EAMULETID ID;
	public int SHOPPOS;
	public bool SOLDOUT;
}

/// <summary>
/// ラクリマの品物
/// </summary>
[Serializable]
public class LacrimaShopData
{
	public LA.ELACRIMAID ID;
	public int SHOPPOS;
	public bool SOLDOUT;
	public int Num;
}

/// <summary>
/// 魔法の品物
/// </summary>
[Serializable]
public class MagicShopData
{
	public MAGIC.EMAGICID ID;
	public int SHOPPOS;
	public bool SOLDOUT;
}

/// <summary>
/// One kind of goods in the shop lottery: its draw weight and how many the table asks for.
/// </summary>
public class ShopListChoice
{
	public ESHOPLIST eSHOPLIST;
	public float Prob;
	public int Num;
}
