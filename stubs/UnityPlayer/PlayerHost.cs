// Stand-in for the Unity player and the game's scene (not Unity's code): builds the scene in code (the map
// renderer and the game controller), runs the player loop at about 30 frames a second and turns typed
// lines into what a player's screen, pointer, keyboard and device would deliver.
using System;
using System.Collections.Generic;

using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;
using Spikes.TileRendering;
using WalkingSkeleton.Map;

namespace UnityPlayer
{
    public sealed class PlayerHost
    {
        public const float FrameSeconds = 1f / 30f;
        readonly List<string> log = new List<string>();
        readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        double nextFrameAt;

        public GameObject MapObject { get; }
        public TileRenderingSpike Map { get; }
        public GameObject GameObject { get; }
        public bool HasQuit { get; private set; }

        // Sleep between frames to hold about 30 fps (tests may turn it off to run frames back to back).
        public bool Paced { get; set; } = true;

        public PlayerHost(string dataDirectory = null, string resourcesDirectory = null)
        {
            if (dataDirectory != null) Application.persistentDataPath = Path.GetFullPath(dataDirectory);
            if (resourcesDirectory != null) Resources.Roots.Insert(0, Path.GetFullPath(resourcesDirectory));
            Application.logMessageReceived += OnLog;

            // The scene: the map renderer, and the controller that finds it and attaches its own UI.
            MapObject = new GameObject("Map");
            Map = MapObject.AddComponent<TileRenderingSpike>();
            GameObject = new GameObject("WalkingSkeleton");
            AddByName(GameObject, "WalkingSkeleton.WalkingSkeletonController");
            RunFrames(1);
        }

        static void AddByName(GameObject host, string typeName)
        {
            Type type = Type.GetType(typeName + ", WalkingSkeleton");
            if (type == null) Debug.LogError($"Scene: {typeName} is not in the game build.");
            else host.AddComponent(type);
        }

        void OnLog(string condition, string stackTrace, LogType type)
        {
            lock (log) log.Add(type == LogType.Log ? condition : $"{type.ToString().ToLowerInvariant()}: {condition}");
        }

        public void RunFrames(int count)
        {
            for (int i = 0; i < count && !HasQuit; i++)
            {
                if (Paced)
                {
                    double wait = nextFrameAt - clock.Elapsed.TotalSeconds;
                    if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
                    nextFrameAt = Math.Max(nextFrameAt + FrameSeconds, clock.Elapsed.TotalSeconds);
                }
                PlayerLoopDriver.RunFrame(Paced ? -1f : FrameSeconds);
            }
        }

        public void Wait(double seconds) => RunFrames(Math.Max(1, (int)Math.Round(seconds / FrameSeconds)));

        // Runs one typed line and returns what it printed.
        public string Execute(string line)
        {
            string[] parts = (line ?? "").Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return "";
            string command = parts[0].ToLowerInvariant(), rest = parts.Length > 1 ? parts[1].Trim() : "";
            switch (command)
            {
                case "show": return Show();
                case "type": return TypeInto(rest);
                case "click": return Click(rest);
                case "key": return Key(rest);
                case "tap": return TryCoordinate(rest, out double lat, out double lon) ? Tap(lat, lon) : "usage: tap <lat> <lon>";
                case "location":
                    if (!TryCoordinate(rest, out lat, out lon)) return "usage: location <lat> <lon>";
                    UnityEngine.Input.location.SetFix(lat, lon);
                    RunFrames(1);
                    return "";
                case "pause": PlayerLoopDriver.RaisePause(true); RunFrames(1); return "";
                case "resume": PlayerLoopDriver.RaisePause(false); RunFrames(1); return "";
                case "wait":
                    if (!double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds)) return "usage: wait <seconds>";
                    Wait(seconds);
                    return "";
                case "quit": Quit(); return "";
                default: return "commands: show, type <field> <text>, click <button>, key escape|enter, tap <lat> <lon>, location <lat> <lon>, pause, resume, wait <seconds>, quit";
            }
        }

        public void Quit()
        {
            if (HasQuit) return;
            PlayerLoopDriver.Quit();
            Application.logMessageReceived -= OnLog;
            HasQuit = true;
        }

        static bool TryCoordinate(string text, out double lat, out double lon)
        {
            lat = lon = 0;
            string[] p = text.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            return p.Length == 2 && double.TryParse(p[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
                && double.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lon);
        }

        // The roots of every live UI document.
        static IEnumerable<VisualElement> Roots()
        {
            UIDocument document = UnityEngine.Object.FindAnyObjectByType<UIDocument>();
            return document == null ? Enumerable.Empty<VisualElement>() : new[] { document.rootVisualElement };
        }

        static bool Shown(VisualElement e) => e.style.display != DisplayStyle.None && e.style.visibility != Visibility.Hidden;

        static IEnumerable<VisualElement> Visible(VisualElement e)
        {
            if (!Shown(e)) yield break;
            yield return e;
            foreach (VisualElement child in e.Children())
                foreach (VisualElement v in Visible(child)) yield return v;
        }

        static IEnumerable<VisualElement> VisibleElements() => Roots().SelectMany(Visible);

        static string Plain(string text) => Regex.Replace(text ?? "", "<[^>]*>", "").Trim();

        static string FieldKey(TextField f) =>
            !string.IsNullOrEmpty(f.label) ? f.label : !string.IsNullOrEmpty(f.textEdition.placeholder) ? f.textEdition.placeholder
            : !string.IsNullOrEmpty(f.name) ? f.name : Unnamed(f);

        // A field with no label, placeholder or name is known by its place among such fields on screen: #1, #2…
        static string Unnamed(TextField f) => "#" + (VisibleElements().OfType<TextField>()
            .Where(t => string.IsNullOrEmpty(t.label) && string.IsNullOrEmpty(t.textEdition.placeholder) && string.IsNullOrEmpty(t.name)).ToList().IndexOf(f) + 1);

        // A button's caption: its text, else the text of the labels inside it, else its name.
        static string Caption(Button b) =>
            Plain(b.text) is { Length: > 0 } text ? text
            : string.Join(" ", Visible(b).OfType<TextElement>().Select(t => Plain(t.text)).Where(t => t.Length > 0)) is { Length: > 0 } inner ? inner
            : b.name ?? "";

        // The visible UI in tree order, then the log lines since the last show.
        public string Show()
        {
            var output = new StringBuilder();
            foreach (VisualElement root in Roots()) Describe(root, output);
            lock (log)
            {
                foreach (string line in log) output.AppendLine("log: " + line);
                log.Clear();
            }
            return output.ToString().TrimEnd();
        }

        static void Describe(VisualElement e, StringBuilder output)
        {
            if (!Shown(e)) return;
            string disabled = e.enabledInHierarchy ? "" : " (disabled)";
            switch (e)
            {
                case Button b:
                    output.AppendLine($"[{Caption(b)}]{disabled}");
                    return;
                case TextElement t when Plain(t.text).Length > 0:
                    output.AppendLine(Plain(t.text));
                    break;
                case TextField f:
                    output.AppendLine($"{FieldKey(f)} = {(f.isPasswordField ? new string('*', f.value.Length) : f.value)}{disabled}");
                    break;
            }
            foreach (VisualElement child in e.Children()) Describe(child, output);
        }

        string TypeInto(string rest)
        {
            TextField best = null;
            string bestKey = null;
            foreach (TextField f in VisibleElements().OfType<TextField>())
            {
                foreach (string key in new[] { f.label, f.textEdition.placeholder, f.name, FieldKey(f) })
                    if (!string.IsNullOrEmpty(key) && (bestKey == null || key.Length > bestKey.Length)
                        && rest.StartsWith(key, StringComparison.OrdinalIgnoreCase) && (rest.Length == key.Length || rest[key.Length] == ' '))
                    {
                        best = f;
                        bestKey = key;
                    }
            }
            if (best == null) return "no visible text field named like that";
            bool typed = false;
            PlayerLoopDriver.Run(() => typed = PanelInput.Type(best, rest.Substring(bestKey.Length).TrimStart()));
            if (!typed) return $"{bestKey} is disabled";
            RunFrames(1);
            return "";
        }

        string Click(string text)
        {
            Button[] buttons = VisibleElements().OfType<Button>().Where(b => b.enabledInHierarchy).ToArray();
            // Of equal captions the top-most (drawn last, e.g. a dialog over a list) wins; "<row text> <caption>"
            // picks the button of one row (e.g. "Mail Toasts On"), a text above it being the first one of an enclosing element.
            VisualElement button = buttons.LastOrDefault(b => string.Equals(Caption(b), text, StringComparison.OrdinalIgnoreCase))
                ?? buttons.FirstOrDefault(b => string.Equals(b.name, text, StringComparison.OrdinalIgnoreCase))
                ?? buttons.LastOrDefault(b => RowTexts(b).Any(r => string.Equals(r + " " + Caption(b), text, StringComparison.OrdinalIgnoreCase)));
            if (button == null)
            {
                Button[] partial = buttons.Where(b => Caption(b).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).ToArray();
                if (partial.Length > 1) return $"'{text}' matches several buttons";
                // No button: a tap on that text lands on the nearest element under it that takes the pointer.
                button = partial.Length == 1 ? partial[0] : VisibleElements().OfType<TextElement>()
                    .Where(t => !(t is Button) && string.Equals(Plain(t.text), text, StringComparison.OrdinalIgnoreCase))
                    .Select(t => { VisualElement e = t; while (e != null && e.pickingMode == PickingMode.Ignore) e = e.parent; return e; })
                    .LastOrDefault(e => e != null && e.enabledInHierarchy);
                if (button == null) return $"no visible enabled button '{text}'";
            }
            PlayerLoopDriver.Run(() => PanelInput.Click(button));
            RunFrames(1);
            return "";
        }

        // The first text shown in each enclosing element that holds no other button of that caption (a row's title).
        static IEnumerable<string> RowTexts(Button b)
        {
            for (VisualElement e = b.parent; e != null && Visible(e).OfType<Button>().Count(o => Caption(o) == Caption(b)) == 1; e = e.parent)
                if (Visible(e).OfType<TextElement>().FirstOrDefault(t => !(t is Button) && Plain(t.text).Length > 0) is TextElement t) yield return Plain(t.text);
        }

        string Key(string name)
        {
            Keyboard keyboard = Keyboard.current;
            IPanel panel = Roots().FirstOrDefault()?.panel;
            switch (name.ToLowerInvariant())
            {
                case "escape":
                    PlayerLoopDriver.Run(() => PanelInput.Key(panel, KeyCode.Escape, '\0'));
                    Press(keyboard.escapeKey);
                    return "";
                case "enter":
                    PlayerLoopDriver.Run(() => PanelInput.Key(panel, KeyCode.Return, '\n'));
                    Press(keyboard.enterKey);
                    return "";
                default:
                    return "usage: key escape|enter";
            }
        }

        void Press(UnityEngine.InputSystem.Controls.ButtonControl button)
        {
            button.QueueState(true);
            button.QueueState(false);
            RunFrames(2);
        }

        // Presses and releases the mouse where the map shows that coordinate, so the map's own input
        // code sees the tap.
        string Tap(double latitude, double longitude)
        {
            Camera camera = Camera.main;
            if (camera == null) return "the map is not ready";
            Vector3 screen = camera.WorldToScreenPoint(Map.GeoToWorldPosition(new GeoCoordinate(latitude, longitude)));
            if (screen.x < 0 || screen.y < 0 || screen.x >= Screen.width || screen.y >= Screen.height) return "that point is off the screen";
            Mouse mouse = Mouse.current;
            mouse.position.Set(new Vector2(screen.x, screen.y));
            mouse.leftButton.QueueState(true);
            mouse.leftButton.QueueState(false);
            RunFrames(2);
            return "";
        }
    }
}
