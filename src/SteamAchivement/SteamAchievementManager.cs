/*
 * Wraps Steam achievement calls. Initialize only logs whether SteamManager reports Steam as ready.
 * SetAchievement unlocks a key and stores stats, and CheckAchievement reads whether a key is
 * unlocked. Both achievement methods ignore an empty key.
 */
using System;
using UnityEngine;
using Steamworks;
using UnityEngine.UI;

namespace SteamAchivement
{
    public class SteamAchievementManager : SingletonMonoBehaviour<SteamAchievementManager>
    {
        public void Initialize()
        {
            if (SteamManager.Initialized)
            {
                Debug.Log(string.Format("Steamの初期化成功, AppID : {0}", SteamUtils.GetAppID()));

            }
            else
            {
                Debug.Log("Steamの初期化失敗");
            }

        }
        /**
         * アチーブメントを指定した場合に実施します。
         */
        public void SetAchievement(string key)
        {
            if (key == "")
            {
                return;
            }
            // Any exception from the unlock or store call is caught and only logged, so the caller
            // gets no failure signal.
            try
            {
                //アチーブメント達成通知。
                SteamUserStats.SetAchievement(key);
                //サーバに値を送信
                SteamUserStats.StoreStats();
            }
            catch (System.Exception)
            {
                Debug.Log("Steamのアチーブメント失敗");
            }
        }

        public bool CheckAchievement(string key)
        {
            bool ret = false;
            if (key == "")
            {
                return ret;
            }
            // ret stays false unless GetAchievement writes true for the key.
            SteamUserStats.GetAchievement(key, out ret);
            return ret;
        }

    }
}
