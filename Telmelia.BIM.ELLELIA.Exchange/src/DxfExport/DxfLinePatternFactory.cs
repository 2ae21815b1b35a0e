/*
 * Maps LogiKalLinePattern values to netDxf Linetype objects and caches one Linetype per pattern in
 * each factory instance, so repeated requests return the same object. Each pattern becomes a list
 * of DXF segment lengths, where a positive length is a dash, a negative length is a gap and zero
 * is a dot. The linetype is named after the enum member with a fixed prefix. Patterns without a
 * mapping throw ArgumentOutOfRangeException and are not cached.
 */
using Telmelia.BIM.Shared.LogiKal;
using netDxf;
using netDxf.Tables;
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.ELLELIA.Exchange.DxfExport
{
    public sealed class DxfLinePatternFactory
    {
        /// <summary>
        /// Keyed by pattern, so the same Linetype instance is shared by every entity that uses it
        /// from this factory.
        /// </summary>
        private readonly Dictionary<LogiKalLinePattern, Linetype> _lineTypes = new Dictionary<LogiKalLinePattern, Linetype>();

        public Linetype CreateDxfLineType(LogiKalLinePattern linePattern)
        {
            if (_lineTypes.TryGetValue(linePattern, out var cachedLineType))
                return cachedLineType;

            var distancePattern = ConvertToDistancePattern(linePattern);
            var linetypeSegments = new List<LinetypeSegment>();
            foreach (var distance in distancePattern)
            {
                linetypeSegments.Add(new LinetypeSimpleSegment(distance));
            }
            // For example, LogiKalLinePattern.Dash gets the name "(Telmelia) Dash", so each
            // pattern maps to one distinct name.
            var lineTypeName = "(Telmelia) " + Enum.GetName(typeof(LogiKalLinePattern), linePattern);
            // The chained assignment stores the new linetype and returns it in one step.
            _lineTypes[linePattern] = cachedLineType = new Linetype(lineTypeName, linetypeSegments);
            return cachedLineType;
        }

        /// <summary>
        /// The lengths are in drawing units, and each returned array adds one simple segment in the
        /// given order.
        /// </summary>
        private static int[] ConvertToDistancePattern(LogiKalLinePattern linePattern)
        {
            switch (linePattern)
            {
                case LogiKalLinePattern.DashDotDash:
                    return new[] { 0, -16, 80, -16 };
                case LogiKalLinePattern.DotED:
                    return new[] { 8, -16 };
                case LogiKalLinePattern.DashDotED:
                    return new[] { 56, -56 };
                case LogiKalLinePattern.Dot:
                    return new[] { 8 };
                case LogiKalLinePattern.DashDotDotDash:
                    return new[] { 0, -16, 0, -16, 96, -16 };
                case LogiKalLinePattern.DashED:
                    return new[] { 88, -48 };
                case LogiKalLinePattern.SingleDashDotG:
                    return new[] { 0, -8, 0, -8 };
                case LogiKalLinePattern.DoubleDashDotG:
                    return new[] { 0, -4, 0, -4, 0, -8 };
                case LogiKalLinePattern.Dash:
                    return new[] { 0, -16 };
                case LogiKalLinePattern.DotBA:
                    return new[] { 0, -8 };
                default:
                    throw new ArgumentOutOfRangeException(nameof(linePattern), linePattern, null);
            }
        }
    }
}
