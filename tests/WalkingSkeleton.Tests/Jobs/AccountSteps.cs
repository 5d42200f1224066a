using System;
using System.Linq;
using System.Threading;
using GameServer;
using UnityEngine;
using UnityPlayer;

namespace WalkingSkeleton.Tests.Jobs
{
    /// <summary>Steps the account and session tests share.</summary>
    public static class AccountSteps
    {
        /// <summary>Quits the player and starts it again on the same data folder (its PlayerPrefs are read anew).</summary>
        public static void Restart(this Game game)
        {
            string data = Application.persistentDataPath, resources = Resources.Roots[0];
            game.Player.Quit();
            typeof(Game).GetField(nameof(Game.Player))!.SetValue(game, new PlayerHost(data, resources));
        }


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

        /// <summary>Runs frames until the condition holds (else fails, showing the screen).</summary>
        public static void WaitUntil(this Game game, Func<bool> condition, double seconds = 20)
        {
            for (DateTime end = DateTime.UtcNow.AddSeconds(seconds); !condition(); game.Player.Wait(0.25))
                if (DateTime.UtcNow > end) throw new Xunit.Sdk.XunitException("Never happened. Screen:\n" + game.Screen());
        }

        public static string StoredRefreshToken => PlayerPrefs.GetString("cf_session_refresh_token", "");
    }
}
