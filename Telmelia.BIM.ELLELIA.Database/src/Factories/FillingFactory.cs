/*
 * Parses a comma-separated construction string into pane and gap widths, and builds display texts
 * from them. ParseWidths produces the two lists that CreateTexts expects as input.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Telmelia.BIM.ELLELIA.Database.Factories
{
    public static class FillingFactory
    {
        public static char ValueSeperator => ',';

        public static string TypeSeperator => "@";

        public static void ParseWidths(
            string constructionString,
            out IReadOnlyList<int> paneWidths,
            out IReadOnlyList<int> gapWidths)
        {
            if (constructionString == null) throw new ArgumentNullException(nameof(constructionString));

            var widths = constructionString.Split(ValueSeperator);
            var paneList = new List<int>();
            var gapList = new List<int>();
            // Counts the "@" markers seen so far. Tokens after the first marker are panes, tokens
            // after the second are gaps, and tokens before the first or after a third are dropped.
            // For example, "@4,6,@16,14" gives panes [4, 6] and gaps [16, 14].
            var gapCounter = 0;

            for (var i = 0; i < widths.Length; ++i)
            {
                widths[i] = widths[i].Trim();

                if (widths[i].Contains(TypeSeperator))
                {
                    widths[i] = widths[i].Replace(TypeSeperator, string.Empty);
                    ++gapCounter;
                }

                // The marker has already been removed, so only digits remain. A non-numeric or
                // empty token throws FormatException.
                var width = Convert.ToInt32(widths[i], CultureInfo.InvariantCulture);
                switch (gapCounter)
                {
                    case 1:
                        paneList.Add(width);
                        break;
                    case 2:
                        gapList.Add(width);
                        break;
                }
            }

            paneWidths = paneList;
            gapWidths = gapList;
        }

        public static void CreateTexts(
            float uValue,
            IReadOnlyList<int> paneWidths,
            IReadOnlyList<int> gapWidths,
            out string generatedCaption,
            out string generatedName)
        {
            if (paneWidths == null) throw new ArgumentNullException(nameof(paneWidths));
            if (gapWidths == null) throw new ArgumentNullException(nameof(gapWidths));

            generatedName = string.Empty;

            // Interleaves panes and gaps. Panes [4, 4, 4] with gaps [16, 16] give "4, 16, 4, 16,
            // 4".
            for (var i = 0; i < paneWidths.Count; ++i)
            {
                generatedName += paneWidths[i] + (i < paneWidths.Count - 1 ? ", " : string.Empty);
                if (gapWidths.Count > i)
                    generatedName += gapWidths[i] + (i < paneWidths.Count - 1 ? ", " : string.Empty);
            }

            // Continuing that example, the total is 44, and uValue 1.1 gives "44 mm (4, 16, 4, 16,
            // 4) Ug = 1.1". The interpolation uses the current culture, which decides the decimal
            // separator.
            var totalWidth = paneWidths.Sum() + gapWidths.Sum();
            generatedCaption = $"{totalWidth} mm ({generatedName}) Ug = {uValue:F1}";
        }
    }
}
