/*
 * Defines inspector-serializable settings for an item's magic effect: its type, main and sub
 * kinds, volume, effect object and wait.
 */
using ITEM;
using System.Collections.Generic;
using UnityEngine;

namespace MAGIC {
	[System.Serializable]
	public class ItemValue {
		public EITEM_CATEGORY EITEM_CATEGORY;
		/// <summary>
		/// Starts false, and VALUE starts at 0, until set.
		/// </summary>
		public bool FIXED_VALUE_FLG = false;
		public float VALUE = 0;
	}

	[System.Serializable]
	public class ItemMagic {
		[Header("魔法種別（回復などの文字の色に反映される為に適時設定すること）")]
		public MAGIC.EMAGICTYPE eMAGICTYPE;
		public EMAGICKIND MAIN_KIND;
		[Header("魔法の設定と同じ補助効果を設定（但しBUFF/DEBUFFの設定のメインはこちら）")]
		public List<MagicSubKindData> eMAGICKINDs;
		public VOLUMEPARM VOLUMEPARM;
		public GameObject FX;
		public float ITEM_EFFECT_WAIT = 1.0f;
	}

}
