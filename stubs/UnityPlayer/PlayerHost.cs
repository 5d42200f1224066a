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
using WalkingSkeleton;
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
        public WalkingSkeletonController Controller { get; }
        public GameObject GameObject { get; }
        public bool HasQuit { get; private set; }

        // While the app is paused (in the background) no frames run; time still passes.
        public bool Paused { get; private set; }

        // Sleep between frames to hold about 30 fps (tests may turn it off to run frames back to back).
        public bool Paced { get; set; } = true;

        readonly string resourcesRoot;

        public PlayerHost(string dataDirectory = null, string resourcesDirectory = null)
        {
            if (dataDirectory != null) Application.persistentDataPath = Path.GetFullPath(dataDirectory);
            if (resourcesDirectory != null) Resources.Roots.Insert(0, resourcesRoot = Path.GetFullPath(resourcesDirectory));
            Application.logMessageReceived += OnLog;

            // The scene: the map renderer, and the controller that finds it and attaches its own UI.
            MapObject = new GameObject("Map");
            Map = MapObject.AddComponent<TileRenderingSpike>();
            GameObject = new GameObject("WalkingSkeleton");
            Controller = GameObject.AddComponent<WalkingSkeletonController>();
            RunFrames(1);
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
                if (!Paused) PlayerLoopDriver.RunFrame(Paced ? -1f : FrameSeconds);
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
                case "drag":
                    string[] p = rest.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                    return p.Length == 4 && TryCoordinate(p[0] + " " + p[1], out lat, out lon) && TryCoordinate(p[2] + " " + p[3], out double toLat, out double toLon)
                        ? Drag(lat, lon, toLat, toLon) : "usage: drag <lat> <lon> <lat> <lon>";
                case "location":
                    if (!TryCoordinate(rest, out lat, out lon)) return "usage: location <lat> <lon>";
                    UnityEngine.Input.location.SetFix(lat, lon);
                    RunFrames(1);
                    return "";
                case "pause": PlayerLoopDriver.RaisePause(Paused = true); return "";
                case "resume": PlayerLoopDriver.RaisePause(Paused = false); RunFrames(1); return "";
                case "wait":
                    if (!double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds)) return "usage: wait <seconds>";
                    Wait(seconds);
                    return "";
                case "quit": Quit(); return "";
                default: return "commands: show, type <field> <text>, click <button>, key escape|enter, tap <lat> <lon>, drag <lat> <lon> <lat> <lon>, location <lat> <lon>, pause, resume, wait <seconds>, quit";
            }
        }

        public void Quit()
        {
            if (HasQuit) return;
            PlayerLoopDriver.Quit();
            Application.logMessageReceived -= OnLog;
            Resources.Roots.Remove(resourcesRoot);
            HasQuit = true;
        }

        static bool TryCoordinate(string text, out double lat, out double lon)
        {
            lat = lon = 0;
            string[] p = text.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            return p.Length == 2 && double.TryParse(p[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
                && double.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lon);
        }

        // The root of the game's UI document (UiRoot makes one).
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
            : !string.IsNullOrEmpty(f.name) ? f.name : CardTitle(f) is { Length: > 0 } title && Unnamed().Count(t => CardTitle(t) == title) == 1 ? title
            : "#" + (Unnamed().ToList().IndexOf(f) + 1);

        // A field with no label, placeholder or name (a dialog's lone input) goes by the first text of its card;
        // where a card holds several, by its place among such fields on screen: #1, #2…
        static string CardTitle(TextField f) =>
            f.parent?.Children().OfType<TextElement>().Where(t => !(t is Button)).Select(t => Plain(t.text)).FirstOrDefault(t => t.Length > 0) ?? "";

        static IEnumerable<TextField> Unnamed() => VisibleElements().OfType<TextField>()
            .Where(t => string.IsNullOrEmpty(t.label) && string.IsNullOrEmpty(t.textEdition.placeholder) && string.IsNullOrEmpty(t.name));

        // A button's caption: its text, else the text of the labels inside it, else its name.
        static string Caption(Button b) =>
            Plain(b.text) is { Length: > 0 } text ? text
            : string.Join(" ", Visible(b).OfType<TextElement>().Select(t => Plain(t.text)).Where(t => t.Length > 0)) is { Length: > 0 } inner ? inner
            : b.name ?? "";

        // The visible UI in tree order, then what OnGUI drew, then the log lines since the last show.
        public string Show()
        {
            var output = new StringBuilder();
            foreach (VisualElement root in Roots()) Describe(root, output);
            foreach (var d in IMGUIInput.Drawn) output.AppendLine(d.button ? $"[{d.text}]" : d.text);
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

        // The visible enabled button with that caption; failing that, a visible label with that text
        // (labels such as the chat line or a name in chat take taps too), then an OnGUI button.
        string Click(string text)
        {
            VisualElement[] enabled = VisibleElements().Where(e => e.enabledInHierarchy).ToArray();
            VisualElement target = Match(enabled.OfType<Button>().ToArray(), Caption, text, out string problem)
                // "<row text> <caption>" picks the button of one row (e.g. "Arrows Drop"), a row's text being the
                // first text shown in an element enclosing the button.
                ?? enabled.OfType<Button>().FirstOrDefault(b => RowTexts(b).Any(r => string.Equals(r + " " + Caption(b), text, StringComparison.OrdinalIgnoreCase)))
                ?? Match(enabled.OfType<TextElement>().Where(t => !(t is Button)).ToArray(), t => Plain(t.text), text, out _);
            if (target == null)
            {
                // Then the buttons the last OnGUI pass drew (the map credits).
                string[] drawn = IMGUIInput.Drawn.Where(d => d.button).Select(d => d.text).ToArray();
                string hit = drawn.FirstOrDefault(c => string.Equals(c, text, StringComparison.OrdinalIgnoreCase))
                    ?? (drawn.Count(c => c.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0) == 1
                        ? drawn.First(c => c.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0) : null);
                if (hit == null) return problem;
                IMGUIInput.Click(hit);
                RunFrames(1);
                return "";
            }
            PlayerLoopDriver.Run(() => PanelInput.Click(target));
            RunFrames(1);
            return "";
        }

        static IEnumerable<string> RowTexts(Button b)
        {
            for (VisualElement e = b.parent; e != null; e = e.parent)
                if (Visible(e).OfType<TextElement>().FirstOrDefault(t => !(t is Button) && Plain(t.text).Length > 0) is TextElement t) yield return Plain(t.text);
        }

        static T Match<T>(T[] candidates, Func<T, string> caption, string text, out string problem) where T : VisualElement
        {
            problem = "";
            // Of equal captions the top-most (drawn last, e.g. a dialog's over a list's) wins; "<row title> <caption>"
            // picks one row's (e.g. "Mail Toasts On"), the title being the first text of an enclosing element.
            T exact = candidates.LastOrDefault(b => string.Equals(caption(b), text, StringComparison.OrdinalIgnoreCase))
                ?? candidates.FirstOrDefault(b => string.Equals(b.name, text, StringComparison.OrdinalIgnoreCase))
                ?? candidates.LastOrDefault(b => RowTitles(b, caption(b), candidates, caption).Any(r => string.Equals(r + " " + caption(b), text, StringComparison.OrdinalIgnoreCase)));
            if (exact != null) return exact;
            T[] partial = candidates.Where(b => caption(b).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).ToArray();
            if (partial.Length == 1) return partial[0];
            problem = partial.Length == 0 ? $"no visible enabled button '{text}'" : $"'{text}' matches several buttons";
            return null;
        }

        // The first text shown in each enclosing element that holds no other candidate of that caption.
        static IEnumerable<string> RowTitles<T>(T b, string own, T[] candidates, Func<T, string> caption) where T : VisualElement
        {
            for (VisualElement e = b.parent; e != null; e = e.parent)
            {
                var inside = new HashSet<VisualElement>(Visible(e));
                if (candidates.Count(o => caption(o) == own && inside.Contains(o)) != 1) yield break;
                if (Visible(e).OfType<TextElement>().FirstOrDefault(t => !(t is Button) && Plain(t.text).Length > 0) is TextElement t) yield return Plain(t.text);
            }
        }

        // The key goes to the focused UI element (Enter also submits); Escape is also a keyboard press.
        string Key(string name)
        {
            IPanel panel = Roots().FirstOrDefault()?.panel;
            switch (name.ToLowerInvariant())
            {
                case "escape":
                    PlayerLoopDriver.Run(() => PanelInput.Key(panel, KeyCode.Escape, '\0'));
                    Keyboard.current.escapeKey.QueueState(true);
                    Keyboard.current.escapeKey.QueueState(false);
                    RunFrames(2);
                    return "";
                case "enter":
                    PlayerLoopDriver.Run(() => PanelInput.Key(panel, KeyCode.Return, '\n'));
                    RunFrames(1);
                    return "";
                default:
                    return "usage: key escape|enter";
            }
        }

        // Presses and releases the mouse where the map shows that coordinate, so the map's own input
        // code sees the tap.
        string Tap(double latitude, double longitude)
        {
            if (ScreenPoint(latitude, longitude, out Vector2 point) is string refused) return refused;
            Mouse mouse = Mouse.current;
            mouse.position.Set(point);
            mouse.leftButton.QueueState(true);
            mouse.leftButton.QueueState(false);
            RunFrames(2);
            return "";
        }

        // Presses the mouse where the map shows the first point, moves it in small steps over several frames to where
        // the map showed the second, and releases, as a hand would: the map's own input code sees a pan.
        string Drag(double fromLatitude, double fromLongitude, double toLatitude, double toLongitude)
        {
            if (ScreenPoint(fromLatitude, fromLongitude, out Vector2 from) is string refused) return refused;
            if (ScreenPoint(toLatitude, toLongitude, out Vector2 to) is string refusedTo) return refusedTo;
            Mouse mouse = Mouse.current;
            mouse.position.Set(from);
            mouse.leftButton.QueueState(true);
            RunFrames(1);
            for (int i = 1; i <= 10; i++)
            {
                mouse.position.Set(from + (to - from) * (i / 10f));
                RunFrames(1);
            }
            mouse.leftButton.QueueState(false);
            RunFrames(2);
            return "";
        }

        // Where the map shows the coordinate on the screen; null, or why there is no such point.
        string ScreenPoint(double latitude, double longitude, out Vector2 point)
        {
            point = default;
            Camera camera = Camera.main;
            if (camera == null) return "the map is not ready";
            Vector3 screen = camera.WorldToScreenPoint(Map.GeoToWorldPosition(new GeoCoordinate(latitude, longitude)));
            if (screen.x < 0 || screen.y < 0 || screen.x >= Screen.width || screen.y >= Screen.height) return "that point is off the screen";
            point = new Vector2(screen.x, screen.y);
            return null;
        }
    }
}
