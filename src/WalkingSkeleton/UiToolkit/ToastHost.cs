/*
 * Shows short text toasts in a layer that ignores pointer input, keeping at most three on screen
 * and queuing the rest in arrival order. Each shown toast schedules its own entry, exit and
 * removal on its scheduler. Removal frees a slot and shows the next queued text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;

namespace WalkingSkeleton.UiToolkit
{
    /// <summary>
    /// Toast notifications — passive, auto-dismissing, max three visible.
    /// Further toasts wait in a queue until a visible one is retired.
    /// </summary>
    public sealed class ToastHost
    {
        /// <summary>
        /// Timeline for each toast: the enter class is dropped at 30 ms, the exit class is added at
        /// 4000 ms, and the element is removed at 4350 ms, leaving FadeMs for the exit styling.
        /// </summary>
        private const int MaxVisible = 3;
        private const long LifetimeMs = 4000;
        private const long FadeMs = 350;

        private readonly VisualElement _root;
        private readonly List<VisualElement> _visible = new List<VisualElement>();
        private readonly Queue<string> _queued = new Queue<string>();

        public ToastHost(VisualElement layer, bool mobileLayout)
        {
            _root = new VisualElement { name = "toast-host", pickingMode = PickingMode.Ignore };
            _root.AddToClassList("toast-host");
            _root.AddToClassList(mobileLayout ? "toast-host--top" : "toast-host--bottom-left");
            layer.Add(_root);
        }

        public void Show(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return;
            }

            // With three visible, a fourth text waits. Five quick calls show three toasts and
            // queue two, and each removal at 4350 ms promotes one.
            if (_visible.Count >= MaxVisible)
            {
                _queued.Enqueue(text);
                return;
            }

            Label toast = new Label(text) { pickingMode = PickingMode.Ignore };
            // Rich text is off, so markup in the text is shown literally.
            toast.enableRichText = false;
            toast.AddToClassList("toast");
            toast.AddToClassList("toast--enter");
            _root.Add(toast);
            _visible.Add(toast);

            toast.schedule.Execute(() => toast.RemoveFromClassList("toast--enter")).ExecuteLater(30);
            toast.schedule.Execute(() => toast.AddToClassList("toast--exit")).ExecuteLater(LifetimeMs);
            toast.schedule.Execute(() => Retire(toast)).ExecuteLater(LifetimeMs + FadeMs);
        }

        private void Retire(VisualElement toast)
        {
            _visible.Remove(toast);
            toast.RemoveFromHierarchy();
            if (_queued.Count > 0)
            {
                // Show is called with a slot already free, so the dequeued text is displayed
                // rather than queued again.
                Show(_queued.Dequeue());
            }
        }
    }
}
