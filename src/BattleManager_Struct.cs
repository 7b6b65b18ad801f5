/*
 * Data types for the battle manager. BattleManager_In holds one battle's setup: enemy groups,
 * flags, cut-in and stage events, and overrides. ReStart reads enemyGroup for each wave and writes
 * OVERIDE_DUNGEONID when a wave names a background. TARGETLIST holds per-target values.
 * EnemyMagicProb pairs an enemy action with a probability range.
 */
using DUN;
using ENEMY;
using UnityEngine;
using UnityEngine.Localization.Settings;
using CUT;
using SYS;
using UnityEngine.Events;
using ABILITY;
using AM;
using COMDATA;
using MAGIC;
using UnityEngine.UI;

public class BattleManager_In
{
    /// <summary>
    /// Its eNEMYGROUPs list is indexed by the wave count in ReStart to pick the next wave's group.
    /// </summary>
    public EnemyGroupData enemyGroup = null;

    public AUDIO.EBGM BackUpBGM = AUDIO.EBGM.EBGM_0;

    /// <summary>
    /// チュートリアルで敵を一体づつ出す演出
    /// </summary>
    public GameObject WakeUpObject = null;

    /// <summary>
    /// カットシーン
    /// </summary>
    public bool CutSceneFlg = false;

    /// <summary>
    /// ボス戦闘フラグ
    /// </summary>
    public bool BossBattleFlg = false;

    /// <summary>
    /// 戦闘前の強制イベントなし
    /// </summary>
    public bool NotChange = false;

    /// <summary>
    /// ダンジョンオーバーライド
    /// </summary>
    public DUN.EDUNGEONID OVERIDE_DUNGEONID = 0;

    /// <summary>
    /// 中断情報から戦闘をスタートするフラグ
    /// </summary>
    public bool ResumeFlg = false;

    /// <summary>
    /// チュートリアル処理分岐用
    /// </summary>
    public bool TutorialFlg = false;

    public ECUTINTEXTTIMING eCUTINTEXTTIMING;

    public ECUTID eCUTID;

    //スクリーンショットモード
    public bool DebugScreenShotMode;
    public ScreenShotData screenShot;

    //チュートリアルの時に動いたりしないようにするエフェクト用
    public bool BattleWaveCountFlg;

    /// <summary>
    /// 戦闘勝利後のリザルトをスキップして帰る
    /// </summary>
    public bool ResultSkip;

    //戦闘画面起動・終了時に勝手に起動するやつ,
    //ステージ固有のイベントで呼び出すイベント
    public UnityEvent WinEvent = new UnityEvent();
    public UnityEvent EscapeEvent = new UnityEvent();
    public UnityEvent LoseEvent = new UnityEvent();
    
    //仮実装 ステージ固有の処理 戦いが終わったら特定のカードを手札に加えておく
    public MAGIC.EMAGICID TMP_ADD_CARD;

    /// <summary>
    /// Defaults to the enum's zero value unless set.
    /// </summary>
    public TE.E_TERRAIN_ID E_TERRAIN_ID = 0;
}

public class TARGETLIST
{
    public int SEQ;
    public int HP;
    public float HPper;
    public float HATE;
    public float POSX;
}

public class EnemyMagicProb
{
    public ActionListEX ActionListEX;//ランダムカードID
    public int prob_min;//下限
    public int prob_max;//上限
}
