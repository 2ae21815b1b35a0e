/*
 * Extension methods that read a section, sash types, filling and color overrides from edges and
 * surfaces by fetching their grid payloads. Edge methods look at the edge itself or at its side
 * surfaces, while surface methods read the surface's InsertionGridPayload.
 */
using System;
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;

public static class CompatibilityPayloadExtensions
{
    /// <summary>
    /// One shared message for every Obsolete attribute below, so all callers see the same
    /// compile-time warning.
    /// </summary>
    private const string ObsoleteMessage =
        "Try to not use this method. Use the actual payload instead. The goal is to remove this class.";

    [Obsolete(ObsoleteMessage)]
    public static SectionInstance? GetSection(this Edge edge)
    {
        if (edge == null) throw new ArgumentNullException(nameof(edge));
        // Returns null when the edge carries no SectionGridPayload.
        return edge.GetPayload<SectionGridPayload>()?.SectionInstance;
    }

    [Obsolete(ObsoleteMessage)]
    public static SashType GetSashTypeSide1(this Edge edge)
    {
        if (edge == null) throw new ArgumentNullException(nameof(edge));
        // If side 1 has no surface or its surface has no insertion payload, the result falls back
        // to SashType.Empty.
        return edge.SurfaceSide1?.GetPayload<InsertionGridPayload>()?.SashType ?? SashType.Empty;
    }

    [Obsolete(ObsoleteMessage)]
    public static SashType GetSashTypeSide2(this Edge edge)
    {
        if (edge == null) throw new ArgumentNullException(nameof(edge));
        // Mirrors the side 1 lookup for side 2, with the same SashType.Empty fallback.
        return edge.SurfaceSide2?.GetPayload<InsertionGridPayload>()?.SashType ?? SashType.Empty;
    }

    [Obsolete(ObsoleteMessage)]
    public static ColorOverrides GetColorOverrides(this Surface surface)
    {
        if (surface == null) throw new ArgumentNullException(nameof(surface));
        // The same InsertionGridPayload also supplies GetSashType and GetFilling below.
        return surface.GetPayload<InsertionGridPayload>().ColorOverrides;
    }

    [Obsolete(ObsoleteMessage)]
    public static SashType GetSashType(this Surface surface)
    {
        if (surface == null) throw new ArgumentNullException(nameof(surface));
        return surface.GetPayload<InsertionGridPayload>().SashType;
    }

    [Obsolete(ObsoleteMessage)]
    public static Filling GetFilling(this Surface surface)
    {
        if (surface == null) throw new ArgumentNullException(nameof(surface));
        return surface.GetPayload<InsertionGridPayload>().Filling;
    }
}
