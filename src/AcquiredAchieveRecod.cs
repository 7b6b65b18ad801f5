using ACH;
using CHAR;

/// <summary>
/// 獲得した実績の段階（キャラ別の実績は ECHARAID ごと）
/// </summary>
[System.Serializable]
public class AcquiredAchieveRecod
{
    public EACHIEVE eACHIEVE;
    public ECHARAID ECHARAID;
    public int ACHIVE_LEVEL;
}
