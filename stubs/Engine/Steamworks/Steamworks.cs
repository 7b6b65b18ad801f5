// Stand-in for Steamworks.NET's SteamUtils/SteamUserStats/AppId_t (not Steamworks.NET's code): a local client keeping achievements in memory for the run; no network.
using System;
using System.Collections.Generic;
using System.IO;

namespace Steamworks
{
    [Serializable]
    public struct AppId_t : IEquatable<AppId_t>
    {
        public uint m_AppId;
        public AppId_t(uint value) { m_AppId = value; }
        public bool Equals(AppId_t other) => m_AppId == other.m_AppId;
        public override bool Equals(object obj) => obj is AppId_t a && Equals(a);
        public override int GetHashCode() => m_AppId.GetHashCode();
        public override string ToString() => m_AppId.ToString();
    }

    /// <summary>The stand-in client's state: whether it was started, the app id and the achievements of this run.</summary>
    internal static class SteamClientState
    {
        internal static bool running;
        internal static AppId_t appId;
        internal static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();
        /// <summary>Achievements unlocked since the last StoreStats: the ones the overlay announces when they are stored.</summary>
        internal static readonly List<string> unstored = new List<string>();

        /// <summary>Starts the local client with no achievements yet; the app id comes from steam_appid.txt beside the program if present (0 otherwise).</summary>
        internal static bool Init()
        {
            uint id = 0;
            string file = Path.Combine(AppContext.BaseDirectory, "steam_appid.txt");
            if (File.Exists(file)) uint.TryParse(File.ReadAllText(file).Trim(), out id);
            appId = new AppId_t(id);
            achievements.Clear();
            unstored.Clear();
            running = true;
            return true;
        }

        internal static void Shutdown() { running = false; }

        internal static void TestIfAvailable()
        {
            if (!running) throw new InvalidOperationException("Steamworks is not initialized.");
        }
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID()
        {
            SteamClientState.TestIfAvailable();
            return SteamClientState.appId;
        }
    }

    public static class SteamUserStats
    {
        /// <summary>Unlocks the achievement for this run.</summary>
        public static bool SetAchievement(string pchName)
        {
            SteamClientState.TestIfAvailable();
            if (!SteamClientState.achievements.TryGetValue(pchName, out bool had) || !had) SteamClientState.unstored.Add(pchName);
            SteamClientState.achievements[pchName] = true;
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            SteamClientState.TestIfAvailable();
            SteamClientState.achievements.TryGetValue(pchName, out pbAchieved);
            return true;
        }

        /// <summary>Nothing to send: the stats stay in this run's memory. Prints each newly unlocked achievement, as the overlay shows it.</summary>
        public static bool StoreStats()
        {
            SteamClientState.TestIfAvailable();
            foreach (string key in SteamClientState.unstored) UnityEngine.Debug.Log("[Steam] Achievement unlocked: " + key);
            SteamClientState.unstored.Clear();
            return true;
        }
    }
}
