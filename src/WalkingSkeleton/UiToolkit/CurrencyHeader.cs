/*
 * Turns a list of currency views into a column of rows, each with an icon looked up by currency
 * key, a formatted balance and name, an optional note line and, when allowed, a Drop button that
 * hands that row's view back to onDrop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;

namespace WalkingSkeleton.UiToolkit
{
    using WalkingSkeleton.Inventory;

    /// <summary>
    /// One row per held currency: icon, amount + name, note line, optional Drop.
    /// </summary>
    internal static class CurrencyHeader
    {
        internal static VisualElement Build(List<CurrencyView> currencies, Action<CurrencyView> onDrop)
        {
            // Containers and labels ignore picking, so pointer hits go to the buttons or to
            // whatever lies beneath.
            VisualElement list = new VisualElement { pickingMode = PickingMode.Ignore };
            list.AddToClassList("cf-inv-currencies");

            foreach (CurrencyView currency in currencies)
            {
                VisualElement row = new VisualElement { pickingMode = PickingMode.Ignore };
                row.AddToClassList("cf-inv-currency");

                VisualElement icon = new VisualElement { pickingMode = PickingMode.Ignore };
                icon.AddToClassList("cf-inv-currency-icon");
                // The icon path is built from the currency key; a key with no matching texture
                // hides the icon box instead of leaving an empty square.
                Texture2D iconTexture = Resources.Load<Texture2D>("RallavikUi/Icons/icon_" + currency.Currency);
                if (iconTexture != null)
                {
                    icon.style.backgroundImage = iconTexture;
                }
                else
                {
                    icon.style.display = DisplayStyle.None;
                }

                row.Add(icon);

                VisualElement main = new VisualElement { pickingMode = PickingMode.Ignore };
                main.AddToClassList("cf-inv-currency-main");

                // N0 with the invariant culture groups thousands with commas and shows no decimals
                // whatever the device locale, e.g. a balance of 12345 reads "12,345 " followed by
                // the display name.
                Label amount = new Label(currency.Balance.ToString("N0", System.Globalization.CultureInfo.InvariantCulture) + " " + currency.DisplayName)
                {
                    pickingMode = PickingMode.Ignore
                };
                amount.AddToClassList("cf-inv-currency-amount");
                amount.AddToClassList("cf-font-body-bold");
                main.Add(amount);

                if (!string.IsNullOrEmpty(currency.Note))
                {
                    Label note = new Label(currency.Note) { pickingMode = PickingMode.Ignore };
                    note.AddToClassList("cf-inv-currency-note");
                    note.AddToClassList("cf-font-body");
                    main.Add(note);
                }

                row.Add(main);

                // The button needs both a callback and a droppable currency; the lambda captures
                // this iteration's currency, so each Drop passes its own row.
                if (onDrop != null && currency.Droppable)
                {
                    row.Add(PanelUi.RowButton("Drop", false, () => onDrop(currency)));
                }

                list.Add(row);
            }

            return list;
        }
    }
}
