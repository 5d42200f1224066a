using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UIElements;

namespace WalkingSkeleton.UiToolkit
{
    // Small shared building blocks so panel rows and forms are built one way. All parameterized
    // by class NAME, never pixels or ids.
    internal static class PanelUi
    {
        // A row container. Class "cf-row".
        internal static VisualElement Row()
        {
            var row = new VisualElement { pickingMode = PickingMode.Ignore };
            row.AddToClassList("cf-row");
            return row;
        }

        // A row holding one child.
        internal static VisualElement Row(VisualElement child)
        {
            var row = Row();
            row.Add(child);
            return row;
        }

        internal static Label Title(string text, bool gold = false)
        {
            var label = new Label(text) { pickingMode = PickingMode.Ignore };
            label.AddToClassList("cf-row-title");
            if (gold) label.AddToClassList("cf-row-title--gold");
            label.AddToClassList("cf-font-body-bold");
            return label;
        }

        internal static Label Sub(string text)
        {
            var label = new Label(text) { pickingMode = PickingMode.Ignore };
            label.AddToClassList("cf-row-sub");
            label.AddToClassList("cf-font-body");
            return label;
        }

        // A button cluster under the row text. Class "cf-row-actions".
        internal static VisualElement Actions()
        {
            var actions = new VisualElement { pickingMode = PickingMode.Ignore };
            actions.AddToClassList("cf-row-actions");
            return actions;
        }

        // A compact row button (class "cf-button--row"): gold accent for the primary action,
        // ghost for secondary ones.
        internal static Button RowButton(string text, bool gold, Action onClick)
        {
            var button = new Button(onClick) { text = text };
            button.AddToClassList("cf-button");
            button.AddToClassList(gold ? "cf-button--gold" : "cf-button--ghost");
            button.AddToClassList("cf-button--row");
            button.AddToClassList("cf-font-body-bold");
            return button;
        }

        // A row button whose action is async AND exclusive: while it runs, every button in the
        // same action cluster is disabled (a second action can never interleave) and the
        // originals are restored after.
        internal static Button AsyncRowButton(string text, bool gold, Func<Task> action)
        {
            Button button = null;
            // button is assigned before any click can run the lambda, so RunExclusiveAsync always
            // gets the real button.
            button = RowButton(text, gold, () => _ = RunExclusiveAsync(button, action));
            return button;
        }

        internal static TextField Input()
        {
            var field = new TextField();
            field.AddToClassList("cf-input");
            return field;
        }

        // A settings-style On/Off row where a single gold button flips the backing flag and
        // relabels itself. The button reference is assigned before any click can run the
        // callback, so the callback never sees a null.
        internal static VisualElement ToggleRow(string title, string sub, Func<bool> get, Action<bool> set)
        {
            // The label follows the flag, so after every click the button shows the new state.
            void Refresh(Button b) => b.text = get() ? "On" : "Off";
            var row = Row();
            row.Add(Title(title));
            row.Add(Sub(sub));
            var actions = Actions();
            Button button = null;
            // The initial "On" label is overwritten at once by Refresh below.
            button = RowButton("On", gold: true, () => { set(!get()); Refresh(button); });
            Refresh(button);
            actions.Add(button);
            row.Add(actions);
            return row;
        }

        // `m kg` from grams with two decimals, truncated to whole tens of grams without float
        // rounding (e.g. 1234 -> "1.23"). Used for weight chips and item-weight detail lines.
        internal static string KgText(long grams) => (grams / 10 / 100.0).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>
        /// Messages longer than 140 characters are cut, so long server text stays within the status
        /// line.
        /// </summary>
        internal static string Short(string message)
            => message.Length <= 140 ? message : message.Substring(0, 140);

        // Registers Enter / NavigationSubmit on a field to run its submit. NavigationSubmit can
        // double-fire with KeyDown on some platforms (and key auto-repeat fires NavigationSubmit
        // once but a held-key KeyDown repeatedly), so the submit is deduped to a single call per
        // frame — holding Enter cannot repeatedly cycle or fire a submit.
        internal static void SubmitOnEnter(TextField field, Action submit)
        {
            // The value -1 never matches a real frame count, so the first submit always runs.
            int lastSubmitFrame = -1;
            void Submit()
            {
                // A second trigger in the same frame, such as KeyDown plus NavigationSubmit, is
                // ignored.
                if (Time.frameCount == lastSubmitFrame) return;
                lastSubmitFrame = Time.frameCount;
                submit();
            }
            field.RegisterCallback<KeyDownEvent>(evt =>
            {
                // Both the key code and the typed character are checked. Different platforms
                // report Enter in different ways.
                if (evt.keyCode == KeyCode.Return || evt.keyCode == KeyCode.KeypadEnter || evt.character == '\n' || evt.character == '\r')
                {
                    evt.StopPropagation();
                    Submit();
                }
            }, TrickleDown.NoTrickleDown);
            // TrickleDown catches NavigationSubmit before the field's own handling can act on it.
            field.RegisterCallback<NavigationSubmitEvent>(evt =>
            {
                evt.StopPropagation();
                Submit();
            }, TrickleDown.TrickleDown);
        }

        static async Task RunExclusiveAsync(Button button, Func<Task> action)
        {
            // The buttons that share the parent form the exclusive group.
            var cluster = button.parent;
            var restore = new List<(VisualElement Element, bool Enabled)>();
            if (cluster != null)
                foreach (var child in cluster.Children())
                {
                    // enabledSelf records each element's own state. Buttons that were already
                    // disabled stay disabled afterwards.
                    restore.Add((child, child.enabledSelf));
                    child.SetEnabled(false);
                }
            else
            {
                // A button with no parent disables only itself.
                restore.Add((button, button.enabledSelf));
                button.SetEnabled(false);
            }
            try { await action(); }
            finally
            {
                // The saved states come back even if the action throws.
                foreach (var (element, enabled) in restore)
                    element.SetEnabled(enabled);
            }
        }
    }
}
