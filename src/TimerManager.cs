/*
 * Measures play time as a singleton. StartTime raises a flag, the next Update records Time.time as
 * the start and clears the flag, and every later frame sets elapsedTime to the time since that
 * start. SavePlayTime writes the elapsed time into the save data's archive record and restarts
 * counting, while the other methods format or combine times.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TimerManager : SingletonMonoBehaviour<TimerManager>
{
    bool beingMeasured;
    Text timerText;
    private float start, elapsedTime;

    [SerializeField]
    GameManager _gameManager;



    void Start()
    {
        beingMeasured = false;
    }

    void Update()
    {


        if (beingMeasured == true)
        {
            start = Time.time;
            beingMeasured = false;
        }

        else
        {
            elapsedTime = Time.time - start;
        }

    }


    /// <summary>
    /// 再開位置を保存する時に、プレイ時間を取得して、プレイ時間を更新
    /// </summary>
    public void SavePlayTime()
    {
        Debug.Log("PLAYTIME :" + GetPlayTime(elapsedTime));
        //プレイ時間を記録
        ACH.UpdateArchiveRecordData_in inparam = new ACH.UpdateArchiveRecordData_in();
        inparam.eCONDITION = ACH.ECONDITION.PLAY_TIME;
        inparam.floatValue = elapsedTime;

        // Passes the elapsed seconds under the PLAY_TIME condition; UpdateArchiveRecordData
        // decides how they enter the record.
        GameManager.Ins.GetSaveData().archiverecord.UpdateArchiveRecordData(inparam);

        // プレイ時間をリセットして計測を再開
        start = Time.time;

    }


    /// <summary>
    /// プレイ時間の計測開始
    /// </summary>
    public void StartTime()
    {
        beingMeasured = true;
    }


    /// <summary>
    ///　プレイ時間の計測停止
    /// </summary>
    public void StopTime()
    {
        beingMeasured = false;
    }

    /// <summary>
    /// プレイ時間を算出し直す
    /// </summary>
    /// <param name="totalSeconds"></param>
    /// <returns></returns>
    public string GetPlayTime(float totalSeconds)
    {
        // 3725 seconds gives seconds 05, minutes 02 and hours 01, so 01:02:05. Hours are not
        // wrapped, so 100 hours print as 100.
        string strSeconds = Math.Floor(totalSeconds % 60).ToString("00");

        string strMinute = (Math.Floor(totalSeconds / 60) % 60).ToString("00");

        string strHour = Math.Floor(totalSeconds / 60 / 60).ToString("00");

        return strHour + ":" + strMinute + ":" + strSeconds;
    }


    /// <summary>
    /// プレイ時間を文字列に変換する
    /// </summary>
    /// <param name="totalSeconds"></param>
    /// <returns></returns>
    public string GetPlayTime(System.DateTime totalSeconds)
    {
        return totalSeconds.ToString("HH:mm:ss");
    }


    /// <summary>
    /// プレイ時間を取得する
    /// </summary>
    public float CalculatePlayTime(float StartTime, float TotalTime)
    {
        // A total of 100, elapsed 30 and start 10 give 120 seconds.
        return TotalTime + elapsedTime - StartTime;
    }

    /// <summary>
    /// プレイ時間を Datetime で取得する
    /// </summary>
    public DateTime CalculatePlayTimeAsDateTime(float  startTime, float totalTime)
    {
        // Same sum as CalculatePlayTime; a negative result added to the earliest DateTime throws.
        var elapsedTimeSpan = TimeSpan.FromSeconds(totalTime + elapsedTime - startTime);

        // "時：分：秒"だけの形式に変換して出力
        var timeOnlyFormat = new DateTime(1, 1, 1) + elapsedTimeSpan;

        // HH:mm:ss shows only the time of day, so 90000 seconds (25 hours) prints 01:00:00.
        string result = timeOnlyFormat.ToString("HH:mm:ss");

        Debug.Log("CalculatePlayTime\u3000Time Only Format: " + result);

        return timeOnlyFormat;
    }

}
