/*
 * Shows a modal card for choosing how many of an owned amount to use. It offers One, Half and All
 * presets plus a typed field, and passes the chosen count to onPicked after closing the dialog.
 * The field's value-changed handler is the only place that enables Confirm and shows the range
 * error. The Confirm click and the Enter key each re-parse the text before accepting it.
 */
using System;
using UnityEngine.UIElements;
using WalkingSkeleton.Inventory;

namespace WalkingSkeleton.UiToolkit
{
    /// <summary>
    /// Quantity entry dialog: "One/Half/All" quick presets, a numeric field,
    /// inline validation.
    /// </summary>
    internal static class QuantityDialog
    {
        internal static void Show(DialogHost host, string title, long owned,
            Action<long> onPicked)
        {
            VisualElement card = new VisualElement();
            card.AddToClassList("cf-dialog-card");

            Label titleLabel = new Label(title) { pickingMode = PickingMode.Ignore };
            titleLabel.AddToClassList("cf-dialog-title");
            titleLabel.AddToClassList("cf-font-display");
            card.Add(titleLabel);

            TextField field = PanelUi.Input();

            VisualElement presets = new VisualElement { pickingMode = PickingMode.Ignore };
            presets.AddToClassList("cf-dialog-presets");
            // Presets write into the field, which raises the value-changed callback, so they
            // enable Confirm and clear the error just as typing would. Setting the text it already
            // holds raises no event.
            presets.Add(PanelUi.RowButton("One", false, () => { field.value = "1"; }));
            presets.Add(PanelUi.RowButton("Half", false,
                () => { field.value = InventoryComposer.Half(owned).ToString(); }));
            presets.Add(PanelUi.RowButton("All", false, () => { field.value = owned.ToString(); }));
            card.Add(presets);
            card.Add(field);

            Label error = new Label("") { pickingMode = PickingMode.Ignore };
            error.AddToClassList("cf-dialog-qty-error");
            error.AddToClassList("cf-font-body");
            card.Add(error);

            VisualElement actions = new VisualElement { pickingMode = PickingMode.Ignore };
            actions.AddToClassList("cf-dialog-actions");
            actions.Add(PanelUi.RowButton("Cancel", false, host.Close));
            Button confirm = PanelUi.RowButton("Confirm", true, () =>
            {
                // Re-parsed at click time rather than relying on the button's enabled state.
                if (!InventoryComposer.TryParseQuantity(field.value, owned, out long quantity))
                {
                    return;
                }

                // Close comes before onPicked, so the callback runs with this card already
                // dismissed.
                host.Close();
                onPicked?.Invoke(quantity);
            });
            // Confirm stays disabled until the field reports a valid quantity.
            confirm.SetEnabled(false);
            actions.Add(confirm);
            card.Add(actions);

            field.RegisterValueChangedCallback(evt =>
            {
                bool valid = InventoryComposer.TryParseQuantity(evt.newValue, owned, out _);
                confirm.SetEnabled(valid);
                // An empty field disables Confirm but shows no error, so clearing the field is not
                // flagged. With owned 12, rejected text shows "Enter a whole number between 1 and
                // 12.".
                error.text = valid || string.IsNullOrEmpty(evt.newValue)
                    ? ""
                    : $"Enter a whole number between 1 and {owned}.";
            });
            // Enter follows the same parse, close, then onPicked order as Confirm, and does
            // nothing on invalid text.
            PanelUi.SubmitOnEnter(field, () =>
            {
                if (InventoryComposer.TryParseQuantity(field.value, owned, out long quantity))
                {
                    host.Close();
                    onPicked?.Invoke(quantity);
                }
            });

            host.Show(card);
        }
    }
}
