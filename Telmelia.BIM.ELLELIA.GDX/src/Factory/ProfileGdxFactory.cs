/*
 * Turns a profile element into one scene node whose optional child is a profile part carrying cut
 * and notch machinings. CreateNodes first works out the axis end points in the target coordinate
 * system, pushing each end outward along its connection direction when that end has a miter. It
 * then shifts the axis back along Z by the layer depth and builds the part from the material
 * colours and the injected section converter. Only when a part is built are machining nodes
 * attached: two cut planes, then chop distances written onto the part, then an optional group of
 * notches. The outward pushes found for the ends are reused, so the chop distances are measured
 * from the extended ends.
 */
using System.Numerics;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Construction.Geometry;
using Telmelia.BIM.Gdx.Construction.Machinings;
using Telmelia.BIM.Gdx.Construction.Materials;
using Telmelia.BIM.Gdx.Construction.Section;
using Telmelia.BIM.Gdx.Graph.Core;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.ELLELIA.ConstructionModel.Extensions;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.ProfileConnections;
using Telmelia.BIM.ELLELIA.ElevationModel.ProfileMachinings;
using Telmelia.BIM.Shared.LogiKal;
using Telmelia.BIM.Shared.Math;
using Path = Telmelia.BIM.Gdx.Construction.Geometry.Path;
using Plane = Telmelia.BIM.Gdx.Construction.Plane;

namespace Telmelia.BIM.ELLELIA.GDX.Factory;

/// <summary>
///     Converts a <see cref="ProfileElement" /> into a graph nodes
/// </summary>
public sealed class ProfileGdxFactory : IFenestrationElementGdxFactory
{
    /// <summary>
    /// Used only in TryCreateProfilePart to turn the element's section geometry into a section
    /// container; set once in the constructor and never null.
    /// </summary>
    private readonly SectionGeometryGdxConverter _sectionGeometryConverter;

    /// <summary>
    ///     Constructor
    /// </summary>
    public ProfileGdxFactory(SectionGeometryGdxConverter sectionGeometryConverter)
    {
        _sectionGeometryConverter = sectionGeometryConverter ?? throw new ArgumentNullException(nameof(sectionGeometryConverter));
    }

    /// <inheritdoc />
    public bool Supports(FenestrationElement fenestrationElement)
    {
        // CreateNodes casts to ProfileElement, so this check must match that cast.
        return fenestrationElement is ProfileElement;
    }

    /// <inheritdoc />
    public IEnumerable<Node> CreateNodes(Matrix3x2 coordinateSystem, FenestrationElement fenestrationElement)
    {
        // Because the method uses yield return, these checks run when the result is first
        // enumerated, not when CreateNodes is called.
        if (fenestrationElement == null)
        {
            throw new ArgumentNullException(nameof(fenestrationElement));
        }

        ProfileElement profileElement = fenestrationElement as ProfileElement;

        if (profileElement == null)
        {
            // Any element that is not a ProfileElement also ends here and is reported as a null
            // argument.
            throw new ArgumentNullException(nameof(profileElement));
        }

        // The two increasements are how far each end was pushed outward by a miter; both stay zero
        // when the connections have no miter.
        CalculateProfileExtremes(coordinateSystem, profileElement, out Vector2 startLocation, out Vector2 endLocation,
            out float startIncreasement, out float endIncreasement);

        // Subtracting along Z places the 2D axis at the layer's depth, e.g. a DepthAxis of 50 puts
        // both axis points at z = -50.
        Vector3D depthAxisCorrection = Vector3D.UnitVectorZ * profileElement.LayerData.DepthAxis;
        Vector3D startAxisPoint = ValueGdxConverter.ConvertToVector3D(startLocation) - depthAxisCorrection;
        Vector3D endAxisPoint = ValueGdxConverter.ConvertToVector3D(endLocation) - depthAxisCorrection;
        Path profileAxis = ValueGdxConverter.ContourToPath(startAxisPoint, endAxisPoint);
        // The scene node keeps the element's identifier and is yielded even when no part is built,
        // so a section without polygons still yields an empty node.
        Node sceneElement = new Node(profileElement.UniqueIdentifier);

        if (TryCreateProfilePart(profileElement, profileAxis, out PayloadNode<ProfilePart> profilePart))
        {
            // Notches are sized from the unsimplified (Original level) blocks, the same level used
            // for the offsets in CalculateProfileExtremes.
            var sectionBlocksOriginal =
                profileElement.SectionGeometry.SectionBlocksSimplified[LogiKalSimplificationLevel.Original];

            foreach (Node machiningNode in CreateMachiningNodes(coordinateSystem, profilePart.Payload,
                         sectionBlocksOriginal, profileElement.StartConnection, profileElement.EndConnection,
                         startIncreasement, endIncreasement))
            {
                profilePart.Controller.Children.Add(machiningNode);
            }

            sceneElement.Controller.Children.Add(profilePart);
        }

        yield return sceneElement;
    }

    private bool TryCreateProfilePart(ProfileElement renderData, Path profileAxis,
        out PayloadNode<ProfilePart>? node)
    {
        // Leaving node null on every false path means callers may read it only after a true
        // result.
        node = null;

        Material profileMaterial = ValueGdxConverter.ConvertToMaterial(renderData.MaterialData);

        SurfaceColor innerColor = ValueGdxConverter.ConvertToColor(renderData.MaterialData, SectionPerspective.Inner);
        SurfaceColor outerColor = ValueGdxConverter.ConvertToColor(renderData.MaterialData, SectionPerspective.Outer);
        // Outer colour goes first and inner second; no third coating is given.
        ProfileCoatings profileCoatings = new ProfileCoatings(outerColor, innerColor, null);

        SectionContainer sectionContainer =
            _sectionGeometryConverter.ConvertGeometryToSectionContainer(profileMaterial,
                renderData.SectionGeometry);

        // An empty container, or one whose sections all lack polygons, yields no part, and the
        // caller then adds no children.
        if (!sectionContainer.Any(section => section.Value.Polygons.Count > 0))
        {
            return false;
        }

        ProfilePart profilePart = new ProfilePart(renderData.ArticleKey, profileAxis, profileCoatings,
            sectionContainer)
        {
            ArticleType = LogiKalArticleType.Profile,
            ProfileUseType = renderData.AsLogiKalProfileUseType()
        };

        // A fresh GUID is drawn on each call, so part node identifiers differ between runs.
        node = new PayloadNode<ProfilePart>(Guid.NewGuid(), profilePart);

        return true;
    }

    /// <summary>
    /// Builds two lines parallel to the axis at the section's outer edges, then, for each end that
    /// has a miter, moves that end to where the miter line meets the edge reaching furthest
    /// outward.
    /// </summary>
    private void CalculateProfileExtremes(Matrix3x2 coordinateSystem, ProfileElement renderData,
        out Vector2 startLocation, out Vector2 endLocation, out float startIncreasement, out float endIncreasement)
    {
        startIncreasement = 0;
        endIncreasement = 0;

        // Locations use Transform, which applies translation, while directions below use
        // TransformNormal, which does not.
        startLocation = Vector2.Transform(renderData.StartConnection.Location.Absolute, coordinateSystem);
        endLocation = Vector2.Transform(renderData.EndConnection.Location.Absolute, coordinateSystem);

        IEnumerable<Block> sectionBlocksSimplified =
            renderData.SectionGeometry.SectionBlocksSimplified[LogiKalSimplificationLevel.Original];

        Rectangle2 sectionBounds = sectionBlocksSimplified.CalculateBoundings();
        IEnumerable<Block> sectionBlocksGenerated = renderData.SectionGeometry.SectionBlocksGenerated;

        // When the generated blocks give no bounds, the section bounds stand in, so the offsets
        // below still come from real bounds.
        if (!sectionBlocksGenerated.TryCalculateBoundings(out Rectangle2 generatedBounds))
        {
            generatedBounds = sectionBounds;
        }

        // Both offsets work out to the section's own X extents, e.g. generated P0.X -10 and
        // section P0.X -12 give -10 + (-12 + 10) = -12.
        float minOffset = generatedBounds.P0.X + (sectionBounds.P0.X - generatedBounds.P0.X);
        float maxOffset = generatedBounds.P1.X + (sectionBounds.P1.X - generatedBounds.P1.X);

        // The mapped profile direction is turned a quarter turn anticlockwise: (1, 0) becomes (0,
        // 1). Its length is that of the mapped direction.
        Vector2 depthAxis =
            Vector2.TransformNormal(
                Vector2.TransformNormal(renderData.Direction, coordinateSystem),
                Matrix3x2.CreateRotation((float)(Math.PI * 0.5)));
        // These four points describe the two edge lines, each running from start to end at
        // minOffset or maxOffset from the axis.
        Vector2 location1Min = startLocation + minOffset * depthAxis;
        Vector2 location2Min = endLocation + minOffset * depthAxis;
        Vector2 location1Max = startLocation + maxOffset * depthAxis;
        Vector2 location2Max = endLocation + maxOffset * depthAxis;

        Vector2 startProfileConnectionDirection =
            Vector2.TransformNormal(renderData.StartConnection.Direction, coordinateSystem);
        Vector2 endProfileConnectionDirection =
            Vector2.TransformNormal(renderData.EndConnection.Direction, coordinateSystem);

        // FirstOrDefault tolerates several miters here, while CreateMachiningNodes uses
        // SingleOrDefault, which throws when a connection holds more than one.
        MiterMachining? startMiter = renderData.StartConnection.Machinings.OfType<MiterMachining>().FirstOrDefault();

        if (startMiter is not null)
        {
            startLocation = CalculateLocation(coordinateSystem, startMiter,
                startLocation, endLocation,
                startProfileConnectionDirection,
                location1Min, location2Min,
                location1Max, location2Max, out startIncreasement);
        }

        MiterMachining? endMiter = renderData.EndConnection.Machinings.OfType<MiterMachining>().FirstOrDefault();

        if (endMiter is not null)
        {
            // The far reference for the end miter is the start location, which the start miter may
            // already have moved; the edge lines were fixed before either move.
            endLocation = CalculateLocation(coordinateSystem, endMiter,
                endLocation, startLocation,
                endProfileConnectionDirection,
                location1Min, location2Min,
                location1Max, location2Max, out endIncreasement);
        }
    }

    /// <summary>
    /// Intersects the miter line through the end with both edge lines and keeps the point farther
    /// from the opposite end. Example: end (0,0), opposite end (100,0), corners (-5,10) and (5,-10)
    /// lie about 105.5 and 95.5 away, so the first is kept, increasement is about 11.18 and the end
    /// moves that far along connectionDirection.
    /// </summary>
    private Vector2 CalculateLocation(Matrix3x2 coordinateSystem, MiterMachining miter, Vector2 startLocation,
        Vector2 endLocation, Vector2 connectionDirection, Vector2 minLinePoint1,
        Vector2 minLinePoint2, Vector2 maxLinePoint1, Vector2 maxLinePoint2, out float increasement)
    {
        GetMiterIntersectionLine(coordinateSystem, miter, startLocation, out Vector2 miterLinePoint1,
            out Vector2 miterLinePoint2);

        if (!LineUtils.TryGetIntersectionVector(minLinePoint1, minLinePoint2, miterLinePoint1,
                miterLinePoint2, out var connectionMinLocation))
        {
            // Parallel lines give no intersection, so the end itself stands in and that corner
            // adds a distance of zero.
            connectionMinLocation = startLocation;
        }

        if (!LineUtils.TryGetIntersectionVector(maxLinePoint1, maxLinePoint2, miterLinePoint1,
                miterLinePoint2, out var connectionMaxLocation))
        {
            connectionMaxLocation = startLocation;
        }

        double minDistance = (connectionMinLocation - endLocation).Length();
        double maxDistance = (connectionMaxLocation - endLocation).Length();

        // On a tie the max-side corner is used.
        if (minDistance > maxDistance)
        {
            increasement = (connectionMinLocation - startLocation).Length();
            // The end moves along the connection direction rather than toward the corner, so the
            // actual shift equals increasement only when that direction has unit length.
            return increasement * connectionDirection + startLocation;
        }

        increasement = (connectionMaxLocation - startLocation).Length();
        return increasement * connectionDirection + startLocation;
    }

    private void GetMiterIntersectionLine(
        Matrix3x2 coordinateSystem, MiterMachining miterMachining, Vector2 location,
        out Vector2 linePoint1, out Vector2 linePoint2)
    {
        // The cut plane normal's XY part is mapped into the system and turned a quarter turn,
        // giving the direction in which the cut plane crosses the XY plane.
        var startLocationMiterVector = Vector2.TransformNormal(
            Vector2.TransformNormal(new Vector2(miterMachining.CutPlane.Normal.X, miterMachining.CutPlane.Normal.Y),
                coordinateSystem),
            Matrix3x2.CreateRotation((float)(Math.PI * 0.5)));

        // The two points lie on either side of location, so the line passes through that end.
        linePoint1 = startLocationMiterVector + location;
        linePoint2 = -startLocationMiterVector + location;
    }

    /// <summary>
    /// Yields lazily: the chop distances are written onto the part only when enumeration passes
    /// those steps, which the foreach in CreateNodes does.
    /// </summary>
    private static IEnumerable<Node> CreateMachiningNodes(Matrix3x2 coordinateSystem, ProfilePart profilePart,
        IReadOnlyList<Block> sectionBlocksOriginal,
        ProfileConnection startProfileConnection, ProfileConnection endProfileConnection,
        float startChopIncreasement, float endChopIncreasement)
    {
        MiterMachining? startMiter =
            startProfileConnection.Machinings.OfType<MiterMachining>().SingleOrDefault();
        Plane startCutPlane = CreateStartCutPlane(coordinateSystem, profilePart, startMiter);
        // Both cut nodes are yielded, start first then end, whether or not a miter exists.
        yield return new PayloadNode<Cut>(Guid.NewGuid(), new Cut(startCutPlane));

        MiterMachining? endMiter = endProfileConnection.Machinings.OfType<MiterMachining>().SingleOrDefault();
        Plane endCutPlane = CreateEndCutPlane(coordinateSystem, profilePart, endMiter);
        yield return new PayloadNode<Cut>(Guid.NewGuid(), new Cut(endCutPlane));

        ChopMachining? startChop = startProfileConnection.Machinings.OfType<ChopMachining>().SingleOrDefault();

        if (startChop is not null)
        {
            // The chop is measured from the extended start, e.g. chop 20 plus increasement 11.18
            // gives 31.18.
            profilePart.StartChopCutDistanceFromStart =
                startChop.ChopDistance + startChopIncreasement;
        }

        var endChop = endProfileConnection.Machinings.OfType<ChopMachining>().SingleOrDefault();

        if (endChop is not null)
        {
            Point3D startPoint = profilePart.NormedAxis.Points[0];
            Point3D endPoint = profilePart.NormedAxis.Points[1];
            double totalLength = (endPoint - startPoint).Length;

            // The end chop is expressed from the start, e.g. axis length 1000, chop 20 and
            // increasement 5 give 975.
            profilePart.EndChopCutDistanceFromStart =
                totalLength - (endChop.ChopDistance + endChopIncreasement);
        }

        // Without section bounds no notches are made, but cuts and chops set above remain.
        if (!sectionBlocksOriginal.TryCalculateBoundings(
                out Rectangle2 bounds))
        {
            yield break;
        }

        MachiningGroup machiningGroup = new MachiningGroup();

        NotchMachining? startNotchMachining =
            startProfileConnection.Machinings.OfType<NotchMachining>().SingleOrDefault();
        if (startNotchMachining is not null)
        {
            machiningGroup.Machinings.Add(CreateStartNotch(startNotchMachining, bounds, profilePart));
        }

        NotchMachining? endNotchMachining =
            endProfileConnection.Machinings.OfType<NotchMachining>().SingleOrDefault();
        if (endNotchMachining is not null)
        {
            machiningGroup.Machinings.Add(CreateEndNotch(endNotchMachining, bounds, profilePart));
        }

        // The group node is yielded only when at least one notch was added.
        if (machiningGroup.Machinings.Count > 0)
        {
            yield return new PayloadNode<MachiningGroup>(Guid.NewGuid(), machiningGroup);
        }
    }

    private static Plane CreateStartCutPlane(Matrix3x2 coordinateSystem, ProfilePart profilePart,
        MiterMachining? miterMachining)
    {
        // Simple cut in the normal plane
        if (miterMachining is null)
        {
            Point3D location = profilePart.NormedAxis.Points[0];
            Point3D normalPoint = profilePart.NormedAxis.Points[1];
            // The normal points from the second axis point back past the first, i.e. outward at
            // the start.
            return new Plane((location - normalPoint).Normalized, location);
        }

        return CreateCutPlane(coordinateSystem, profilePart, miterMachining);
    }

    private static Plane CreateEndCutPlane(Matrix3x2 coordinateSystem, ProfilePart profilePart,
        MiterMachining? miterMachining)
    {
        // Simple cut in the normal plane
        if (miterMachining is null)
        {
            Point3D location = profilePart.NormedAxis.Points[0];
            Point3D normalPoint = profilePart.NormedAxis.Points[1];
            // Here the normal points outward at the end, through the second axis point.
            return new Plane((normalPoint - location).Normalized, normalPoint);
        }

        return CreateCutPlane(coordinateSystem, profilePart, miterMachining);
    }

    private static Plane CreateCutPlane(Matrix3x2 coordinateSystem, ProfilePart profilePart,
        MiterMachining miterMachining)
    {
        // The plane is built in the outer coordinate system and then mapped into the part's local
        // axis system.
        Matrix3D coordinateSystemToLocal = profilePart.Axis.System.MappingTo();

        // Building a 4x4 from the 3x2 carries the 2D transform over while Z passes through
        // unchanged.
        Matrix4x4 matrix = new Matrix4x4(coordinateSystem);

        Vector3D normal = ValueGdxConverter.ConvertToVector3D(
            Vector3.TransformNormal(miterMachining.CutPlane.Normal, matrix));

        // The origin is the plane normal scaled by D, moved with translation, whereas the normal
        // above is moved without it.
        Point3D origin = ValueGdxConverter.ConvertToPoint3D(ValueGdxConverter.ConvertToVector3D(
            Vector3.Transform(miterMachining.CutPlane.Normal * miterMachining.CutPlane.D, matrix)));

        return new Plane(normal, origin).Transformed(coordinateSystemToLocal);
    }

    private static Machining CreateStartNotch(NotchMachining notchMachining, Rectangle2 sectionBounds,
        ProfilePart profilePart)
    {
        // Both notch depths are measured down from the section's top edge, P1.Y.
        CreateNotchDepth(notchMachining.SectionPerspective, sectionBounds.Height, out var notchStart, out var notchEnd);

        Matrix3D world = profilePart.WorldMatrix;
        Point3D startPoint = profilePart.NormedAxis.Points[0];

        // In local coordinates X runs along the axis, Y across the section width and Z down from
        // the top. The start notch reaches NotchDistance forward, and the last point repeats the
        // first to close the outline.
        return new Machining(MachiningTypes.Notch)
        {
            Points =
            {
                world * new Point3D(startPoint.X, sectionBounds.P0.X, sectionBounds.P1.Y - notchStart),
                world * new Point3D(startPoint.X + notchMachining.NotchDistance, sectionBounds.P0.X,
                    sectionBounds.P1.Y - notchStart),
                world * new Point3D(startPoint.X, sectionBounds.P1.X, sectionBounds.P1.Y - notchEnd),
                world * new Point3D(startPoint.X, sectionBounds.P0.X, sectionBounds.P1.Y - notchStart)
            }
        };
    }

    private static Machining CreateEndNotch(NotchMachining notchMachining, Rectangle2 sectionBounds,
        ProfilePart profilePart)
    {
        CreateNotchDepth(notchMachining.SectionPerspective, sectionBounds.Height, out var notchStart, out var notchEnd);

        Matrix3D world = profilePart.WorldMatrix;
        Point3D endPoint = profilePart.NormedAxis.Points[1];

        // The end notch mirrors the start notch, reaching NotchDistance back from the end point.
        return new Machining(MachiningTypes.Notch)
        {
            Points =
            {
                world * new Point3D(endPoint.X, sectionBounds.P0.X, sectionBounds.P1.Y - notchStart),
                world * new Point3D(endPoint.X - notchMachining.NotchDistance, sectionBounds.P0.X,
                    sectionBounds.P1.Y - notchStart),
                world * new Point3D(endPoint.X, sectionBounds.P1.X, sectionBounds.P1.Y - notchEnd),
                world * new Point3D(endPoint.X, sectionBounds.P0.X, sectionBounds.P1.Y - notchStart)
            }
        };
    }

    private static void CreateNotchDepth(SectionPerspective sectionPerspective, float sectionHeight,
        out float notchStart, out float notchEnd)
    {
        // The depth is a third of the height, e.g. height 60 gives 19.8; Outer then yields 60 and
        // 40.2, Inner yields 19.8 and 0, and any other perspective throws.
        float notchDepth = sectionHeight * 0.33f;

        switch (sectionPerspective)
        {
            case SectionPerspective.Outer:
                notchStart = sectionHeight;
                notchEnd = sectionHeight - notchDepth;
                break;
            case SectionPerspective.Inner:
                notchStart = notchDepth;
                notchEnd = 0;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(sectionPerspective), sectionPerspective, null);
        }
    }
}
