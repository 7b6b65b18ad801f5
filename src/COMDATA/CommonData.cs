/*
 * Shared constants and plain data classes used across scenes and battle. It covers fixed limits
 * and step offsets in CommonData, post-processing volume settings, per-command selected magic,
 * turn order entries, buff and debuff records, weakness pairs, per-lacryma costs and talk message
 * settings. Apart from BUFFDEBUFF.Clone, these classes hold data only and have no behavior.
 */
using BU;
using CHAR;
using GIMMICK;
using MAGIC;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace COMDATA
{
    /// <summary>
    /// 前のシーンから引き継がれるデータ
    /// </summary>
    public static class CommonData
    {
        /// <summary>
        /// The four room offsets are the diagonal combinations of Step_X and Step_Y: N is
        /// (+60,+30), E (+60,-30), W (-60,+30) and S (-60,-30).
        /// </summary>
        public static Vector2 RoomDataPos_N = new Vector2(60, 30);
        public static Vector2 RoomDataPos_E = new Vector2(60, -30);
        public static Vector2 RoomDataPos_W = new Vector2(-60, 30);
        public static Vector2 RoomDataPos_S = new Vector2(-60, -30);

        public const int SHOPSALESMAX = 6;
        public const int MAX_PT_MEMBER = 3;
        public const int MaxMP = 20;
        public const int JwelMAX = 999999;
        public const int LacrimaMAX = 9999;
        /// <summary>
        /// RankMax and RankMax_ differ by exactly one (101 and 100) and are kept as separate
        /// constants.
        /// </summary>
        public const int RankMax = 101;
        public const int RankMax_ = 100;
        public const int LantanMax = 99;
        public const int MagicSlotMax = 20;
        public const int CommandMax = 4;
        public const int CommandMatrixMax = 25;
        public const float Step_X = 60f;
        public const float Step_Y = 30f;
        /// <summary>
        /// Step_X_M and Step_Y_M are the negated Step_X and Step_Y.
        /// </summary>
        public const float Step_X_M = -60f;
        public const float Step_Y_M = -30f;
        public const int BUFFDEBUFF_INIT = -1;
        public const int ABILITY_MATRIX_DEFAULT = 13;
    }

    /// <summary>
    /// ボリューム用PRM
    /// </summary>
    [System.Serializable]
    public class VolumeParm
    {
        /// <summary>
        /// Each listed effect has a CHANGE and a KEEP entry; E_KEEP_CUSTOMPROFILE has no CHANGE
        /// counterpart, and CustomProfile below holds a Unity rendering VolumeProfile.
        /// </summary>
        public enum EVOLUME
        {
            E_CHANGE_BLOOM,
            E_CHANGE_CHROMATICABERRATION,
            E_CHANGE_DEPTHOFFIELD,
            E_CHANGE_FILMGRAIN,
            E_CHANGE_LENSDISTORTION,
            E_CHANGE_MOTIONBLUR,
            E_CHANGE_PANINIPROJECTION,
            E_CHANGE_VIGNETTE,
            E_KEEP_BLOOM,
            E_KEEP_CHROMATICABERRATION,
            E_KEEP_DEPTHOFFIELD,
            E_KEEP_FILMGRAIN,
            E_KEEP_LENSDISTORTION,
            E_KEEP_MOTIONBLUR,
            E_KEEP_PANINIPROJECTION,
            E_KEEP_VIGNETTE,
            E_KEEP_CUSTOMPROFILE,
        }

        public EVOLUME eVOLUME;
        public Color VolumeColor;
        public float ChangeWait;
        public float KeepWait;
        public float KeepValue;
        public UnityEngine.Rendering.VolumeProfile CustomProfile;
    }

    /// <summary>
    /// 戦闘パラメータテンポラリ・コマンドごとセレクトしたマジック達
    /// </summary>
    public class CoSEQ
    {
        public ECHARATYPE eCHARATYPE;
        public int SEQ;
        /// <summary>
        /// ASEQ starts as an empty list for each instance; SPD is a double here, while
        /// OrderList.Spd is an int.
        /// </summary>
        public List<SelectMagic> ASEQ = new List<SelectMagic>();
        public double SPD;
        public DateTime StandByTime;
    }

    /// <summary>
    /// オーダーリストストラクチャ
    /// </summary>
    public class OrderList
    {
        public ECHARATYPE eCHARATYPE;
        public int Seq;
        public int Spd;
        public int Adjust;
        public CHAR.ECHARAID PID;
        public ENEMY.EENEMYID EID;
        public GameObject OrderObject;
        public bool UpdateFlg;
        public bool TurnEndFlg; // ターンの終わり
    }

    /// <summary>
    /// 補助魔法を誰にかけていただけのプリミティブ
    /// </summary>
    public class AssistMagic
    {
        public COMMANDID cOMMANDID;
        public MAGIC.EMAGICID mAGICID;
        public bool currentTargetFlg;
        public int CTPartySEQ;
        public int CTEnemySEQ;
    }

    public class SelectMagic
    {
        public COMMANDID cOMMANDID;

        public MAGIC.Magic magic;

        /// <summary>
        /// specialMagicIces and exMagic are created with each instance, but cmdFieldMagicDatas has
        /// no initializer and stays null until assigned.
        /// </summary>
        public List<MAGIC.SpecialMagicEx> specialMagicIces = new List<SpecialMagicEx>();

        public int UID;

        public int CTPartySEQ;
        public int CTEnemySEQ;

        /// <summary>
        /// A new selection targets the enemy side unless this is changed.
        /// </summary>
        public ECHARATYPE currentTarget = ECHARATYPE.ENEMY;

        public GameObject ActionMessage;

        public MAGIC.MagicSlotData magicSlotData;

        public GameObject CardObject;

        public bool ComboSuccessFlag;

        public int ComboValue;

        public int ElapsedTurn;

        public int MpCost;

        public int SelectNum;

        public int TotalSelectNum;

        public int BattleValue;

        public List<CmdFieldMagicData> cmdFieldMagicDatas;

        public bool SelfHarmFlg;

        public bool GimmickFLG;

        public int BlockValue;

        public ExMagic exMagic = new ExMagic();
    }

    /// <summary>
    /// バフ・デバフのデータ
    /// 直接変化するもの：ステータスを直接更新している、再記憶しないと戻らない　マジック終了により削除
    /// 永続的継続するもの：ステータスを直接更新している、再記憶しないと戻らない　バトル終了により削除
    /// </summary>
    [System.Serializable]
    public class BUFFDEBUFF
    {
        public EBUFFDEBUFFID ID;
        public EBUFFCATEGORY CATEGORY;
        public EENDTYPE ENDTYPE;
        public BattleGimmickCondition battleGimmick;
        public EVALUTYPE_BUFFDEBUFF vALUTYPE;
        public bool PermanenceFlg;
        public int TURN;
        public bool GimickFinish;
        public bool ValueViewFlg;
        public float Value;
        public List<COMMANDID> DISABLECOMMANDIDs = new List<COMMANDID>();
        public bool CAN_NOT_CANCELED_FLG;
        public bool GIMMICK_FX;

        /// <summary>
        /// Shallow copy: value fields are copied, but DISABLECOMMANDIDs and battleGimmick are
        /// shared with the original, so adding a disabled command to the clone's list also changes
        /// the original's.
        /// </summary>
        public BUFFDEBUFF Clone()
        {
            return (BUFFDEBUFF)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// 魔法属性のオブジェクト
    /// </summary>
    public class WeakElement
    {
        /// <summary>
        /// WeakElement and WeakCrush each pair an EWEAK value with an element or a crush type;
        /// CharaData and Enemy keep lists of both.
        /// </summary>
        public EWEAK eWEAK;
        public EELEMENT eELEMNT;
    }

    /// <summary>
    /// 武器種のオブジェクト
    /// </summary>
    public class WeakCrush
    {
        public EWEAK eWEAK;
        public ECRUSH eCRUSH;
    }

    /// <summary>
    /// ラクリマごとの魔法のコスト
    /// </summary>
    [System.Serializable]
    public class ELACRIMACOST
    {
        public LA.ELACRIMAID ELACRIMAID;
        public int COST;
    }

    [System.Serializable]
    public class TalkPrm
    {
        public string MSG;
        public ETALK_ANIME_TYPE eTALK_ANIME_TYPE;
        public float WITE;
        public int SORTINGORDER;
    }
}
