/*
 * Builds cross-section geometries for a window sill from one set of sill dimensions: a two-part
 * rectangular profile and a bent ledge outline. Each Try method first asks the sill information
 * whether that part exists, and returns false with a null geometry if it does not. Otherwise it
 * draws the polygons and wraps them in blocks named from the dimensions that shaped them. It then
 * maps every simplification level to those blocks before building the SectionGeometry. The two
 * methods share only the sill information given to the constructor, so they can be called in any
 * order.
 */
using Telmelia.BIM.Shared.Enums;
using Telmelia.BIM.ELLELIA.ConstructionModel.ExternalData;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database.Model.BlockElements;
using Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using LogiKal = Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;

public sealed class SillGeometryFactory
{
    private readonly SillInformation _sillInformation;

    public SillGeometryFactory(SillInformation sillInformation)
    {
        _sillInformation = sillInformation ?? throw new ArgumentNullException(nameof(sillInformation));
    }

    #region Profile

    /// <summary>
    /// Splits the profile depth into two equal halves over the same height range. The interior half
    /// starts at the offset depth and the exterior half continues beyond it; for example,
    /// OffsetDepth 10 and ProfileDepth 60 give interior -10 to -40 and exterior -40 to -70.
    /// </summary>
    public bool TryCreateProfileSectionGeometry(out SectionGeometry? sectionGeometry)
    {
        if (!_sillInformation.HasProfile())
        {
            sectionGeometry = null;
            return false;
        }

        #region Exterior

        var exteriorContour = new SectionContour(
            SectionPerspective.Exterior,
            _sillInformation.OffsetHeight,
            _sillInformation.OffsetHeight + _sillInformation.ProfileHeight,
            -_sillInformation.OffsetDepth - _sillInformation.ProfileDepth / 2f,
            -_sillInformation.OffsetDepth - _sillInformation.ProfileDepth
        );
        // Contours are keyed by perspective, so adding a second contour for the same perspective
        // would throw; here exterior and interior each appear once.
        var contours = new Dictionary<SectionPerspective, SectionContour>
        {
            { exteriorContour.SectionPerspective, exteriorContour }
        };

        var exteriorElements = new List<BlockElement>();
        var exteriorRectanglePolygon = exteriorContour.CreateRectanglePolygon();
        exteriorElements.Add(exteriorRectanglePolygon);

        #endregion Exterior

        #region Interior

        var interiorContour = new SectionContour(
            SectionPerspective.Interior,
            _sillInformation.OffsetHeight,
            _sillInformation.OffsetHeight + _sillInformation.ProfileHeight,
            -_sillInformation.OffsetDepth,
            -_sillInformation.OffsetDepth - _sillInformation.ProfileDepth / 2f
        );
        contours.Add(interiorContour.SectionPerspective, interiorContour);
        var interiorElements = new List<BlockElement>();
        var interiorRectanglePolygon = interiorContour.CreateRectanglePolygon();
        interiorElements.Add(interiorRectanglePolygon);

        #endregion Interior

        // The key combines a tag with each dimension the two rectangles depend on. Prefixing it
        // with Exterior or Interior gives each block a distinct name.
        var geometryKey = SectionGeometryUtilities.GenerateGeometryKey(
        [
            new("SillProfile", null),
            new("OffsetDepth", _sillInformation.OffsetDepth),
            new("OffsetHeight", _sillInformation.OffsetHeight),
            new("ProfileDepth", _sillInformation.ProfileDepth),
            new("ProfileHeight", _sillInformation.ProfileHeight)
        ]);

        var exteriorKey = "Exterior" + geometryKey;
        var exteriorSectionGeometry = new Block(Block.UnknownId, exteriorKey, exteriorKey, exteriorElements);

        var interiorKey = "Interior" + geometryKey;
        var interiorSectionGeometry = new Block(Block.UnknownId, interiorKey, interiorKey, interiorElements);

        var exteriorElementList = new List<Block>
        {
            exteriorSectionGeometry,
            interiorSectionGeometry
        };

        // The exterior and interior arguments both receive this one list object, which holds both
        // blocks, so either side is given both halves of the profile.
        var interiorElementList = exteriorElementList;

        var elementDictionary = new Dictionary<LogiKal.LogiKalSimplificationLevel, IReadOnlyList<Block>>();
        // Every simplification level from None to Maximum maps to the same blocks, so the profile
        // looks the same at each detail level.
        // (LogiKal's levels: None is Original, Maximum is Five.)
        foreach (var simplificationLevel in EnumIterator.Iterate(LogiKal.LogiKalSimplificationLevel.Original, LogiKal.LogiKalSimplificationLevel.Five))
        {
            elementDictionary.Add(simplificationLevel, interiorElementList);
        }

        sectionGeometry = new SectionGeometry(geometryKey, exteriorElementList, interiorElementList, elementDictionary, contours);
        return true;
    }

    #endregion Profile

    #region Ledge

    /// <summary>
    /// The ledge is one outline anchored at the exterior face of the profile. Unlike the profile,
    /// it registers no contours, so the geometry receives an empty contour map.
    /// </summary>
    public bool TryCreateLedgeSectionGeometry(out SectionGeometry? sectionGeometry)
    {
        if (!_sillInformation.HasLedge())
        {
            sectionGeometry = null;
            return false;
        }

        #region Exterior

        var exteriorContours = new Dictionary<SectionPerspective, SectionContour>();

        var exteriorElements = new List<BlockElement>();
        var exteriorPrimitives = CreateSillPrimitives(Color.Black).ToList();
        var exteriorRectanglePolygon = new Polygon(exteriorPrimitives);
        exteriorElements.Add(exteriorRectanglePolygon);

        #endregion Exterior

        // Mounting, drip, tilt, depth and thickness all move polygon vertices, so each is part of
        // the key along with the two offsets.
        var geometryKey = SectionGeometryUtilities.GenerateGeometryKey(
        [
            new("SillLedge", null),
            new("OffsetDepth", _sillInformation.OffsetDepth),
            new("OffsetHeight", _sillInformation.OffsetHeight),
            new("LedgeThickness", _sillInformation.LedgeThickness),
            new("LedgeTilt", _sillInformation.LedgeTilt),
            new("LedgeDepth", _sillInformation.LedgeDepth),
            new("LedgeMounting", _sillInformation.LedgeMounting),
            new("LedgeDrip", _sillInformation.LedgeDrip)
        ]);

        var exteriorKey = "Exterior" + geometryKey;
        var exteriorSectionGeometry = new Block(Block.UnknownId, exteriorKey, exteriorKey, exteriorElements);

        var exteriorElementList = new List<Block>
        {
            exteriorSectionGeometry,
        };

        var interiorElementList = exteriorElementList;

        var elementDictionary = new Dictionary<LogiKal.LogiKalSimplificationLevel, IReadOnlyList<Block>>();
        foreach (var simplificationLevel in EnumIterator.Iterate(LogiKal.LogiKalSimplificationLevel.Original, LogiKal.LogiKalSimplificationLevel.Five))
        {
            elementDictionary.Add(simplificationLevel, interiorElementList);
        }

        sectionGeometry = new SectionGeometry(geometryKey, exteriorElementList, interiorElementList, elementDictionary, exteriorContours);
        return true;
    }

    /// <summary>
    /// Traces eight vertices. A mounting leg of length LedgeMounting ends at center, then a sloping
    /// leg drops LedgeDepth minus LedgeThickness while shifting by tiltHorizontal. A drip lip of
    /// width LedgeDrip follows, and the outline returns along a face offset by LedgeThickness. The
    /// first coordinate follows the height axis and the second the depth axis.
    /// </summary>
    private IEnumerable<PrimitiveElement> CreateSillPrimitives(Color color)
    {
        // center is the mid-height of the profile and top is its outermost depth, where the
        // exterior half of the profile ends.
        var center = _sillInformation.OffsetHeight + _sillInformation.ProfileHeight / 2f;
        var top = -_sillInformation.OffsetDepth - _sillInformation.ProfileDepth;

        var h = _sillInformation.LedgeDepth - _sillInformation.LedgeThickness;
        var tiltInRadians = _sillInformation.LedgeTilt * Math.PI / 180;
        var tangens = Math.Tan(tiltInRadians);
        // LedgeTilt is in degrees. The sloping leg's length h times the tangent of the tilt gives
        // its sideways run; for example, LedgeDepth 50, LedgeThickness 2 and LedgeTilt 5 give h 48
        // and tiltHorizontal about 4.2.
        var tiltHorizontal = (float)(h * tangens);

        float cornerEffect;
        if (tiltInRadians % 90 == 0)
        {
            cornerEffect = 0;
        }
        else
        {
            // cornerEffect shifts the return-face vertices along the first axis. With thickness 2
            // and tilt 5°: 2 / sin 5° ≈ 22.94, minus 2 is 20.94, and times tan 5° that is ≈ 1.83,
            // so cornerEffect ≈ 0.17.
            var offset = tangens * (_sillInformation.LedgeThickness / Math.Sin(tiltInRadians) - _sillInformation.LedgeThickness);
            cornerEffect = _sillInformation.LedgeThickness - (float)offset;
        }

        return SectionGeometryUtilities.CreatePolygonLines(color, new[]
        {
            new Vector2(
                center - _sillInformation.LedgeMounting,
                top
            ),
            new Vector2(
                center,
                top
            ),
             new Vector2(
                center + tiltHorizontal,
                top - _sillInformation.LedgeDepth + _sillInformation.LedgeThickness
            ),
            new Vector2(
                center + tiltHorizontal + _sillInformation.LedgeDrip - _sillInformation.LedgeThickness + cornerEffect,
                top - _sillInformation.LedgeDepth + _sillInformation.LedgeThickness
            ),
            new Vector2(
                center + tiltHorizontal + _sillInformation.LedgeDrip - _sillInformation.LedgeThickness + cornerEffect,
                top - _sillInformation.LedgeDepth
            ),
            new Vector2(
                center + tiltHorizontal - _sillInformation.LedgeThickness + cornerEffect,
                top - _sillInformation.LedgeDepth
            ),
             new Vector2(
                center - _sillInformation.LedgeThickness + cornerEffect,
                top - _sillInformation.LedgeThickness
            ),
            new Vector2(
                center - _sillInformation.LedgeMounting,
                top - _sillInformation.LedgeThickness
            )
        });
    }

    #endregion Ledge
}
