/*
 * Keeps a list of UI Toolkit panels and answers whether a screen point lands on a pickable element
 * in any of them, so gameplay input can ignore clicks meant for UI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;

namespace WalkingSkeleton.UiToolkit
{
    /// <summary>Stops mouse clicks on UI toolkit panels from reaching gameplay raycasts.</summary>
    public static class UiInputGuard
    {
        private static readonly List<IPanel> Panels = new();

        public static void RegisterPanel(IPanel panel)
        {
            // Null and already-listed panels are skipped, so the same panel can be passed every
            // frame.
            if (panel == null || Panels.Contains(panel))
            {
                return;
            }

            Panels.Add(panel);
        }

        public static bool IsPointerOverUi(Vector2 screenPosition)
        {
            // Screen y counts up from the bottom, panel y down from the top: on a 1000-pixel-high
            // screen, y 100 becomes 900.
            Vector2 panelPosition = new Vector2(screenPosition.x, Screen.height - screenPosition.y);
            // Walking backwards keeps indexes valid when a null entry is removed mid-loop.
            for (int p = Panels.Count - 1; p >= 0; p--)
            {
                IPanel panel = Panels[p];
                if (panel == null)
                {
                    Panels.RemoveAt(p);
                    continue;
                }

                Vector2 local = RuntimePanelUtils.ScreenToPanel(panel, panelPosition);
                if (panel.Pick(local) != null)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
