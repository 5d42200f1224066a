/*
 * Builds a title, body and Cancel/confirm card and shows it on the given DialogHost, which first
 * drops any card already open there. Cancel or a backdrop tap just closes the card; only the
 * confirm button runs onConfirm.
 */
using System;
using UnityEngine.UIElements;

namespace WalkingSkeleton.UiToolkit
{
    /// <summary>
    /// Title + body + Cancel / confirm card on the shared DialogHost.
    /// </summary>
    internal static class ConfirmDialog
    {
        internal static void Show(DialogHost host, string title, string body, string confirmLabel, bool danger, Action onConfirm)
        {
            VisualElement card = new VisualElement();
            card.AddToClassList("cf-dialog-card");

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
            actions.Add(PanelUi.RowButton("Cancel", false, host.Close));

            Button confirm = PanelUi.RowButton(confirmLabel, true, () =>
            {
                // Closing before the callback matters: DialogHost.Show closes whatever is open, so
                // if onConfirm opens another dialog on this host, a Close called afterwards would
                // remove that new card instead.
                host.Close();
                onConfirm?.Invoke();
            });
            // danger only adds a style class; the button behaves the same either way.
            if (danger)
            {
                confirm.AddToClassList("cf-button--danger");
            }

            actions.Add(confirm);
            card.Add(actions);

            host.Show(card);
        }
    }
}
