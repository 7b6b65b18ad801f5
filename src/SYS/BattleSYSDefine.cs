/*
 * Holds the tunable battle parameters as data-only classes. These cover timings and action-order
 * fluctuation for the battle manager, and effect prefabs, sound IDs and offsets for how actions
 * are shown. They also cover command drawing and input bindings, plus message and combo effect
 * positions. ScreenBattleVariable groups them into one object, and BCHARA wraps the action manager
 * settings. Several classes declare no fields and serialize as empty sections.
 */
using System.Collections.Generic;
using UnityEngine;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine.InputSystem;
namespace SYS
{
    [System.Serializable]
	public class BattleManagerVariable
	{
		[Header("start_1走り込み距離x軸の調整パラメータ(正の値で距離が遠く移動が早く、負の値で距離が短く移動が遅くなる)")]
		public float start_1_StartDistance_x;
        [Header("SPDによる行動順の揺らぎ有無フラグ)")]
        public bool ActionOrderFluctuationFlg;
        [Header("SPDによる行動順の揺らぎ上限)")]
        public float ActionOrderFluctuationMax;
        [Header("SPDによる行動順の揺らぎ下限)")]
        public float ActionOrderFluctuationMin;
        [Header("次のキャラのSelectActionが実行されときのカメラがフォーカスするまでの時間")]
        public float NextCharaFocusCameraDuration = 0.5f;

        [Header("WaveCounter演出待ち時間")]
        public float WaveCounterDelayTime = 0.5f;
        [Header("WAVEとWAV Eの間の待ち時間演出待ち時間")]
        public float WaveDelayTime = 0.5f;
        [Header("背景変更待ち時間")]
        public float BGDelayTime = 0.5f;
	}
    [System.Serializable]
    public class BCHARA 
    {
        public BattleActionManagerVariable BattleActionManagerVariable;
    }
	//battleactionmanager
	[System.Serializable]
	public class BattleActionManagerVariable
	{
		[Header("クリティカル演出量エフェクト")]
		public GameObject CriticalFx;
		[Header("クリティカル演出量エフェクト表示位置オフセット")]
		public Vector3 CriticalFxPosOffset;
		[Header("クリティカル演出量SE")]
		public AUDIO.ESE  CriticalSE;

		[Header("回避演出量エフェクト")]
		public GameObject DodgeFx;
		[Header("回避演出量エフェクト表示位置オフセット")]
		public Vector3 DodgeFxPosOffset;
		[Header("回避演出量SE")]
		public AUDIO.ESE  DodgeSE;

		[Header("デバフ防御エフェクト演出量エフェクト")]
		public GameObject DebuffBlockFx;
		[Header("デバフ防御エフェクト表示位置オフセット")]
		public Vector3 DebuffBlockPosOffset;
		[Header("デバフ防御SE")]
		public AUDIO.ESE  DebuffBlockSE;

		[Header("ギミック(待機中)エフェクト")]
        public GameObject GimmickChargeFx;
		[Header("ギミック発動(NG)予告エフェクト")]
        public GameObject GimmickFireFx;
		[Header("ギミック発動(NG)予告SE")]
        public AUDIO.ESE  GimmickFireSE;
		[Header("ギミックキャンセル(OK)エフェクト")]
        public GameObject GimmickCancelFx;
        [Header("ギミックキャンセル(OK)SE")]
		public AUDIO.ESE  GimmickCancelSE;

		[Header("アクションボタン押下時、キャラクター中心に生成")]
        public GameObject BAFX_ACTION;
		[Header("リロードボタン押下時、キャラクター中心に生成")]
        public GameObject BAFX_RELOAD;
		[Header("マジックチェイン発生時、キャラクター中心に生成")]
        public GameObject BAFX_CHAIN;
		[Header("ユニゾンチェイン発生時、キャラクター中心に生成")]
        public GameObject BAFX_UNISON;
		
        
		[Header("怪我ダメージエフェクト")]
        public GameObject InjuryFX;
        [Header("怪我ダメージエフェクト")]
        public GameObject ExtraActionFX;

        [Header("敵への接近時のキャラクター移動のdurationへの倍率(0.9で早く 1.1で遅くなる)")]
        public float DashMoveTime = 1.0f;
		[Header("通常ガードの防御倍率")]
        public float NomalGuardMag = 0.2f;
		[Header("バフデバフのPopText補正位置")]
        public float PopTextAjustY = 40.0f;
		[Header("バフデバフのPopText補正位置(重ねて表示する場合のずらすオフセット)")]
        public float PopTextAjustYNext = 20.0f;

		[Header("キャラが戻るまでの待ち時間(デバフを初期位置で発動させるために使用))")]
        public float BackWait = 0.5f;

		[Header("敵対象範囲エフェクト中心座標")]
        public Vector3 PosRangeEnemy = new Vector3(-215.0f,-10.0f,10.0f);
		[Header("味方対象範囲エフェクト中心座標")]
        public Vector3 PosRangePlayer =new Vector3(215.0f, -10.0f, 10.0f);

		[Header("プレイヤー行動時のソーティングオーダーデフォルト値")]
        public int PlayersortingOrderDef = 10;
		[Header("プレイヤー行動時のソーティングオーダー補正")]
        public int PlayersortingOrder = 11;
		[Header("マルチの雑魚のギミックターン")]
        public int  GimmickShortTurn = 2;
		[Header("ターン経過演出の待機フラグ")]
        public bool TurnEffectFuchiFlg;
		/// <summary>
		/// Initialized to an empty list, so new data never holds null here. It is a plain
		/// serialized list, so entries added during play stay in it until they are removed.
		/// </summary>
		[Header("再生中のターン経過演出")]
        public List<string> onFxList = new List<string>();
        

	}


	//DESCRIPTIONの詳細画面のパラメータ
	[System.Serializable]
	public class BDUIEnemyStausDetailPrefab
	{
	}
	//DESCRIPTIONの詳細画面のパラメータ
	[System.Serializable]
	public class BDUIStatusPrefab
	{
	}
	//DESCRIPTIONの詳細画面のパラメータ
	[System.Serializable]
	public class BuffDebuffPrefab
	{
	}
	//DESCRIPTIONの詳細画面のパラメータ
	[System.Serializable]
	public class BUIRashGaugePrefab
	{
		public Vector2 AdjustSIZE;
		public Vector3 AdjustPOS;
		public Vector3 GaugeScale;
		public float GaugeAdjustPOS;
	}
    [System.Serializable]
    public class BUICommandPrefab
    {
        
        /// <summary>
        /// DrawEase defaults to DOTween's OutQuad curve; DrawDuration 0.25 and DrawBetweenDuration
        /// 0.1 are the default draw timings.
        /// </summary>
        public Ease DrawEase = Ease.OutQuad;
        public float DrawBetweenDuration = 0.1f;
        public float DrawDuration = 0.25f;

        public Vector2 AdjustSIZE;
		public Vector3 AdjustPOS;
		public Vector3 CommandScale;
		public float CommandAdjustPOS;
        public Vector3 DeckPos;
        public GameObject FX_DECK_RELOAD;
        /// <summary>
        /// Sound effects here are lists of AUDIO.ESE values rather than a single ID, so one event
        /// can be given several entries, or none with an empty list.
        /// </summary>
        public List<AUDIO.ESE> DeckReloadSE;
        public GameObject FX_RELOAD_HAND;
        public List<AUDIO.ESE> ReloadSE;

        public GameObject FX_DRAW;
        public List<AUDIO.ESE> DrawSE;
        

        public GameObject FX_HP_RELOAD_CHARA;

        /// <summary>
        /// Input System action references, one short-press action and one long-press action for
        /// each of the four directions.
        /// </summary>
        public InputActionReference IAR_TOP;
        public InputActionReference IAR_RIGHT;
        public InputActionReference IAR_BOTTOM;
        public InputActionReference IAR_LEFT;
        public InputActionReference IAR_TOP_LONG;
        public InputActionReference IAR_RIGHT_LONG;
        public InputActionReference IAR_BOTTOM_LONG;
        public InputActionReference IAR_LEFT_LONG;

        public Vector3 AdjustIndicatorIconTOPLEFT;
        public Vector3 AdjustIndicatorIconRIGHTBOTTOM;

        /// <summary>
        /// The power-up and power-down sounds are AudioClip assets, unlike the AUDIO.ESE IDs used
        /// elsewhere in this class.
        /// </summary>
        public AudioClip COMMAND_POWER_UP_SE;
        public GameObject COMMAND_POWER_UP_FX;
        public AudioClip COMMAND_POWER_DOWN_SE;
        public GameObject COMMAND_POWER_DOWN_FX;
        public GameObject COMMAND_TURN_START_FX;

        public List<CommandFXAdjustPOS> commandFXAdjustPOs;
        [Header("ユニゾンチェインのダメージレート")]
        public List<float> UnisonDamageRate;
    }

	//バトルカウント表示のパラメータ 
	[System.Serializable]
	public class BUIHitCounter
	{

	}

	//バトル開始、エモート演出用吹き出し
	[System.Serializable]
	public class Fukidashi
	{
		public bool BattleFukidasiFlg;
		public Vector3 FukidashiPos;
	}

	//補助行動時メッセージ　戦闘中・ダンジョン問わず
	[System.Serializable]
	public class MessageAssistAction
	{
	}

	//通常行動時メッセージ画面・味方

	[System.Serializable]
	public class MessageBattleAction
	{
		public float MessagePosOffsetY;
		public float PreMoveMasagePlayerPos_X;
		public float MoveMasagePlayerPos_X;
		public float PreMoveMessageEnemyPos_X;
		public float MoveMessageEnemyPos_X;
	}

	//通常行動時メッセージ画面・敵

	[System.Serializable]
	public class MessageBattleActionEnemy
	{
		public Vector3 AdjustPOS;
	}

	//行動時メッセージ BOSS・雑魚　画面下部情報エリア

	[System.Serializable]
	public class MessageBattleInfo
	{
		public Vector3 AdjustPOS;
	}
	//ユニゾンコンボエフェクトパラメータ

	[System.Serializable]
	public class ComboEffect
	{
		public GameObject COMBO_HITFX_Prefab;
		public List<COMDATA.VolumeParm> COMBO_HIT_VolumeParms;
		public GameObject UNISON_COMBO_HITFX_Prefab;
		/// <summary>
		/// Regular and unison combo hits each pair a hit effect prefab with their own list of
		/// COMDATA.VolumeParm entries.
		/// </summary>
		public List<COMDATA.VolumeParm> UNISON_COMBO_HIT_VolumeParms;
	}
    
}
