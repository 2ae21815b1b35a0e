/*
 * Converts a line pattern given as cumulative positions into canvas dash intervals. Each entry
 * becomes its distance from the previous one. An odd count is made even by folding the last width
 * into the first, and the result is rotated left by one.
 */
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.ELLELIA.Renderer.Helper;

public static class CanvasLinePatternTranslator
{
    public static float[] ConvertToCanvasSchemeByType(LogiKalLinePattern logiKalLinePattern)
    {
        return ConvertToCanvasSchemeByFloatArray(LogiKalLinePatternConverter.GenerateByType(logiKalLinePattern) ?? Array.Empty<float>());
    }

    public static float[] ConvertToCanvasSchemeByFloatArray(float[] logiKalLinePatternSegments)
    {
        if (logiKalLinePatternSegments == null)
            throw new ArgumentNullException(nameof(logiKalLinePatternSegments));

        var canvasPattern = new List<float>();
        for (var i = 0; i < logiKalLinePatternSegments.Length; i++)
        {
            // For example, [2,5,7] gives widths [2,3,2], folds to [4,3], and rotates to [3,4]. An
            // empty input returns an empty array.
            var segmentWidth = i > 0
                ? logiKalLinePatternSegments[i] - logiKalLinePatternSegments[i - 1]
                : logiKalLinePatternSegments[i];
            canvasPattern.Add(segmentWidth);
        }

        if (canvasPattern.Count % 2 == 1)
        {
            canvasPattern[0] += canvasPattern[^1];
            canvasPattern.RemoveAt(canvasPattern.Count - 1);
        }

        var intervals = new float[canvasPattern.Count];
        for (var i = 1; i <= canvasPattern.Count; i++)
            intervals[i - 1] = canvasPattern[i % canvasPattern.Count];
        return intervals;
    }
}
