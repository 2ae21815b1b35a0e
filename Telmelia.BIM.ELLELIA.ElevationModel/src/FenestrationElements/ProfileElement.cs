/*
 * Describes one profile bar: material, layer data, usage type, article key, cross-section
 * geometry, the sections placed along it and the connections at both ends. Every reference
 * argument is required, and Direction is computed on each read from the two connections' absolute
 * locations.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.ProfileConnections;
using Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries;
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;

public sealed class ProfileElement : FenestrationElement
{
    #region Constructors

    public ProfileElement(
        FenestrationElementOrigin origin,
        MaterialData materialData,
        LayerData layerData,
        ProfileUsageType profileUsageType,
        LogiKalArticleKey articleKey,
        SectionGeometry sectionGeometry,
        IReadOnlyList<SectionLocation> sectionLocations,
        ProfileConnection startConnection,
        ProfileConnection endConnection) : base(origin)
    {
        MaterialData = materialData ?? throw new ArgumentNullException(nameof(materialData));
        LayerData = layerData ?? throw new ArgumentNullException(nameof(layerData));
        // Not validated here; an undefined value only fails later, when AsLogiKalProfileUseType
        // reads it.
        ProfileUsageType = profileUsageType;
        ArticleKey = articleKey ?? throw new ArgumentNullException(nameof(articleKey));
        SectionGeometry = sectionGeometry ?? throw new ArgumentNullException(nameof(sectionGeometry));
        SectionLocations = sectionLocations ?? throw new ArgumentNullException(nameof(sectionLocations));
        StartConnection = startConnection ?? throw new ArgumentNullException(nameof(startConnection));
        EndConnection = endConnection ?? throw new ArgumentNullException(nameof(endConnection));
    }

    #endregion

    #region Methods

    /// <summary>
    /// Maps the usage type onto LogiKalProfileUseType. Frame, Ground and Arch all become Frame, so
    /// the result cannot be mapped back to recover the original usage.
    /// </summary>
    public LogiKalProfileUseType AsLogiKalProfileUseType()
    {
        switch (ProfileUsageType)
        {
            case ProfileUsageType.Frame:
            case ProfileUsageType.Ground:
            case ProfileUsageType.Arch:
                return LogiKalProfileUseType.Frame;

            // LogiKal has no Mullion, Transom, Panel or Glazing use type; these labels stand for the profiles of 016
            // (SashProfile, GlazingBeads, InsertionProfile, Glass), which LogiKal names Sash, GlazingBead, Adaptor and GlassSupport.
            case ProfileUsageType.Mullion:
                return LogiKalProfileUseType.Sash;

            case ProfileUsageType.Transom:
                return LogiKalProfileUseType.GlazingBead;

            case ProfileUsageType.Panel:
                return LogiKalProfileUseType.Adaptor;

            case ProfileUsageType.Glazing:
                return LogiKalProfileUseType.GlassSupport;

            default:
                // Any value not listed, such as an undefined integer cast to ProfileUsageType,
                // throws with the property name as parameter name.
                throw new ArgumentOutOfRangeException(nameof(ProfileUsageType),
                    ProfileUsageType, null);
        }
    }

    #endregion

    #region Properties

    public MaterialData MaterialData { get; }
    public LayerData LayerData { get; }
    public ProfileUsageType ProfileUsageType { get; }
    public LogiKalArticleKey ArticleKey { get; }
    public SectionGeometry SectionGeometry { get; }
    public IReadOnlyList<SectionLocation> SectionLocations { get; }
    public ProfileConnection StartConnection { get; }
    public ProfileConnection EndConnection { get; }

    /// <summary>
    /// Runs from start to end connection: start (0, 0) and end (0, 1200) give (0, 1). Coincident
    /// connection locations yield NaN components.
    /// </summary>
    public Vector2 Direction => Vector2.Normalize(EndConnection.Location.Absolute -
                                                  StartConnection.Location.Absolute);

    #endregion
}
