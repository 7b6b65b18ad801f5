/*
 * Shared enumerations whose members all carry explicit values counting from 0 without gaps, so
 * moving a line does not change any member's number.
 */
namespace COMDATA {
    public enum ETALK_ANIME_TYPE {
        Fukidashi_E = 0,
        Fukidashi_M = 1,
        Fukidashi_N = 2,
    }

    public enum ETEXTTYPE {
        NOMAL = 0,
        WARNING = 1,
    }

    public enum EUITYPE {
        BUTTON = 0,
        SLIDER = 1,
        CHECK = 2,
        RADIO = 3,
    }

    public enum EVALUTYPE {
        EXP = 0,
        HPMAX = 1,
        MPMAX = 2,
        HP = 3,
        MP = 4,
        ATK = 5,
        DEF = 6,
        SPD = 7,
        LUC = 8,
        MPGAIN = 9,
        HATE = 10,
        ANTI_POISON = 11,
        ANTI_BURN = 12,
        ANTI_FROZN = 13,
        ANTI_SHOK = 14,
        ANTI_WARM = 15,
        ANTI_DARK = 16,
        ANTI_PETRO = 17,
        ANTI_DEATH = 18,
        ANTI_BOM = 19,
        ANTI_STAN = 20,
        ANTI_STONE = 21,
        ANTI_PARALYZE = 22,
        RESURRECTION = 23,
        DAMAGE_OVER_TIME = 24,
        LIMITING_ACTION = 25,
        SLEEP = 26,
        MARIONETTE = 27,
        STOP = 28,
        BURN = 29,
        FROZN = 30,
        TURN_SKIP = 31,
        COMMAND_DISABLED = 32,
        GURAD_MAGIC = 33,
        DAMAGE_ITEM = 34,
        JEWEL = 35,
        LACRIMA = 36,
        LACRIMA_RED = 37,
    }

    /// <summary>
    /// Each of the seven names shared with EVALUTYPE is exactly 2 lower here (HP 1 here and 3
    /// there, MPGAIN 7 and 9), so a plain cast between the two enums lands on a different member.
    /// </summary>
    public enum EVALUTYPE_STATUS {
        NONE = 0,
        HP = 1,
        MP = 2,
        ATK = 3,
        DEF = 4,
        SPD = 5,
        LUC = 6,
        MPGAIN = 7,
    }

    /// <summary>
    /// REGIST to HIGH_REGIST take 1–3 and WEAK to HIGH_WEAK take 5–7, with INVAILD at 4 between
    /// them, so the numbers do not form one rising scale.
    /// </summary>
    public enum EWEAK {
        NO = 0,
        REGIST = 1,
        MID_REGIST = 2,
        HIGH_REGIST = 3,
        INVAILD = 4,
        WEAK = 5,
        MID_WEAK = 6,
        HIGH_WEAK = 7,
    }
}
