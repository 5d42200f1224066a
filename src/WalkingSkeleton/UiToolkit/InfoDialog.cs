/*
 * Shows a read-only title and body card with a single OK button on the shared DialogHost,
 * replacing any card already open there.
 */
using UnityEngine.UIElements;

namespace WalkingSkeleton.UiToolkit
{
    /// <summary>
    /// Info-only card on the shared DialogHost (title + body, OK).
    /// </summary>
    internal static class InfoDialog
    {
        internal static void Show(DialogHost host, string title, string body)
        {
            VisualElement card = new VisualElement();
            card.AddToClassList("cf-dialog-card");

            // Labels ignore picking, so presses on the text land on the card, whose pointer-down
            // handler keeps the backdrop from closing it.
            Label titleLabel = new Label(title) { pickingMode = PickingMode.Ignore };
            titleLabel.AddToClassList("cf-dialog-title");
            titleLabel.AddToClassList("cf-font-display");
            card.Add(titleLabel);

            Label bodyLabel = new Label(body) { pickingMode = PickingMode.Ignore };
            bodyLabel.AddToClassList("cf-dialog-body");
            bodyLabel.AddToClassList("cf-font-body");
            card.Add(bodyLabel);

            VisualElement actions = new VisualElement { pickingMode = PickingMode.Ignore };
            actions.AddToClassList("cf-dialog-actions");
            // OK and a backdrop tap both just close the card; no callback runs, so callers get no
            // signal of dismissal.
            actions.Add(PanelUi.RowButton("OK", true, host.Close));
            card.Add(actions);

            host.Show(card);
        }
    }
}
