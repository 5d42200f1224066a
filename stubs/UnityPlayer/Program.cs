// Stand-in for the Unity player (not Unity's code): runs the scene and plays typed lines from standard input.
// Arguments: --data <dir> (persistentDataPath), --resources <dir> (another Resources root), --verbose (echo log lines).
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace UnityPlayer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = null, resources = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (args[i] == "--resources" && i + 1 < args.Length) resources = args[++i];
                else if (args[i] == "--verbose") Debug.echoToConsole = true;
                else { Console.Error.WriteLine("usage: UnityPlayer [--data <dir>] [--resources <dir>] [--verbose]"); return 2; }
            }
            if (Array.IndexOf(args, "--verbose") < 0) Debug.echoToConsole = false;

            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                lines.Add("quit");
            }) { IsBackground = true };

            Console.CancelKeyPress += (_, e) => { e.Cancel = true; lines.Add("quit"); };
            var host = new PlayerHost(data, resources);
            Console.WriteLine("Player running. Type a command (show, type, click, key, tap, drag, location, pause, resume, wait, quit).");
            reader.Start();
            // Unlike the Unity player, which runs frames on its own timing, this loop runs one
            // frame only when no typed line is waiting, so queued commands always run before
            // further frames.
            while (!host.HasQuit)
            {
                if (lines.TryTake(out string line))
                {
                    string output = host.Execute(line);
                    if (output.Length > 0) Console.WriteLine(output);
                }
                else host.RunFrames(1);
            }
            return 0;
        }
    }
}
