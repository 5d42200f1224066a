// Stand-in for Unity's Input System package (not Unity's code): Keyboard / Mouse / Touchscreen / Pointer
// devices whose state the host queues (button presses, pixel positions with a bottom-left origin); the
// player loop applies one queued change per control each frame, which yields wasPressedThisFrame /
// wasReleasedThisFrame / isPressed as the game reads them.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        internal static readonly List<ButtonControl> Buttons = new List<ButtonControl>();
        internal static readonly List<Vector2Control> Vectors = new List<Vector2Control>();

        internal static void Update()
        {
            foreach (ButtonControl b in Buttons.ToArray()) b.Step();
            foreach (Vector2Control v in Vectors.ToArray()) v.Step();
        }
    }

    public abstract class InputDevice { }

    public abstract class InputControl<TValue>
    {
        public abstract TValue ReadValue();
    }

    public class Pointer : InputDevice
    {
        public Vector2Control position { get; } = new Vector2Control();
        /// <summary>
        /// This is always the mouse in this stub. Unity's Pointer.current is whichever pointer
        /// device was added or used last, which can be a touchscreen.
        /// </summary>
        public static Pointer current => Mouse.current;
    }

    public class Mouse : Pointer
    {
        /// <summary>
        /// This is publicly settable and starts as a new Mouse, so it is never null by default. In
        /// Unity, Mouse.current is null when no mouse is connected, and only the input system sets
        /// it.
        /// </summary>
        public static new Mouse current { get; set; } = new Mouse();
        public ButtonControl leftButton { get; } = new ButtonControl();
        public Vector2Control scroll { get; } = new Vector2Control(true);
    }

    public class Keyboard : InputDevice
    {
        public static Keyboard current { get; set; } = new Keyboard();
        public KeyControl escapeKey { get; } = new KeyControl();
        public KeyControl equalsKey { get; } = new KeyControl();
        public KeyControl minusKey { get; } = new KeyControl();
        public KeyControl numpadPlusKey { get; } = new KeyControl();
        public KeyControl numpadMinusKey { get; } = new KeyControl();
    }

    // Desktop has no touchscreen: current stays null unless the host sets one.
    public class Touchscreen : Pointer
    {
        public static new Touchscreen current { get; set; }
        readonly TouchControl[] touchControls;
        public Touchscreen(int touchCount = 10)
        {
            touchControls = new TouchControl[touchCount];
            for (int i = 0; i < touchCount; i++) touchControls[i] = new TouchControl();
        }
        public ReadOnlyArray<TouchControl> touches => new ReadOnlyArray<TouchControl>(touchControls);
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl : InputControl<float>
    {
        readonly Queue<bool> queued = new Queue<bool>();
        public ButtonControl() { InputSystem.Buttons.Add(this); }

        public bool isPressed { get; private set; }
        public bool wasPressedThisFrame { get; private set; }
        public bool wasReleasedThisFrame { get; private set; }
        public override float ReadValue() => isPressed ? 1f : 0f;

        // Stand-in hook: the host queues a press (true) or release (false); each frame applies one.
        public void QueueState(bool pressed) { lock (queued) queued.Enqueue(pressed); }

        internal void Step()
        {
            bool was = isPressed;
            lock (queued) if (queued.Count > 0) isPressed = queued.Dequeue();
            wasPressedThisFrame = isPressed && !was;
            wasReleasedThisFrame = !isPressed && was;
        }
    }

    public class KeyControl : ButtonControl { }
    public class TouchPressControl : ButtonControl { }

    public class Vector2Control : InputControl<Vector2>
    {
        readonly bool resetsEachFrame;
        Vector2 value, pending;
        bool hasPending;

        public Vector2Control() : this(false) { }
        internal Vector2Control(bool resetsEachFrame)
        {
            this.resetsEachFrame = resetsEachFrame;
            InputSystem.Vectors.Add(this);
        }

        public override Vector2 ReadValue() => value;

        // Stand-in hook: the value the next frame reads (pixels, origin bottom-left, for positions).
        public void Set(Vector2 v) { lock (this) { pending = v; hasPending = true; } }

        internal void Step()
        {
            lock (this)
            {
                if (hasPending) { value = pending; hasPending = false; }
                else if (resetsEachFrame) value = Vector2.zero;
            }
        }
    }

    public class TouchControl
    {
        public TouchPressControl press { get; } = new TouchPressControl();
        public Vector2Control position { get; } = new Vector2Control();
        public bool isInProgress => press.isPressed;
    }
}

namespace UnityEngine.InputSystem.Utilities
{
    public readonly struct ReadOnlyArray<TValue> : IReadOnlyList<TValue>
    {
        readonly TValue[] items;
        public ReadOnlyArray(TValue[] items) { this.items = items ?? new TValue[0]; }
        public int Count => items.Length;
        public TValue this[int index] => items[index];
        public IEnumerator<TValue> GetEnumerator() => ((IEnumerable<TValue>)items).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace UnityEngine.InputSystem.UI
{
    /// <summary>
    /// This body is empty. Unity's module turns pointer, keyboard and navigation input into
    /// EventSystem events, so UI here gets no input from this component.
    /// </summary>
    public class InputSystemUIInputModule : MonoBehaviour { }
}
