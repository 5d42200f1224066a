/*
 * Builds a loading overlay with a title, a tagline, a status line and three pulsing dots, and adds
 * it to the layer visible from construction. A repeating scheduled item moves the "on" class to
 * the next dot every 350 ms. Show resumes that ticker and Hide pauses it. Hide adds a hidden class
 * at once and schedules the real display:none 300 ms later. Calling Show during that window
 * cancels the pending hide and restores the overlay.
 */
using UnityEngine;
using UnityEngine.UIElements;

namespace WalkingSkeleton.UiToolkit
{
    /// <summary>
    /// Boot/auth-in-flight loading overlay. No completion signal; runs as long as whatever's
    /// in flight is in flight. The three-dot pulse is a single `_litDot` index advanced on a
    /// Schedule.Every tick — cheap in UI Toolkit, no per-frame Tick() needed while hidden.
    /// </summary>
    public sealed class LoadingScreen
    {
        private const long DotStepMs = 350;

        private readonly VisualElement _root;
        private readonly Label _status;
        private readonly VisualElement[] _dots;
        private readonly IVisualElementScheduledItem _dotTicker;
        /// <summary>
        /// The delayed hide from the latest Hide call. Show pauses and drops it.
        /// </summary>
        private IVisualElementScheduledItem _pendingHide;
        private int _litDot;
        /// <summary>
        /// True from a Hide call until its delayed step runs, or until Show cancels it.
        /// </summary>
        private bool _hiding;

        /// <summary>
        /// Reports false as soon as the fade starts, although the element stays displayed for 300
        /// ms more.
        /// </summary>
        public bool IsVisible => _root.style.display != DisplayStyle.None && !_hiding;

        public LoadingScreen(VisualElement layer)
        {
            _root = new VisualElement { name = "loading-root" };
            _root.AddToClassList("cf-loading-root");
            layer.Add(_root);

            var title = new Label("RALLAVIK") { pickingMode = PickingMode.Ignore };
            title.AddToClassList("cf-loading-title");
            title.AddToClassList("cf-font-display");
            _root.Add(title);

            var tagline = new Label("Claim the world. Defend your kingdom.") { pickingMode = PickingMode.Ignore };
            tagline.AddToClassList("cf-loading-tagline");
            tagline.AddToClassList("cf-font-body");
            _root.Add(tagline);

            _status = new Label { pickingMode = PickingMode.Ignore, text = "" };
            _status.AddToClassList("cf-loading-status");
            _status.AddToClassList("cf-font-body");
            _root.Add(_status);

            var dotsRow = new VisualElement { pickingMode = PickingMode.Ignore };
            dotsRow.AddToClassList("cf-loading-dots");
            _dots = new VisualElement[3];
            for (var i = 0; i < _dots.Length; i++)
            {
                _dots[i] = new VisualElement { pickingMode = PickingMode.Ignore };
                _dots[i].AddToClassList("cf-loading-dot");
                dotsRow.Add(_dots[i]);
            }
            _root.Add(dotsRow);

            // The ticker starts running at construction because the overlay begins visible.
            _dotTicker = _root.schedule.Execute(StepDots).Every(DotStepMs);
        }

        public void Show(string status)
        {
            // Cancels a pending hide. Clearing _hiding below also makes a callback that still
            // fires do nothing.
            _pendingHide?.Pause();
            _pendingHide = null;
            _hiding = false;
            _root.RemoveFromClassList("cf-loading-root--hidden");
            _root.style.display = DisplayStyle.Flex;
            _dotTicker.Resume();
            SetStatus(status, danger: false);
        }

        public void SetStatus(string status, bool danger = false)
        {
            _status.text = status;
            if (danger)
            {
                _status.AddToClassList("cf-loading-status--danger");
            }
            else
            {
                _status.RemoveFromClassList("cf-loading-status--danger");
            }
        }

        /// <summary>Fades out (.3s), then hides — IsVisible goes false the moment the fade
        /// starts.</summary>
        public void Hide()
        {
            // Hiding an already hidden or fading overlay is a no-op, so repeated calls do not
            // stack delayed hides.
            if (_root.style.display == DisplayStyle.None || _hiding)
            {
                return;
            }
            _hiding = true;
            _dotTicker.Pause();
            _root.AddToClassList("cf-loading-root--hidden");
            _pendingHide = _root.schedule.Execute(() =>
            {
                // Guard for the case where Show ran after this hide was scheduled.
                if (!_hiding)
                {
                    return;
                }
                _root.style.display = DisplayStyle.None;
                _hiding = false;
            });
            // The 300 ms delay lets the hidden-class styling play before the element leaves
            // layout.
            _pendingHide.StartingIn(300);
        }

        private void StepDots()
        {
            // Wraps through 0, 1, 2 and back to 0. _litDot starts at 0, so the first step lights
            // dot 1.
            _litDot = (_litDot + 1) % _dots.Length;
            for (var i = 0; i < _dots.Length; i++)
            {
                if (i == _litDot)
                {
                    _dots[i].AddToClassList("cf-loading-dot--on");
                }
                else
                {
                    _dots[i].RemoveFromClassList("cf-loading-dot--on");
                }
            }
        }
    }
}
