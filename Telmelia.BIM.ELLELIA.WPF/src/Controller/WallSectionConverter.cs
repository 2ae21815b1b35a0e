/*
 * Converts wall and sill data between an ElevationGridPayload and WallSectionTemplateSettings, and
 * from those settings back into the external WallInformation and SillInformation types. The
 * forward direction copies 16 wall fields and 6 sill fields by name, without changing or checking
 * any value. The wall round trip is complete: CreateWallInformation passes the same 16 fields
 * back. The sill round trip is not, because the template lacks five sill values, so
 * CreateSillInformation needs an existing SillInformation to supply them. Each method throws
 * ArgumentNullException when its payload or template argument is null.
 */
using System;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.Core.Settings;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;

/// <summary>
/// Stateless static helpers, so calls can come in any order and from any caller.
/// </summary>
public static class WallSectionConverter
{
    /// <summary>
    /// The null check happens before any read. The payload's WallInformation and SillInformation
    /// are then read member by member, so both must be non-null or a NullReferenceException
    /// follows.
    /// </summary>
    public static WallSectionTemplateSettings CreateWallSectionConfiguration(ElevationGridPayload elevationGridPayload)
    {
        if (elevationGridPayload == null) throw new ArgumentNullException(nameof(elevationGridPayload));

        // Only ledge availability, tilt and depth and the three profile fields leave the sill data
        // here. Anyone turning this template back into sill data must therefore supply the
        // remaining values separately.
        return new WallSectionTemplateSettings
               {
                   OverallStrength    = elevationGridPayload.WallInformation.OverallStrength,
                   WallSplit          = elevationGridPayload.WallInformation.WallSplit,
                   UseExteriorReference = elevationGridPayload.WallInformation.UseExteriorReference,
                   UseFloorReference    = elevationGridPayload.WallInformation.UseFloorReference,
                   UseCeilingReference  = elevationGridPayload.WallInformation.UseCeilingReference,
                   RebateDistance               = elevationGridPayload.WallInformation.RebateDistance,
                   InteriorStrength = elevationGridPayload.WallInformation.InteriorStrength,
                   InteriorTop      = elevationGridPayload.WallInformation.InteriorTop,
                   InteriorBottom   = elevationGridPayload.WallInformation.InteriorBottom,
                   InteriorLeft     = elevationGridPayload.WallInformation.InteriorLeft,
                   InteriorRight    = elevationGridPayload.WallInformation.InteriorRight,
                   ExteriorStrength = elevationGridPayload.WallInformation.ExteriorStrength,
                   ExteriorTop      = elevationGridPayload.WallInformation.ExteriorTop,
                   ExteriorBottom   = elevationGridPayload.WallInformation.ExteriorBottom,
                   ExteriorLeft     = elevationGridPayload.WallInformation.ExteriorLeft,
                   ExteriorRight    = elevationGridPayload.WallInformation.ExteriorRight,
                   SillLedgeAvailable = elevationGridPayload.SillInformation.LedgeAvailable,
                   SillLedgeTilt      = elevationGridPayload.SillInformation.LedgeTilt,
                   SillLedgeDepth     = elevationGridPayload.SillInformation.LedgeDepth,
                   SillProfileAvailable = elevationGridPayload.SillInformation.ProfileAvailable,
                   SillProfileDepth     = elevationGridPayload.SillInformation.ProfileDepth,
                   SillProfileHeight    = elevationGridPayload.SillInformation.ProfileHeight
               };
    }

    /// <summary>
    /// Arguments are matched to the WallInformation constructor only by position. Their order must
    /// follow its parameters exactly, because two swapped values of the same type would still
    /// compile. The order mirrors the fields read in CreateWallSectionConfiguration, so payload to
    /// template to WallInformation keeps all 16 wall values.
    /// </summary>
    public static ConstructionModel.ExternalData.WallInformation CreateWallInformation(WallSectionTemplateSettings wallSectionConfiguration)
    {
        if (wallSectionConfiguration == null) throw new ArgumentNullException(nameof(wallSectionConfiguration));

        return new ConstructionModel.ExternalData.WallInformation(wallSectionConfiguration.OverallStrength,
                                              wallSectionConfiguration.WallSplit,
                                              wallSectionConfiguration.UseExteriorReference,
                                              wallSectionConfiguration.UseFloorReference,
                                              wallSectionConfiguration.UseCeilingReference,
                                              wallSectionConfiguration.RebateDistance,
                                              wallSectionConfiguration.InteriorStrength,
                                              wallSectionConfiguration.InteriorTop,
                                              wallSectionConfiguration.InteriorBottom,
                                              wallSectionConfiguration.InteriorLeft,
                                              wallSectionConfiguration.InteriorRight,
                                              wallSectionConfiguration.ExteriorStrength,
                                              wallSectionConfiguration.ExteriorTop,
                                              wallSectionConfiguration.ExteriorBottom,
                                              wallSectionConfiguration.ExteriorLeft,
                                              wallSectionConfiguration.ExteriorRight);
    }

    /// <summary>
    /// The template holds only ledge availability, tilt and depth and the profile fields; every
    /// other sill value is taken from <paramref name="otherValues"/>.
    /// </summary>
    public static ConstructionModel.ExternalData.SillInformation CreateSillInformation(WallSectionTemplateSettings wallSectionConfiguration,
        ConstructionModel.ExternalData.SillInformation otherValues)
    {
        if (wallSectionConfiguration == null) throw new ArgumentNullException(nameof(wallSectionConfiguration));

        // Offset depth and height, ledge thickness, mounting and drip are not stored in the
        // template, so they are taken from otherValues instead.
        return new ConstructionModel.ExternalData.SillInformation(otherValues.OffsetDepth,
                                          otherValues.OffsetHeight,
                                          wallSectionConfiguration.SillLedgeAvailable,
                                          otherValues.LedgeThickness,
                                          wallSectionConfiguration.SillLedgeTilt,
                                          wallSectionConfiguration.SillLedgeDepth,
                                          otherValues.LedgeMounting,
                                          otherValues.LedgeDrip,
                                          wallSectionConfiguration.SillProfileAvailable,
                                          wallSectionConfiguration.SillProfileDepth,
                                          wallSectionConfiguration.SillProfileHeight);
    }
}
