/*
 * Static helpers that convert model values into exchange types: vectors and points, surface
 * colors, materials and line paths. Color conversion prefers a perspective-specific model color
 * and falls back to the material's default color. Both path builders start a Path at a coordinate
 * system placed on the first point and append straight Line segments.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Construction.Geometry;
using Telmelia.BIM.Gdx.Construction.Materials;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.Shared.LogiKal;
using Path = Telmelia.BIM.Gdx.Construction.Geometry.Path;

namespace Telmelia.BIM.ELLELIA.GDX.Factory;

public static class ValueGdxConverter
{
    public static Vector3D ConvertToVector3D(Vector3 vector3)
    {
        return new Vector3D(vector3.X, vector3.Y, vector3.Z);
    }


    public static Vector3D ConvertToVector3D(Vector2 vector2)
    {
        return new Vector3D(vector2.X, vector2.Y, 0);
    }

    public static Point3D ConvertToPoint3D(Vector3D vector)
    {
        return new Point3D(vector.X, vector.Y, vector.Z);
    }


    /// <summary>
    /// Falls back to ColorDefaults when no perspective is given or the material has no color stored
    /// for that perspective.
    /// </summary>
    public static SurfaceColor ConvertToColor(MaterialData materialData, Database.Model.SectionPerspective? perspective = null)
    {
        if (materialData == null)
        {
            throw new ArgumentNullException(nameof(materialData));
        }

        if (perspective == null || materialData.Colors.TryGetValue(perspective.Value, out var modelColor) == false)
        {
            return ConvertToColor(ColorDefaults.GetColorByMaterialOrDefault(materialData.Material));
        }

        return ConvertToColor(modelColor);
    }

    public static SurfaceColor ConvertToColor(Database.Model.ModelColor modelColor)
    {
        if (modelColor == null)
        {
            throw new ArgumentNullException(nameof(modelColor));
        }

        return new SurfaceColor(modelColor.DatabaseColor.Color, modelColor.DisplayableName);
    }


    /// <summary>
    /// A plain color carries no display name, so an empty string is used.
    /// </summary>
    public static SurfaceColor ConvertToColor(Color color)
    {
        return new SurfaceColor(color, string.Empty);
    }


    public static Material ConvertToMaterial(MaterialData materialData)
    {
        if (materialData == null)
        {
            throw new ArgumentNullException(nameof(materialData));
        }

        return ConvertToMaterial(materialData.Material);
    }


    /// <summary>
    /// Every material type other than SeriesSteel maps to Material.Gdx.
    /// </summary>
    public static Material ConvertToMaterial(LogiKalMaterialType material)
    {
        switch (material)
        {
            // LogiKal's material series name no glass series, so only the metal (steel) series has a case.
            case LogiKalMaterialType.SeriesSteel:
                return Telmelia.BIM.Gdx.Construction.Materials.Material.Steel;
        }

        return Telmelia.BIM.Gdx.Construction.Materials.Material.Gdx;
    }  
    /// <summary>
    /// Builds a one-segment path from start to end, with the coordinate system oriented by the
    /// cross product of the normalized start-minus-end direction with the Z unit vector, plus Z
    /// itself.
    /// </summary>
    public static Path ContourToPath(Vector3D startLocation, Vector3D endLocation)
    {
        var vectorDiff = (startLocation - endLocation).Normalized;

        var normal = PivotNormal.FromYz(vectorDiff.GetCrossProduct(Vector3D.UnitVectorZ), Vector3D.UnitVectorZ);

        var gdxPointStart = ConvertToPoint3D(startLocation);
        var gdxPointEnd = ConvertToPoint3D(endLocation);

        var gdxInsertionCoordinateSystem = new CoordinateSystem(gdxPointStart, normal);

        return new Path(gdxInsertionCoordinateSystem).Line(gdxPointEnd);
    }


    /// <summary>
    /// Needs at least one point, since the first point anchors the path; an empty list throws at
    /// the index access. All points are lifted to the given depth as Z.
    /// </summary>
    public static Path ContourToPath(IReadOnlyList<Vector2> contour, float depth, bool closeContour)
    {
        if (contour == null)
        {
            throw new ArgumentNullException(nameof(contour));
        }

        var gdxPoints = contour.Select(point => new Point3D(point.X, point.Y, depth)).ToList();

        var path = new Path(new CoordinateSystem(gdxPoints[0], new PivotNormal()));

        // Each step draws a line to the next point, wrapping with modulo. For A, B, C an open path
        // adds lines to B and C; a closed path also adds a line from C back to A.
        for (var i = 0; i < gdxPoints.Count; i++)
        {
            if (gdxPoints.Count == i + 1 && closeContour == false)
            {
                // Last point is already the first point
                continue;
            }

            var gdxPoint = gdxPoints[(i + 1) % gdxPoints.Count];
            path.Line(gdxPoint);
        }

        return path;
    }
}
