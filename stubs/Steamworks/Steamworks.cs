// Stand-in for the Steamworks platform service (sign-in and achievements). No account and no network:
// Init succeeds for the local user (id from STEAM_ID, name from the system user), achievements are kept
// in memory for the run.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public struct CSteamID
    {
        public ulong m_SteamID;
    }

    public static class SteamAPI
    {
        public static bool Init() => true;
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID() =>
            new CSteamID { m_SteamID = ulong.TryParse(Environment.GetEnvironmentVariable("STEAM_ID"), out ulong id) ? id : 0 };
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() => Environment.UserName;
    }

    public static class SteamApps
    {
        public static int GetAppBuildId() => 0;
    }

    public static class SteamUserStats
    {
        static readonly HashSet<string> unlocked = new HashSet<string>();

        public static bool GetAchievement(string name, out bool achieved) { achieved = unlocked.Contains(name); return true; }
        public static bool SetAchievement(string name) => unlocked.Add(name) || true;
        public static bool StoreStats() => true;
        /// <summary>Host side: forgets every achievement.</summary>
        public static void Clear() => unlocked.Clear();
    }
}
