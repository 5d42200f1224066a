using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GameServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using UnityPlayer;
using Xunit;

namespace WalkingSkeleton.Tests.Jobs
{
    [CollectionDefinition("Unity statics", DisableParallelization = true)]
    public class UnityStaticsCollection { }

    /// <summary>
    /// The program as a player runs it: the server stand-in on a free loopback port, and the player stand-in
    /// with its scene, driven by the same typed lines a user types.
    /// </summary>
    public sealed class Game : IDisposable
    {
        public readonly WebApplication Server;
        public readonly ServerState State;
        public readonly string Url;
        public PlayerHost Player { get; private set; }
        public readonly StringBuilder Log = new StringBuilder();
        readonly string _dir = Path.Combine(Path.GetTempPath(), "ws-job-" + Guid.NewGuid().ToString("N"));

        public Game(params string[] serverArgs)
        {
            // The server, the player's requests and the test's own timers share the thread pool; on two cores its few
            // threads can all be busy for a second, and a timer that should tick every 200 ms then goes quiet.
            System.Threading.ThreadPool.SetMinThreads(32, 32);
            Server = GameServerHost.Build(new[] { "--urls", "http://127.0.0.1:0" }.Concat(serverArgs).ToArray());
            Server.StartAsync().GetAwaiter().GetResult();
            Url = Server.Urls.First();
            State = Server.Services.GetRequiredService<ServerState>();
            string shipped = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "EnvironmentConfig.json"));
            Directory.CreateDirectory(Path.Combine(_dir, "res"));
            File.WriteAllText(Path.Combine(_dir, "res", "EnvironmentConfig.json"), shipped.Replace("127.0.0.1:5080", new Uri(Url).Authority));
            Player = new PlayerHost(Path.Combine(_dir, "data"), Path.Combine(_dir, "res"));
        }

        /// <summary>Quits the player and starts it again on the same data folder (its PlayerPrefs are read anew).</summary>
        public void Restart()
        {
            Player.Quit();
            Player = new PlayerHost(Path.Combine(_dir, "data"), Path.Combine(_dir, "res"));
        }

        public Account Account(string username) => State.FindByUsername(username);

        /// <summary>Runs typed lines; returns what they printed.</summary>
        public string Do(params string[] lines) => string.Join("\n", lines.Select(Player.Execute).Where(o => o.Length > 0));

        /// <summary>What the player sees now (the log lines go to <see cref="Log"/>).</summary>
        public string Screen()
        {
            var screen = new StringBuilder();
            foreach (string line in Player.Show().Split('\n'))
                (line.StartsWith("log: ") ? Log : screen).AppendLine(line.TrimEnd());
            return screen.ToString();
        }

        /// <summary>Runs frames until the screen (or the log) shows the text.</summary>
        public string WaitFor(string text, double seconds = 30) => WaitFor(new Regex(Regex.Escape(text)), seconds);

        /// <summary>Runs frames until the screen (or the log) matches the pattern.</summary>
        public string WaitFor(Regex pattern, double seconds = 30)
        {
            string screen = "";
            for (DateTime end = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < end;)
            {
                screen = Screen();
                if (pattern.IsMatch(screen) || pattern.IsMatch(Log.ToString())) return screen;
                Player.Wait(0.25);
            }
            throw new Xunit.Sdk.XunitException($"'{Regex.Unescape(pattern.ToString())}' never showed. Screen:\n{screen}\nLog:\n{Log}");
        }

        /// <summary>
        /// A feed line of the player's own swing at the wolf, whatever the dice gave. The HUD shows the last line of a frame,
        /// so the killing blow's line gives way to its reward: a fight can end without a plain hit ever showing.
        /// </summary>
        public static readonly Regex OwnSwingAtWolf = new Regex("you (hit|graze|miss) the wolf|the wolf dodges your attack");

        /// <summary>Runs frames until the condition holds (else fails, showing the screen and the log).</summary>
        public void Until(Func<bool> condition, string what = "the condition", double seconds = 15, PlayerHost player = null)
        {
            for (DateTime end = DateTime.UtcNow.AddSeconds(seconds); !condition(); (player ?? Player).Wait(0.1))
                if (DateTime.UtcNow > end) throw new Xunit.Sdk.XunitException($"{what} never happened. Screen:\n{Screen()}\nLog:\n{Log}");
        }

        /// <summary>Runs frames until the text is gone from the screen.</summary>
        public string WaitGone(string text, double seconds = 30)
        {
            string screen = "";
            for (DateTime end = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < end;)
            {
                screen = Screen();
                if (!screen.Contains(text)) return screen;
                Player.Wait(0.25);
            }
            throw new Xunit.Sdk.XunitException($"'{text}' never went away. Screen:\n{screen}\nLog:\n{Log}");
        }

        /// <summary>Registers a new account from the sign-in screen and waits until the world is shown.</summary>
        public string Register(string username)
        {
            WaitFor("[Create Account]");
            Do("click Create Account", $"type Email {username}@example.com", $"type Username {username}", "type Password secret1", "click Register");
            WaitFor("in world as " + username);
            return WaitGone("Claim the world.", 40);
        }

        public void Dispose()
        {
            Player.Quit();
            Server.StopAsync().GetAwaiter().GetResult();
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }
    }
}
