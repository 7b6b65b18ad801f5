using UnityEngine;

/// <summary>
/// One entry on sale in the shop cut scene: its button, what it sells and at what price.
/// ORG_BUYC keeps the price before amulet effects, BUYC the price shown and paid.
/// </summary>
public class SaleData
{
	public GameObject Obj;
	public Sprite Icon;
	public ESHOPLIST TYPE;
	public int ID;
	public int SHOPPOS;
	public bool SOLDOUT;
	public int BUYC;
	public int ORG_BUYC;
	public int Num;

	public ITEM.Item Item;
	public AMULET.Amulet Amulet;
	public LA.Lacrima Lacrima;
	public MAGIC.MagicSlotData magicSlotData;

	public ShopData shopData;
	public string name;
	public string Description;
	public CHAR.ECHARAID eCHARAID;

	/// <summary>
	/// Marks the sale sold out, and its entry (the one of its slot) in the room's shopData, from
	/// which the sale list is built again when the shop is entered again.
	/// </summary>
	public void SetSoldOut()
	{
		SOLDOUT = true;
		switch (TYPE)
		{
			case ESHOPLIST.ITEM: shopData.ITEMIDs.Find(it => it.SHOPPOS == SHOPPOS).SOLDOUT = true; break;
			case ESHOPLIST.AMULET: shopData.AMULETIDs.Find(it => it.SHOPPOS == SHOPPOS).SOLDOUT = true; break;
			case ESHOPLIST.LACRIMA: shopData.LACRIMAIDs.Find(it => it.SHOPPOS == SHOPPOS).SOLDOUT = true; break;
		}
	}
}
