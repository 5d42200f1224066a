// Stand-in for Unity's UI Toolkit (not Unity's code): the VisualElement tree with names, class lists,
// userData, focus, inline styles kept as state, enabled state and picking mode; events that are really
// dispatched (trickle-down, at target, bubble-up, StopPropagation); the element types the game builds;
// the per-element scheduler, run by the player loop; UIDocument panels and VisualTreeAsset read from plain
// UXML. No layout is computed (layout stays NaN) and nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Return = 13, Escape = 27, KeypadEnter = 271,
    }
}

namespace UnityEngine.UIElements
{
    public delegate void EventCallback<in TEventType>(TEventType evt);
    public enum TrickleDown { NoTrickleDown, TrickleDown }
    public enum PickingMode { Position, Ignore }
    public enum DisplayStyle { Flex, None }
    public enum Visibility { Visible, Hidden }
    public enum Position { Relative, Absolute }
    public enum WhiteSpace { Normal, NoWrap }
    public enum ScrollViewMode { Vertical, Horizontal, VerticalAndHorizontal }
    public enum ScrollerVisibility { Auto, AlwaysVisible, Hidden }
    public enum StyleKeyword { Undefined, Null, Auto, None, Initial }
    public enum LengthUnit { Pixel, Percent }
    public enum PanelScaleMode { ConstantPixelSize, ConstantPhysicalSize, ScaleWithScreenSize }
    public enum PanelScreenMatchMode { MatchWidthOrHeight, Shrink, Expand }

    public abstract class EventBase
    {
        internal bool isPropagationStopped;
        internal virtual bool Bubbles => true;
        public void StopPropagation() => isPropagationStopped = true;
    }

    public abstract class EventBase<T> : EventBase where T : EventBase<T>, new() { }

    public sealed class ClickEvent : EventBase<ClickEvent> { }
    public sealed class PointerDownEvent : EventBase<PointerDownEvent> { }
    public sealed class PointerUpEvent : EventBase<PointerUpEvent> { }
    public sealed class NavigationSubmitEvent : EventBase<NavigationSubmitEvent> { }
    public sealed class FocusInEvent : EventBase<FocusInEvent> { }
    public sealed class FocusOutEvent : EventBase<FocusOutEvent> { }
    public sealed class DetachFromPanelEvent : EventBase<DetachFromPanelEvent> { internal override bool Bubbles => false; }

    public sealed class KeyDownEvent : EventBase<KeyDownEvent>
    {
        public KeyCode keyCode { get; private set; }
        public char character { get; private set; }
        internal static KeyDownEvent GetPooled(char character, KeyCode keyCode) => new KeyDownEvent { character = character, keyCode = keyCode };
    }

    public sealed class ChangeEvent<T> : EventBase<ChangeEvent<T>>
    {
        public T newValue { get; private set; }
        internal static ChangeEvent<T> GetPooled(T newValue) => new ChangeEvent<T> { newValue = newValue };
    }

    public abstract class CallbackEventHandler
    {
        readonly List<(Type type, Delegate original, Action<EventBase> invoke, TrickleDown phase)> callbacks = new List<(Type, Delegate, Action<EventBase>, TrickleDown)>();

        public void RegisterCallback<TEventType>(EventCallback<TEventType> callback, TrickleDown useTrickleDown = TrickleDown.NoTrickleDown)
            where TEventType : EventBase<TEventType>, new()
        {
            if (callbacks.Any(c => c.type == typeof(TEventType) && Equals(c.original, callback) && c.phase == useTrickleDown)) return;
            callbacks.Add((typeof(TEventType), callback, e => callback((TEventType)e), useTrickleDown));
        }

        internal void Invoke(EventBase evt, TrickleDown phase)
        {
            foreach (var c in callbacks.Where(c => c.phase == phase && c.type == evt.GetType()).ToArray())
            {
                try { c.invoke(evt); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    public abstract class Focusable : CallbackEventHandler
    {
        public bool focusable { get; set; }
        public abstract void Focus();
    }

    public class FocusController
    {
        public Focusable focusedElement { get; private set; }

        internal void SwitchFocus(VisualElement next)
        {
            if (focusedElement == next) return;
            if (focusedElement is VisualElement previous) { focusedElement = null; EventDispatch.Send(previous, new FocusOutEvent()); }
            focusedElement = next;
            if (next != null) EventDispatch.Send(next, new FocusInEvent());
        }
    }

    public interface IPanel
    {
        VisualElement visualTree { get; }
        FocusController focusController { get; }
        VisualElement Pick(Vector2 point);
    }

    internal sealed class Panel : IPanel
    {
        public Panel() { visualTree = new VisualElement { name = "root", ownerPanel = this }; }
        public VisualElement visualTree { get; }
        public FocusController focusController { get; } = new FocusController();

        // The top-most pickable, displayed element whose layout holds the point. Layout is never
        // resolved here (NaN), so no element holds any point.
        public VisualElement Pick(Vector2 point) => Pick(visualTree, point);

        static VisualElement Pick(VisualElement e, Vector2 point)
        {
            if (e.style.display == DisplayStyle.None) return null;
            for (int i = e.kids.Count - 1; i >= 0; i--)
                if (Pick(e.kids[i], point) is VisualElement hit) return hit;
            return e.pickingMode == PickingMode.Position && e.layout.Contains(point) ? e : null;
        }
    }

    public static class RuntimePanelUtils
    {
        // The panel matches the 720x1280 reference resolution, so panel units equal screen pixels.
        public static Vector2 ScreenToPanel(IPanel panel, Vector2 screenPosition) => screenPosition;
    }

    public struct Length
    {
        readonly float value;
        readonly LengthUnit unit;
        public Length(float value) : this(value, LengthUnit.Pixel) { }
        public Length(float value, LengthUnit unit) { this.value = value; this.unit = unit; }
        public static Length Percent(float value) => new Length(value, LengthUnit.Percent);
        public static implicit operator Length(float value) => new Length(value);
        public override string ToString() => unit == LengthUnit.Percent ? $"{value}%" : $"{value}px";
    }

    public struct Translate
    {
        readonly Length x, y;
        public Translate(Length x, Length y) { this.x = x; this.y = y; }
    }

    public struct Background
    {
        internal Texture2D texture;
        internal Sprite sprite;
    }

    public struct StyleEnum<T> : IEquatable<StyleEnum<T>> where T : struct, IConvertible
    {
        public T value { get; set; }
        public StyleKeyword keyword { get; set; }
        public StyleEnum(T v) { value = v; keyword = StyleKeyword.Undefined; }
        public StyleEnum(StyleKeyword keyword) { value = default; this.keyword = keyword; }
        public static implicit operator StyleEnum<T>(T v) => new StyleEnum<T>(v);
        public static implicit operator StyleEnum<T>(StyleKeyword k) => new StyleEnum<T>(k);
        public static bool operator ==(StyleEnum<T> a, StyleEnum<T> b) => a.Equals(b);
        public static bool operator !=(StyleEnum<T> a, StyleEnum<T> b) => !a.Equals(b);
        public bool Equals(StyleEnum<T> o) => keyword == o.keyword && EqualityComparer<T>.Default.Equals(value, o.value);
        public override bool Equals(object o) => o is StyleEnum<T> s && Equals(s);
        public override int GetHashCode() => HashCode.Combine(value, keyword);
        public override string ToString() => keyword == StyleKeyword.Undefined ? value.ToString() : keyword.ToString();
    }

    public struct StyleFloat
    {
        public float value { get; set; }
        public StyleKeyword keyword { get; set; }
        public StyleFloat(float v) { value = v; keyword = StyleKeyword.Undefined; }
        public StyleFloat(StyleKeyword k) { value = 0f; keyword = k; }
        public static implicit operator StyleFloat(float v) => new StyleFloat(v);
        public static implicit operator StyleFloat(StyleKeyword k) => new StyleFloat(k);
    }

    public struct StyleLength
    {
        public Length value { get; set; }
        public StyleKeyword keyword { get; set; }
        public StyleLength(Length v) { value = v; keyword = StyleKeyword.Undefined; }
        public StyleLength(StyleKeyword k) { value = default; keyword = k; }
        public static implicit operator StyleLength(float v) => new StyleLength(new Length(v));
        public static implicit operator StyleLength(Length v) => new StyleLength(v);
        public static implicit operator StyleLength(StyleKeyword k) => new StyleLength(k);
    }

    public struct StyleColor
    {
        public Color value { get; set; }
        public StyleKeyword keyword { get; set; }
        public StyleColor(Color v) { value = v; keyword = StyleKeyword.Undefined; }
        public StyleColor(StyleKeyword k) { value = default; keyword = k; }
        public static implicit operator StyleColor(Color v) => new StyleColor(v);
        public static implicit operator StyleColor(StyleKeyword k) => new StyleColor(k);
    }

    public struct StyleBackground
    {
        public Background value { get; set; }
        public StyleKeyword keyword { get; set; }
        public StyleBackground(Texture2D v) { value = new Background { texture = v }; keyword = StyleKeyword.Undefined; }
        public StyleBackground(Sprite v) { value = new Background { sprite = v }; keyword = StyleKeyword.Undefined; }
        public StyleBackground(StyleKeyword k) { value = default; keyword = k; }
        public static implicit operator StyleBackground(Texture2D v) => new StyleBackground(v);
        public static implicit operator StyleBackground(StyleKeyword k) => new StyleBackground(k);
    }

    public struct StyleTranslate
    {
        public Translate value { get; set; }
        public StyleKeyword keyword { get; set; }
        public StyleTranslate(Translate v) { value = v; keyword = StyleKeyword.Undefined; }
        public StyleTranslate(StyleKeyword k) { value = default; keyword = k; }
        public static implicit operator StyleTranslate(Translate v) => new StyleTranslate(v);
    }

    public interface IStyle
    {
        StyleEnum<DisplayStyle> display { get; set; }
        StyleEnum<Visibility> visibility { get; set; }
        StyleEnum<Position> position { get; set; }
        StyleEnum<WhiteSpace> whiteSpace { get; set; }
        StyleFloat flexGrow { get; set; }
        StyleFloat opacity { get; set; }
        StyleLength top { get; set; }
        StyleLength bottom { get; set; }
        StyleLength left { get; set; }
        StyleLength right { get; set; }
        StyleLength width { get; set; }
        StyleLength height { get; set; }
        StyleLength minWidth { get; set; }
        StyleLength maxHeight { get; set; }
        StyleLength marginTop { get; set; }
        StyleLength marginBottom { get; set; }
        StyleLength marginRight { get; set; }
        StyleLength paddingTop { get; set; }
        StyleLength paddingBottom { get; set; }
        StyleLength paddingLeft { get; set; }
        StyleLength paddingRight { get; set; }
        StyleLength fontSize { get; set; }
        StyleTranslate translate { get; set; }
        StyleBackground backgroundImage { get; set; }
        StyleColor color { get; set; }
        StyleColor backgroundColor { get; set; }
    }

    // Inline style values as set; an unset value reads back with keyword Null (equal to no enum value).
    internal sealed class InlineStyle : IStyle
    {
        public StyleEnum<DisplayStyle> display { get; set; } = StyleKeyword.Null;
        public StyleEnum<Visibility> visibility { get; set; } = StyleKeyword.Null;
        public StyleEnum<Position> position { get; set; } = StyleKeyword.Null;
        public StyleEnum<WhiteSpace> whiteSpace { get; set; } = StyleKeyword.Null;
        public StyleFloat flexGrow { get; set; } = StyleKeyword.Null;
        public StyleFloat opacity { get; set; } = StyleKeyword.Null;
        public StyleLength top { get; set; } = StyleKeyword.Null;
        public StyleLength bottom { get; set; } = StyleKeyword.Null;
        public StyleLength left { get; set; } = StyleKeyword.Null;
        public StyleLength right { get; set; } = StyleKeyword.Null;
        public StyleLength width { get; set; } = StyleKeyword.Null;
        public StyleLength height { get; set; } = StyleKeyword.Null;
        public StyleLength minWidth { get; set; } = StyleKeyword.Null;
        public StyleLength maxHeight { get; set; } = StyleKeyword.Null;
        public StyleLength marginTop { get; set; } = StyleKeyword.Null;
        public StyleLength marginBottom { get; set; } = StyleKeyword.Null;
        public StyleLength marginRight { get; set; } = StyleKeyword.Null;
        public StyleLength paddingTop { get; set; } = StyleKeyword.Null;
        public StyleLength paddingBottom { get; set; } = StyleKeyword.Null;
        public StyleLength paddingLeft { get; set; } = StyleKeyword.Null;
        public StyleLength paddingRight { get; set; } = StyleKeyword.Null;
        public StyleLength fontSize { get; set; } = StyleKeyword.Null;
        public StyleTranslate translate { get; set; } = new StyleTranslate(StyleKeyword.Null);
        public StyleBackground backgroundImage { get; set; } = StyleKeyword.Null;
        public StyleColor color { get; set; } = StyleKeyword.Null;
        public StyleColor backgroundColor { get; set; } = StyleKeyword.Null;
    }

    public interface IResolvedStyle
    {
        float width { get; }
        float height { get; }
    }

    sealed class UnresolvedStyle : IResolvedStyle
    {
        internal static readonly UnresolvedStyle Instance = new UnresolvedStyle();
        public float width => float.NaN;
        public float height => float.NaN;
    }

    public interface IVisualElementScheduler
    {
        IVisualElementScheduledItem Execute(Action updateEvent);
    }

    public interface IVisualElementScheduledItem
    {
        void Resume();
        void Pause();
        void ExecuteLater(long delayMs);
        IVisualElementScheduledItem StartingIn(long delayMs);
        IVisualElementScheduledItem Every(long intervalMs);
        IVisualElementScheduledItem Until(Func<bool> stopCondition);
    }

    // Items run only while their element is attached to a panel; times are the loop's unscaled clock.
    internal static class Scheduler
    {
        static readonly List<Item> items = new List<Item>();
        static long Now => (long)(Time.unscaledTime * 1000);

        internal sealed class Item : IVisualElementScheduledItem
        {
            internal Action action;
            internal long delay, interval, start;
            internal Func<bool> until;
            internal VisualElement element;
            internal bool isActive => items.Contains(this);
            public void Resume() { if (!isActive) { start = Now; items.Add(this); } }
            public void Pause() => items.Remove(this);
            public void ExecuteLater(long delayMs) { delay = delayMs; start = Now; Resume(); }
            public IVisualElementScheduledItem StartingIn(long delayMs) { delay = delayMs; start = Now; return this; }
            public IVisualElementScheduledItem Every(long intervalMs) { interval = intervalMs; return this; }
            public IVisualElementScheduledItem Until(Func<bool> stopCondition) { until = stopCondition; return this; }
        }

        internal sealed class ForElement : IVisualElementScheduler
        {
            readonly VisualElement element;
            internal ForElement(VisualElement element) { this.element = element; }
            public IVisualElementScheduledItem Execute(Action updateEvent)
            {
                var item = new Item { action = updateEvent, element = element, start = Now };
                items.Add(item);
                return item;
            }
        }

        internal static void Clear() => items.Clear();

        internal static void Tick(long now)
        {
            foreach (Item item in items.ToArray())
            {
                if (!item.isActive || item.element.panel == null || now - item.start < item.delay) continue;
                if (item.until != null && item.until()) { item.Pause(); continue; }
                if (item.interval > 0) { item.start = now; item.delay = item.interval; }
                else item.Pause();
                try { item.action(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    internal static class EventDispatch
    {
        // Trickle-down from the root, both phases at the target, then bubble-up unless stopped.
        internal static void Send(VisualElement target, EventBase evt)
        {
            var path = new List<VisualElement>();
            for (VisualElement p = target.parent; p != null; p = p.parent) path.Insert(0, p);
            if (evt.Bubbles)
                foreach (VisualElement p in path) { if (evt.isPropagationStopped) return; p.Invoke(evt, TrickleDown.TrickleDown); }
            if (evt.isPropagationStopped) return;
            target.Invoke(evt, TrickleDown.TrickleDown);
            target.Invoke(evt, TrickleDown.NoTrickleDown);
            if (!evt.Bubbles) return;
            for (int i = path.Count - 1; i >= 0 && !evt.isPropagationStopped; i--) path[i].Invoke(evt, TrickleDown.NoTrickleDown);
        }
    }

    public class VisualElement : Focusable
    {
        internal readonly List<VisualElement> kids = new List<VisualElement>();
        internal Panel ownerPanel;
        readonly List<string> classes = new List<string>();
        IVisualElementScheduler scheduler;

        public string name { get; set; }
        public object userData { get; set; }
        public PickingMode pickingMode { get; set; }
        public IStyle style { get; } = new InlineStyle();
        public IResolvedStyle resolvedStyle => UnresolvedStyle.Instance;
        public Rect layout => new Rect(float.NaN, float.NaN, float.NaN, float.NaN);
        public IVisualElementScheduler schedule => scheduler ??= new Scheduler.ForElement(this);
        public virtual VisualElement contentContainer => this;
        public VisualElement parent { get; private set; }

        public IPanel panel
        {
            get
            {
                VisualElement e = this;
                while (e.parent != null) e = e.parent;
                return e.ownerPanel;
            }
        }

        public bool enabledSelf { get; private set; } = true;
        public bool enabledInHierarchy => enabledSelf && (parent?.enabledInHierarchy ?? true);
        public void SetEnabled(bool value) => enabledSelf = value;

        public int childCount => contentContainer.kids.Count;
        public VisualElement this[int key] => contentContainer.kids[key];
        public IEnumerable<VisualElement> Children() => contentContainer.kids.ToArray();

        public void Add(VisualElement child) => Insert(childCount, child);
        public void Insert(int index, VisualElement element) => contentContainer.HierarchyInsert(index, element);
        public void Remove(VisualElement element) { if (element?.parent == contentContainer) element.RemoveFromHierarchy(); }
        public void RemoveAt(int index) => contentContainer.kids[index].RemoveFromHierarchy();
        public void Clear() { foreach (VisualElement child in contentContainer.kids.ToArray()) child.RemoveFromHierarchy(); }

        internal void HierarchyInsert(int index, VisualElement child)
        {
            if (child == null) throw new ArgumentNullException(nameof(child));
            if (child.parent != null)
            {
                if (child.parent == this && kids.IndexOf(child) < index) index--;
                child.Detach(panel);
            }
            child.parent = this;
            kids.Insert(Math.Min(index, kids.Count), child);
        }

        public void RemoveFromHierarchy() => Detach(null);

        // Leaves the parent; DetachFromPanelEvent goes to the subtree if it leaves its panel.
        void Detach(IPanel staysIn)
        {
            if (parent == null) return;
            IPanel current = panel;
            if (current != null && current != staysIn)
            {
                if (current.focusController.focusedElement is VisualElement f && (f == this || Contains(f))) current.focusController.SwitchFocus(null);
                foreach (VisualElement e in SelfAndDescendants()) EventDispatch.Send(e, new DetachFromPanelEvent());
            }
            parent.kids.Remove(this);
            parent = null;
        }

        internal IEnumerable<VisualElement> SelfAndDescendants()
        {
            yield return this;
            foreach (VisualElement child in kids.ToArray())
                foreach (VisualElement e in child.SelfAndDescendants()) yield return e;
        }

        internal bool Contains(VisualElement child)
        {
            for (VisualElement p = child?.parent; p != null; p = p.parent) if (p == this) return true;
            return false;
        }

        public void BringToFront()
        {
            if (parent == null) return;
            parent.kids.Remove(this);
            parent.kids.Add(this);
        }

        public void AddToClassList(string className) { if (!classes.Contains(className)) classes.Add(className); }
        public void RemoveFromClassList(string className) => classes.Remove(className);
        public void EnableInClassList(string className, bool enable) { if (enable) AddToClassList(className); else RemoveFromClassList(className); }
        internal bool ClassListContains(string className) => classes.Contains(className);

        public override void Focus() { if (focusable && panel != null) panel.focusController.SwitchFocus(this); }
    }

    public class TemplateContainer : VisualElement { }

    public class TextElement : VisualElement
    {
        public virtual string text { get; set; } = "";
        public bool enableRichText { get; set; } = true;
    }

    public class Label : TextElement
    {
        public Label() { }
        public Label(string text) { this.text = text; }
    }

    public class Button : TextElement
    {
        public event Action clicked;

        public Button() : this(null) { }
        public Button(Action clickEvent)
        {
            focusable = true;
            clicked += clickEvent;
            RegisterCallback<ClickEvent>(_ => { if (enabledInHierarchy) clicked?.Invoke(); });
        }
    }

    public interface INotifyValueChanged<T>
    {
        T value { get; set; }
        void SetValueWithoutNotify(T newValue);
    }

    public static class INotifyValueChangedExtensions
    {
        public static bool RegisterValueChangedCallback<T>(this INotifyValueChanged<T> control, EventCallback<ChangeEvent<T>> callback)
        {
            if (!(control is CallbackEventHandler handler)) return false;
            handler.RegisterCallback(callback);
            return true;
        }
    }

    public interface ITextEdition
    {
        string placeholder { get; set; }
        bool hidePlaceholderOnFocus { get; set; }
    }

    public class TextField : VisualElement, INotifyValueChanged<string>, ITextEdition
    {
        string current = "";

        public TextField() { focusable = true; }

        public string label { get; set; }
        public bool multiline { get; set; }
        public int maxLength { get; set; } = -1;
        public bool isPasswordField { get; set; }
        public ITextEdition textEdition => this;
        public string placeholder { get; set; }
        public bool hidePlaceholderOnFocus { get; set; }
        public string text => current;

        public string value
        {
            get => current;
            set
            {
                string previous = current;
                SetValueWithoutNotify(value);
                if (previous != current) EventDispatch.Send(this, ChangeEvent<string>.GetPooled(current));
            }
        }

        public void SetValueWithoutNotify(string newValue) => current = newValue ?? "";
    }

    public class ScrollView : VisualElement
    {
        readonly VisualElement content = new VisualElement { name = "unity-content-container" };

        public ScrollView() : this(ScrollViewMode.Vertical) { }
        public ScrollView(ScrollViewMode scrollViewMode)
        {
            contentViewport = new VisualElement { name = "unity-content-viewport" };
            HierarchyInsert(0, contentViewport);
            contentViewport.HierarchyInsert(0, content);
        }

        public VisualElement contentViewport { get; }
        public override VisualElement contentContainer => content;
        public Vector2 scrollOffset { get; set; }
        public ScrollerVisibility horizontalScrollerVisibility { get; set; }
        public ScrollerVisibility verticalScrollerVisibility { get; set; }
    }

    public static class UQueryExtensions
    {
        // Depth-first over the hierarchy, the element itself included.
        public static T Q<T>(this VisualElement e, string name = null, string className = null) where T : VisualElement =>
            e.SelfAndDescendants().OfType<T>().FirstOrDefault(x => (name == null || x.name == name) && (className == null || x.ClassListContains(className)));

        public static VisualElement Q(this VisualElement e, string name = null, string className = null) => e.Q<VisualElement>(name, className);
    }

    public class PanelSettings : ScriptableObject
    {
        public PanelScaleMode scaleMode { get; set; }
        public PanelScreenMatchMode screenMatchMode { get; set; }
        public Vector2Int referenceResolution { get; set; }
    }

    // Each document owns a panel; its root exists as soon as the component does.
    public class UIDocument : MonoBehaviour
    {
        Panel panelObject;
        public PanelSettings panelSettings { get; set; }
        public VisualElement rootVisualElement => (panelObject ??= new Panel()).visualTree;

        internal override void OnRemoved()
        {
            if (panelObject == null) return;
            foreach (VisualElement e in panelObject.visualTree.SelfAndDescendants().ToArray()) EventDispatch.Send(e, new DetachFromPanelEvent());
            panelObject.visualTree.ownerPanel = null;
        }
    }

    // Built from plain UXML: element type, name, text, class, picking-mode and inline display.
    public class VisualTreeAsset : ScriptableObject
    {
        XElement document;

        internal static VisualTreeAsset FromUxml(string uxml) => new VisualTreeAsset { document = XDocument.Parse(uxml).Root };

        public TemplateContainer Instantiate()
        {
            var container = new TemplateContainer();
            CloneTree(container);
            return container;
        }

        public void CloneTree(VisualElement target)
        {
            foreach (XElement child in document.Elements()) Build(child, target);
        }

        static void Build(XElement xml, VisualElement parent)
        {
            VisualElement e;
            switch (xml.Name.LocalName)
            {
                case "Style": case "Template": return;
                case "Label": e = new Label(); break;
                case "Button": e = new Button(); break;
                case "TextField": e = new TextField(); break;
                case "ScrollView": e = new ScrollView(); break;
                case "TemplateContainer": e = new TemplateContainer(); break;
                default: e = new VisualElement(); break;
            }
            e.name = (string)xml.Attribute("name");
            foreach (string c in ((string)xml.Attribute("class") ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries)) e.AddToClassList(c);
            if (e is TextElement t && xml.Attribute("text") != null) t.text = (string)xml.Attribute("text");
            if (e is TextField f)
            {
                f.label = (string)xml.Attribute("label");
                f.SetValueWithoutNotify((string)xml.Attribute("value"));
                f.isPasswordField = (string)xml.Attribute("password") == "true";
            }
            if ((string)xml.Attribute("picking-mode") is string pick && Enum.TryParse(pick, true, out PickingMode mode)) e.pickingMode = mode;
            foreach (string rule in ((string)xml.Attribute("style") ?? "").Split(';'))
            {
                string[] kv = rule.Split(':');
                if (kv.Length == 2 && kv[0].Trim() == "display") e.style.display = kv[1].Trim() == "none" ? DisplayStyle.None : DisplayStyle.Flex;
            }
            parent.Add(e);
            foreach (XElement child in xml.Elements()) Build(child, e);
        }
    }

    // Stand-in hooks for the host: what a player's pointer and keyboard would deliver to the panel.
    public static class PanelInput
    {
        // Pointer down/up and click on an enabled element; false when it is disabled.
        public static bool Click(VisualElement element)
        {
            if (element == null || !element.enabledInHierarchy) return false;
            EventDispatch.Send(element, new PointerDownEvent());
            element.Focus();
            EventDispatch.Send(element, new PointerUpEvent());
            EventDispatch.Send(element, new ClickEvent());
            return true;
        }

        // Focuses the field and sets its text as typing would (raising ChangeEvent).
        public static bool Type(TextField field, string text)
        {
            if (field == null || !field.enabledInHierarchy) return false;
            field.Focus();
            field.value = field.maxLength >= 0 && text.Length > field.maxLength ? text.Substring(0, field.maxLength) : text;
            return true;
        }

        // A key press delivered to the focused element (or the panel root); Enter also submits.
        public static void Key(IPanel panel, KeyCode keyCode, char character)
        {
            if (panel == null) return;
            VisualElement target = panel.focusController.focusedElement as VisualElement ?? panel.visualTree;
            EventDispatch.Send(target, KeyDownEvent.GetPooled(character, keyCode));
            if (keyCode == KeyCode.Return || keyCode == KeyCode.KeypadEnter) EventDispatch.Send(target, new NavigationSubmitEvent());
        }
    }
}
