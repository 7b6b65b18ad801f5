/*
 * Collects inspector-tuned layout, color, timing and sorting-order values for the battle and
 * dungeon UI screens as plain serializable classes. ScreenBDUIVariable gathers one instance of
 * each panel's settings so that a single field can hold them all. Unity serializes these classes
 * inline, so field initializers act as the defaults for newly created data. BattleZoomVariable
 * holds camera zoom limits and smoothing values, grouped into default, current, "One" and pan
 * sets.
 */
using System.Collections.Generic;
using UnityEngine;
using Cysharp.Threading.Tasks;
using DG.Tweening;


namespace SYS
{
	[System.Serializable]
	public class ScreenBDUIVariable
	{
		public BDUIMenu bDUIMenuVariable;
        public BDUINavigationVariable bDUINavigation;
		public BDUILantanVariable bDUILantanVariable;
		public BDUIItemVariable bDUIItem;
		public BDUILacrimaVariable BDUILacrimaVariable;
		public BDUISystemMessageVariable BDUISystemMessage;
		public BDUIStatusVariable BDUISystemStatus;
		public BUIActionOrderListVariable BUIActionOrderListVariable;
        public DefaultOrderInLayerPrm DefaultOrderInLayerPrm;
    }
	
	
    [System.Serializable]
	public class BDUIMenu
	{
		public Vector3 MenuSubPos = new Vector3(800.0f,-160.0f,0.0f);
    }

    /// <summary>
    /// Adds no fields, so it carries exactly the DefaultOrderInLayerPrm values and defaults. It is
    /// the type used for the item panel's statusOpen and statusClose sets and for the reward
    /// screen's order set.
    /// </summary>
    [System.Serializable]
	public class CustomOrderInLayerPrm : DefaultOrderInLayerPrm
	{
	}

    [System.Serializable]
	public class SystemStatusIcon
	{
		public COMDATA.EVALUTYPE ID;
		public CHAR.ECHARAID CHARAID;
		public Sprite ICONIMAGE;
	}
	[System.Serializable]
	public class SystemMagicTypeIcon
	{
		public MAGIC.EMAGICTYPE ID;
		public Sprite ICONIMAGE;
	}
	[System.Serializable]
	public class DefaultOrderInLayerPrm
	{
        /// <summary>
        /// Sorting orders, where a higher value draws on top. Base HUD elements share 50 and
        /// overlays sit above them: the blackout filter and character status at 52, items at 53,
        /// and lacrima and system messages at 54. A system message therefore stays above the item
        /// panel.
        /// </summary>
        public int BUIHitCounter = 50;
        public int BDUIDungeonInfo = 50;
		public int BDUIAmulet = 50;
        public int BDUI_ButtonOPTION =50;
        public int BDUI_Button_MENU = 50;
		public int BDUIJewel= 50;
		public int BDUIEnemyStausDetail= 50;
        public int BUIActionOrderList=50;
        public int BUIWaveCounter=50;


        public  int PanelBlackOut=52;//メニューのフィルター画面ソーティングオーダー
        public  int BDUICharaStatus=52;//キャラクターステータスのソーティングオーダー
        public  int BDUIItem=53;//アイテムのソーティングオーダー
        public  int BDUILacrima=54;//ラクリマ画面のソーティングオーダー
        public  int BDUISystemMessage=54;//システムメッセージ画面のソーティングオーダー
        public int BDUILantan=50;//バトルのソーティングオーダー
        public int BDUIRewardBOX=52;//バトルのソーティングオーダー
    }




	//画面上部の行動順リスト
	[System.Serializable]
	public class BUIActionOrderListVariable
	{
		public float OrderObjectYPosOffset;
	}
	//システムメッセージ画面

	[System.Serializable]
	public class BDUISystemMessageVariable
	{
		public Vector3 MessagePos;
		public Vector3 WarnMessageOffsetPos;
		public float textSizeNomal;
		public float textSizeWarning;
		public Color ColorNomal;
		public Color ColorWarning;
	}

    [System.Serializable]
	public class BDUINavigationVariable
	{

        [Header("詳細モードのアミュレットのオーダー") ]
        public int AmuletOrder;

    }

	//ランタン画面

	[System.Serializable]
	public class BDUILantanVariable
	{
        [Header("ランタンアビリティ解放条件)") ]
        public CUT.ECUTID OpenLantanAbility;
	}
	//ステータスパネル

	[System.Serializable]
	public class BDUIStatusVariable
	{
        public Vector3 TextPosOffset; 
	}
	//アイテム画面

	[System.Serializable]
	public class BDUIItemVariable
	{
        public Color ColorGrayScale;
        public Color ColorDefault;
		public float DungeonFontSize;
		public float BattleFontSize;
		public Color ColorUseItemHpHeal;
		public Color ColorUseItemMpHeal;
		public Color ColorUseItemDamage;
        public List<COMDATA.VolumeParm> VolumeParmsItemEffectDungeon;
        
        public Vector3 DiscriptionBoxPos;
        public float itemBagStartWidthOffset;
        public float itemWidth;
        public float itemBagHight;
        public Vector3 itemTrashBoxOpenPos; 
        public Vector3 itemTrashBoxClosePos;

        /// <summary>
        /// Two full sorting-order sets for the item panel, one for the closed status view and one
        /// for the open one. Each set starts from the DefaultOrderInLayerPrm defaults until edited.
        /// </summary>
        public CustomOrderInLayerPrm statusClose;
        
        public CustomOrderInLayerPrm statusOpen;
	}
	//ラクリマ画面

	[System.Serializable]
	public class BDUILacrimaVariable
	{
		public Vector3 LacrimaObjPos = new Vector3(506.0f, -123.0f, 0.0f);
        public float ViewPosY;
		public float ViewPosY_Offset;
		public float ViewPosX;
		public float ViewPosX_Right;
		public float ViewPosXDefault;
		public float CountWaiteTime;
		public float MoveWaitTime;
		public float MoveRigetWaitTime;
	}

	//ズームシステムのパラメータ
	[System.Serializable]
	public class BattleZoomVariable
	{

		public float DefaultOffsetX;

		public float DefaultOffsetY;

		public float DefaultMaxZoomOutAmount = 3;

		public float DefaultMaxZoomInAmount = 3;

		public float DefaultZoomInSmoothness =0.1f;

		public float DefaultZoomOutSmoothness = 0.1f;

		public float DefaultZoomOutBorder = 0.6f;

		public float DefaultZoomInBorder = 0.2f;


		/// <summary>
		/// Current zoom limits, kept separate from the Default* set above. The suffixed variants
		/// step the zoom-in limit down from 3 through 2.9, 2.8 and 2.0 to 1.0 for _LAV.
		/// </summary>
		public float MaxZoomOutAmount =3;

		public float MaxZoomInAmount = 3;
		public float MaxZoomInAmount_L = 2.9f;
		public float MaxZoomInAmount_LL = 2.8f;
		public float MaxZoomInAmount_XLL =2.0f;
		public float MaxZoomInAmount_LAV =1.0f;

		public float ZoomInSmoothness =0.1f;

		public float ZoomOutSmoothness = 0.1f;

		public float MaxZoomOutAmountOne = 1;

		public float MaxZoomInAmountOne = 4;

		public float ZoomInSmoothnessOne =0.1f;

		public float ZoomOutSmoothnessOne = 0.1f;

		public float ZoomOutBorderPan = 0.6f;

		public float ZoomInBorderPan = 0.2f;

		public float MaxZoomOutAmountPan = 2;

		public float MaxZoomInAmountPan = 2;

		public float ZoomInSmoothnessPan =0.1f;

		public float ZoomOutSmoothnessPan = 0.1f;

		public float BattleCameraOffsetX = 0.1f;

		public float BattleCameraOffsetY = 0.25f;

		/// <summary>
		/// The per-suffix vertical camera offsets rise from 0.25 for _S and _M to 0.9 for _LAV.
		/// They use the same suffixes as the zoom-in limits above.
		/// </summary>
		public float BattleCameraOffsetY_S = 0.25f;
		public float BattleCameraOffsetY_M = 0.25f;
		public float BattleCameraOffsetY_L =0.4f;
		public float BattleCameraOffsetY_LL = 0.5f;
		public float BattleCameraOffsetY_XLL = 0.6f;
		public float BattleCameraOffsetY_LAV =0.9f;

	}
}
