/*
 * Defines the shop master asset, a ScriptableObject holding a list of ShopTable entries. Each
 * entry is keyed by an ESHOPTABLEID and groups one probability table per goods category. Every
 * category table inherits the draw-rate fields of TableProb and adds its own list of per-entry
 * rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cysharp.Threading.Tasks;
using SYS;
namespace SHOP
{
	[CreateAssetMenu(fileName = "ShopTable", menuName = "Masters/ShopTable", order = 0)]
	public class ShopTableMaster : ScriptableObject
	{
		public List<ShopTable> SHOPTABLES = new List<ShopTable>();
	}
    [System.Serializable]
	public class ShopTable
	{

		public ESHOPTABLEID ID;
		public ItemShopTable itemShopTable;
		public AmuletShopTable amuletShopTable;
		public LacrimaShopTable lacrimaShopTable;
		public MagicShopTable magicShopTable;
    	public ShopTable Clone()
        {
            // MemberwiseClone makes a shallow copy, so the clone shares the same four category
            // table objects with the original; editing their lists through the copy also changes
            // the master asset's data.
            return (ShopTable)MemberwiseClone();
        }
    }
    [System.Serializable]
	public class MagicShopTable : TableProb
	{
		public List<MAGICPROB> mAGICPROBs;
	}
    [System.Serializable]
	public class AmuletShopTable : TableProb
	{
		public List<AMULETROB> aMULETROBs;
	}
    [System.Serializable]
	public class LacrimaShopTable : TableProb
	{
		public List<LACRIMAPROB> lACRIMAPROBs;
	}
	[System.Serializable]
	public class ItemShopTable :TableProb
	{
		public List<ITEMPROB> iTEMPROBs;
	}
	[System.Serializable]
	public class TableProb
	{
		[Header("抽選確率(-1,0-10f) (※-1の場合は確率は別テーブルの参照)")]
        [Range(-1f,10f)]
		public float TBLEPROB = -1;
		[Header("意味なし)")]
        [Range(0,6)]
		public int NUM = 1;
	}
	[System.Serializable]
	public class ITEMPROB :ShopIndividualProb
	{
        public ITEM.EITEMID ID;
	}

	[System.Serializable]
	public class LACRIMAPROB :ShopIndividualProb
	{
        public LA.ELACRIMAID ID;
	}

}
