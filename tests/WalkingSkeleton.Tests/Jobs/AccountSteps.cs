using System;
using System.Linq;
using System.Threading;
using GameServer;
using UnityEngine;

namespace WalkingSkeleton.Tests.Jobs
{
    /// <summary>Steps the account and session tests share.</summary>
    public static class AccountSteps
    {
        /// <summary>The live world connections the gateway holds.</summary>
        public static GatewaySession[] Sessions(this Game game)
        {
            lock (game.State.Gate) return game.State.WorldSessions.ToArray();
        }

        /// <summary>Waits (without running frames) until the server side sees the condition.</summary>
        public static bool Eventually(Func<bool> condition, double seconds = 5)
        {
            for (DateTime end = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < end; Thread.Sleep(100))
                if (condition()) return true;
            return condition();
        }

        public static string StoredRefreshToken => PlayerPrefs.GetString("cf_session_refresh_token", "");
    }
}
