using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

namespace EV
{
	/// <summary>
	/// ROOMイベントマスター
	/// </summary>
	[UnityEngine.CreateAssetMenu(fileName = "RoomEvent", menuName = "Masters/RoomEvent", order = 0)]
	public class RoomEventMaster : UnityEngine.ScriptableObject
	{
        /// <summary>
        /// ルーム情報
        /// </summary>
        public List<RoomEvent> EVENTs = new List<RoomEvent>();
	}

    /// <summary>
    /// ルーム情報
    /// </summary>
    [System.Serializable]
    public class RoomEvent
    {
        /// <summary>
        /// ID
        /// </summary>
        public EV.EROOMTYPE ID;
        /// <summary>
        /// 名称
        /// </summary>
        public string NAME;
        /// <summary>
        /// クリア時実行するカットシーンのID CUTID_Noneならなにもなし
        /// </summary>
        public CUT.ECUTID CLEARCUTID;
        /// <summary>
        /// ROOMカラー
        /// </summary>
        public Color COLOR_PANEL_BASE = new Color();
        /// <summary>
        /// ROOMアイコン
        /// </summary>
        public Texture TEXTURE_PANEL_ICON = null;
        /// <summary>
        /// ROOMイベント開始エフェクト
        /// </summary>
        public GameObject EFFECT_BORN = null;
        /// <summary>
        /// ROOMイベント準備完了エフェクト
        /// </summary>
        public GameObject EFFECT_READY = null;
        /// <summary>
        /// ROOMイベント開始可能エフェクト
        /// </summary>
        public GameObject EFFECT_STOP = null;
        /// <summary>
        /// 消滅エフェクト
        /// </summary>
        public GameObject EFFECT_FADE = null;
        /// <summary>
        /// アニメフィック差し替え用アニメータ
        /// </summary>
        public RuntimeAnimatorController ROOM_ANIMATOR = null;

        /// <summary>
        /// ROOM設置ライフ。（捕まえたROOM一覧表示専用
        /// </summary>
        public int ROOMLIFEMAX;
        /// <summary>
        /// 一度生成された後一定ターン生成されない
        /// </summary>
        [Tooltip("0以外が指定されている場合、一度生成された後指定ターン数まで生成されない")]public int REGENERATIVETURN = 0;
        /// <summary>
        /// 同じ種類のROOMはスポーンしない
        /// </summary>
        [Tooltip("0以外が指定されている場合、指定された数以上は連続で配置されない")]
        public int PROHIBIT_CONSECUTIVE = 0;
        /// <summary>
        /// 最初の階層では発生させない
        /// </summary>
        public bool FIRST_TURN_NG = false;
        /// <summary>
        /// ２番目の階層では発生させない
        /// </summary>
        public bool SECOND_TURN_NG = false;
        /// <summary>
        /// カットシーンに渡す固定引数
        /// </summary>
        public int VALUE = 0;
        /// <summary>
        /// ROOM侵入時に実行するカットシーンID
        /// </summary>
        public CUT.ECUTID CUTID;
        /// <summary>
        /// 生成できるアイテムと確率
        /// </summary>
        public List<ItemData> ITEMs;
        /// <summary>
        /// ボスの部屋フラグ（行動不能ターンは最大数選択時生成されない）
        /// </summary>
        public bool ENDROOM = false;
    }
}
