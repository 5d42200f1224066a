using System;
using System.Collections.Generic;
using System.Linq;

namespace WalkingSkeleton.Map
{
    /// <summary>
    /// How a tile source's credits are shown: one row each in the expanded panel, and one line on
    /// desktop.
    /// </summary>
    public static class MapCreditPresentation
    {
        // Rows without a label are dropped, and a label is listed once.
        public static IReadOnlyList<MapAttribution> Expanded(IReadOnlyList<MapAttribution> attributions)
        {
            if (attributions == null)
            {
                return Array.Empty<MapAttribution>();
            }

            return attributions
                .Where(attribution => attribution != null && !string.IsNullOrWhiteSpace(attribution.Label))
                .GroupBy(attribution => attribution.Label.Trim(), StringComparer.Ordinal)
                .Select(group => group.First())
                .ToArray();
        }

        public static string CompactLabel(IReadOnlyList<MapAttribution> attributions)
        {
            return string.Join(" ", Expanded(attributions).Select(attribution => attribution.Label.Trim()));
        }
    }
}
