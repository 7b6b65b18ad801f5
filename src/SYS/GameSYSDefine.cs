/*
 * Supplies lookup tables and screen parameter groups. TextMassage holds lists that pair enum
 * values with display strings, and also with icons for ability and amulet types.
 * ScreenBattleVariable gathers every battle parameter class into one serialized object. The
 * reward, select-magic and gimmick classes add lot probabilities, easing curves and wait times.
 */
using System.Collections.Generic;
using UnityEngine;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace SYS
{
    [System.Serializable]
	public class TextMassage
	{
		/// <summary>
		/// Each list is a sequence of pairs rather than a dictionary; nothing here stops a value
		/// from appearing twice or not at all.
		/// </summary>
		public List<TEXTINDEX_EVALUTYPE> TEXTINDEX_EVALUTYPEs;
		public List<TEXTINDEX_MAGIC_SUB_KIND> TEXTINDEX_MAGIC_SUB_KINDs;
		public List<TEXTINDEX_MAGICTYPE> TEXTINDEX_MAGICTYPEs;
		public List<TEXTINDEX_ELEMENT> TEXTINDEX_ELEMENTs;
		public List<TEXTINDEX_ECRUSH> TEXTINDEX_ECRUSHes;
		public List<TEXTINDEX_ASSISTPROB> TEXTINDEX_ASSISTPROBs;
		public List<TEXTINDEX_ABILITY_CATEGORY> TEXTINDEX_ABILITY_CATEGORYs;
		public List<TEXTINDEX_ABILITY_TYPE> TEXTINDEX_ABILITY_TYPEs;
        public List<TEXTINDEX_AMULET_TYPE> TEXTINDEX_AMULET_TYPEs;


	}

	[System.Serializable]
	public class TEXTINDEX_ABILITY_CATEGORY
	{
		public ABILITY.EABILITYCATEGORY eABILITYCATEGORY;
		public string STR;
	}
	[System.Serializable]
	public class TEXTINDEX_ABILITY_TYPE
	{
		public ABILITY.EABILITYTYPE eABILITYTYPE;
		public Sprite ICON;
		public string STR;
	}

	[System.Serializable]
	public class TEXTINDEX_AMULET_CATEGORY
	{
		public AMULET.EAMULETCATEGORY eAMULETCATEGORY;
		public string STR;
	}
	[System.Serializable]
	public class TEXTINDEX_AMULET_TYPE
	{
		public AMULET.EAMULETYTYPE eAMULETTYTYPE;
		public Sprite ICON;
		public string STR;
	}

	[System.Serializable]
	public class TEXTINDEX_EVALUTYPE
	{
		public COMDATA.EVALUTYPE eVALUTYPE;
		public string STR;
	}

	[System.Serializable]
	public class TEXTINDEX_MAGIC_SUB_KIND
	{
		public MAGIC.EMAGIC_SUB_KIND eMAGIC_SUB_KIND;
		public string STR;
	}
	[System.Serializable]
	public class TEXTINDEX_MAGICTYPE
	{
		public MAGIC.EMAGICTYPE eMAGICTYPE;
		public string STR;
	}
	[System.Serializable]
	public class TEXTINDEX_ELEMENT
	{
		public COMDATA.EELEMENT eLEMENT;
		public string STR;
	}
	[System.Serializable]
	public class TEXTINDEX_ECRUSH
	{
		public COMDATA.ECRUSH eCRUSH;
		public string STR;
	}
	[System.Serializable]
	public class TEXTINDEX_ASSISTPROB
	{
		public MAGIC.EASSISTPROB eASSISTPROB;
		public string STR;
	}


	
	//battleinfo
	//MagicControl()を使用した座標演出に使用するパラメータ
	[System.Serializable]
	public class ScreenBattleVariable
	{
		public BattleManagerVariable battleManagerVariable;
		public BCHARA BCHARA;
		public BDUIEnemyStausDetailPrefab BDUIEnemyStausDetailPrefab;
		public BDUIStatusPrefab BDUIStatusPrefab;
		public BuffDebuffPrefab BuffDebuffPrefab;
		public BUICommandPrefab BUICommandPrefab;
		public BUIRashGaugePrefab BUIRashGaugePrefab;
		public BUIHitCounter BUIHitCounter;
		public Fukidashi Fukidashi;
		public MessageAssistAction MessageAssistAction;
		public MessageBattleAction MessageBattleAction;
		public MessageBattleActionEnemy MessageBattleActionEnemy;
		public MessageBattleInfo MessageBattleInfo;
		public ComboEffect ComboEffect;
		/// <summary>
		/// A render-pipeline VolumeProfile asset referenced directly, rather than through
		/// COMDATA.VolumeParm lists like the combo and item effects.
		/// </summary>
		public VolumeProfile BattleProfile;
		public GimmickVarivable gimmickVarivable;
	}
	
	[System.Serializable]
	public class CommandFXAdjustPOS
	{
		public COMDATA.COMMANDID ID;
        public Vector3 POS;
	}	

	//screenselectitem
	//魔法とアイテムとの比較画面のパラメータ
	[System.Serializable]
	public class ScreenRewardVariable
	{
		public CustomOrderInLayerPrm customOrderInLayerPrm;
        public List<QUEST.RarityLot> rarityLots;
        /// <summary>
        /// Each SystemLotProb pairs a QUEST.ELOT value with a float PROB; nothing here normalizes
        /// the weights or requires them to sum to 1.
        /// </summary>
        public List<SystemLotProb> systemLotProbs;
        public float WaitCloseScreen = 1;
	}
	[System.Serializable]
	public class SystemLotProb
	{
        public QUEST.ELOT eLOT;
		public float PROB;
	}	
	//screenselectmagic
	//魔法とアイテムとの比較画面のパラメータ
	[System.Serializable]
	public class ScreenSelectMagicVariable
	{
		public int MagicDelMin = 6;
        public float EffectWait;
        public Ease MoveIconEase;
	}
    [System.Serializable]
    public class GimmickVarivable
    {
        public Vector3 POS;
        /// <summary>
        /// Defaults to DOTween's InQuart curve with a wait of 1; serialized values override both.
        /// </summary>
        public Ease eASE = Ease.InQuart;
        public float WaitTime = 1;
    }
}
