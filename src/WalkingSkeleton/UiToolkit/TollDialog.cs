/*
 * Shows a card for setting a travel toll, prefilled with the current fee, and passes the parsed
 * fee to onPicked after closing. The value-changed handler, the Confirm button and the Enter key
 * all use TryParseToll. It accepts an empty field as 0 and whole numbers from 0 up to
 * MaxFeeCrowns.
 */
using System.Globalization;
using UnityEngine.UIElements;

namespace WalkingSkeleton.UiToolkit
{
    /// <summary>
    /// Flag-owner-only travel toll setter — 0 is free; an empty field counts as 0.
    /// </summary>
    internal static class TollDialog
    {
        private const long MaxFeeCrowns = 1_000_000;

        internal static void Show(DialogHost host, long currentFee, System.Action<long> onPicked)
        {
            VisualElement card = new VisualElement();
            card.AddToClassList("cf-dialog-card");

            Label titleLabel = new Label("Travel toll (crowns)")
            {
                pickingMode = PickingMode.Ignore,
            };
            titleLabel.AddToClassList("cf-dialog-title");
            titleLabel.AddToClassList("cf-font-display");
            card.Add(titleLabel);

            Label helper = new Label("What non-owners pay to travel here. 0 = free.")
            {
                pickingMode = PickingMode.Ignore,
            };
            helper.AddToClassList("cf-dialog-body");
            helper.AddToClassList("cf-font-body");
            card.Add(helper);

            TextField feeField = PanelUi.Input();
            // Invariant culture keeps the prefill in the plain digit form that TryParseToll reads
            // back.
            feeField.value = currentFee.ToString(CultureInfo.InvariantCulture);
            card.Add(feeField);

            Label error = new Label("") { pickingMode = PickingMode.Ignore };
            error.AddToClassList("cf-dialog-qty-error");
            error.AddToClassList("cf-font-body");
            card.Add(error);

            VisualElement actions = new VisualElement { pickingMode = PickingMode.Ignore };
            actions.AddToClassList("cf-dialog-actions");
            actions.Add(PanelUi.RowButton("Cancel", false, host.Close));
            // Confirm starts enabled because the field begins filled. The click re-parses the
            // text, so an invalid value is never passed to onPicked.
            Button confirm = PanelUi.RowButton("Set Public", true, () =>
            {
                if (!TryParseToll(feeField.value, out long fee))
                {
                    return;
                }

                host.Close();
                onPicked?.Invoke(fee);
            });
            actions.Add(confirm);
            card.Add(actions);

            // Enter runs the same parse, close, then onPicked sequence as the button.
            PanelUi.SubmitOnEnter(feeField, () =>
            {
                if (TryParseToll(feeField.value, out long fee))
                {
                    host.Close();
                    onPicked?.Invoke(fee);
                }
            });

            feeField.RegisterValueChangedCallback(evt =>
            {
                bool valid = TryParseToll(evt.newValue, out _);
                confirm.SetEnabled(valid);
                // N0 formats the maximum with the current culture's group separators, for example
                // 1,000,000 in English.
                error.text = valid ? "" : $"Enter 0–{MaxFeeCrowns:N0} crowns.";
            });

            host.Show(card);
        }

        /// <summary>
        /// NumberStyles.None accepts only digits after trimming: " 250 " gives 250, while "-5",
        /// "+5", "1,000" and "2.5" fail, as does any value too large for a long.
        /// </summary>
        private static bool TryParseToll(string text, out long fee)
        {
            fee = 0;
            string trimmed = (text ?? "").Trim();
            if (trimmed.Length == 0)
            {
                return true;
            }

            if (!long.TryParse(trimmed, NumberStyles.None, CultureInfo.InvariantCulture, out long n))
            {
                return false;
            }

            // The upper bound rejects 1000001, while 1000000 passes.
            if (n < 0 || n > MaxFeeCrowns)
            {
                return false;
            }

            fee = n;
            return true;
        }
    }
}
