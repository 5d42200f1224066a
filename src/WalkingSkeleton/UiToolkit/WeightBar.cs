/*
 * Builds a non-interactive inventory weight block from a WeightView: a text label above a track
 * whose fill width is the carried fraction. WeightState chooses the extra classes. Near changes
 * only the fill, and Full marks both the label and the fill.
 */
using UnityEngine;
using UnityEngine.UIElements;
using WalkingSkeleton.Inventory;

namespace WalkingSkeleton.UiToolkit
{
    /// <summary>
    /// Weight meter: "label — current / capacity kg" over a track + fill that
    /// shifts when near capacity and when full; the label drops the capacity
    /// once overloaded. Rendering only.
    /// </summary>
    internal static class WeightBar
    {
        /// <summary>
        /// Returns the full block (label + bar).
        /// </summary>
        internal static VisualElement Build(WeightView weight)
        {
            VisualElement block = new VisualElement { pickingMode = PickingMode.Ignore };
            block.AddToClassList("cf-inv-weight");

            Label label = new Label(LabelText(weight)) { pickingMode = PickingMode.Ignore };
            label.AddToClassList("cf-inv-weight-label");
            label.AddToClassList("cf-font-body");
            // Only the Full state changes the label's styling; Near leaves it plain.
            if (weight.State == WeightState.Full) label.AddToClassList("cf-inv-weight-label--full");
            block.Add(label);

            VisualElement track = new VisualElement { pickingMode = PickingMode.Ignore };
            track.AddToClassList("cf-bar-track");
            VisualElement fill = new VisualElement { pickingMode = PickingMode.Ignore };
            fill.AddToClassList("cf-bar-fill");
            fill.AddToClassList("cf-inv-weight-fill");
            if (weight.State == WeightState.Near) fill.AddToClassList("cf-inv-weight-fill--near");
            else if (weight.State == WeightState.Full) fill.AddToClassList("cf-inv-weight-fill--full");
            // Fraction is scaled to a percentage of the track, so 0.42 gives a fill 42% wide.
            fill.style.width = Length.Percent((float)(weight.Fraction * 100d));
            track.Add(fill);
            block.Add(track);

            return block;
        }

        private static string LabelText(WeightView weight)
        {
            // Both branches format grams through PanelUi.KgText, so carried weight and capacity
            // use the same units and format.
            if (weight.State == WeightState.Full)
            {
                return $"Inventory Weight: {PanelUi.KgText(weight.CarriedGrams)} kg";
            }
            return $"Inventory Weight: {PanelUi.KgText(weight.CarriedGrams)} / {PanelUi.KgText(weight.CapacityGrams)} kg";
        }
    }
}
