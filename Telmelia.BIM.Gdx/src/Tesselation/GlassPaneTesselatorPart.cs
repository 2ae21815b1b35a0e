using System;
using System.Linq;
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Core.Geometry;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.Gdx.Tesselation {
  public sealed class GlassPaneTesselatorPart : ITesselator {
    public bool Supports(NodePayload node) => node is GlassPane;

    public PayloadTessellation Tesselate(NodePayload data, LogiKalSimplificationLevel level) {
      if (!(data is GlassPane glassPane))
        throw new ArgumentException("Invalid type of data.");
      return new PayloadTessellation(data, new PayloadTessellationPart[1] {
        new PayloadTessellationPart(glassPane, Tesselate(glassPane))
      });
    }

    /// <summary>
    /// Contour A is taken as closed, with the last point repeating the first, so cornerCount counts
    /// distinct corners; fewer than 3 yields empty geometry.
    /// </summary>
    private static GeometryLookup Tesselate(GlassPane glassPane) {
      var cornerCount = glassPane.NormedContourA.Points.Count - 1;
      if (cornerCount < 3)
        return GeometryLookup.Empty();
      var geometryBuilder = new GeometryBuilder();
      geometryBuilder.Vertices.Capacity = 2 * cornerCount;
      // Capacity: two caps of cornerCount - 2 triangles each plus two triangles per side quad; e.g. cornerCount =
      // 4 gives 4 + 8 = 12.
      geometryBuilder.Triangles.Capacity = 2 * (cornerCount - 2) + 2 * cornerCount;
      // Reversed so the front cap faces away from contour B; the duplicated closing point then
      // sits at index cornerCount and is removed.
      geometryBuilder.Vertices.AddRange(glassPane.NormedContourA.Points.Reverse());
      geometryBuilder.Vertices.RemoveAt(cornerCount);
      var triangleLookupList = FrameworkTesselatorHelper.TriangulatePolygon(geometryBuilder.Vertices);
      // Contour B is treated as contour A shifted by the offset between the two coordinate
      // origins, giving the pane thickness.
      var offset = glassPane.NormedContourB.System.Zero - glassPane.NormedContourA.System.Zero;
      int index = 0, prevIndex = cornerCount - 1;
      for (; index < cornerCount; ++index) {
        geometryBuilder.Vertices.Add(geometryBuilder.Vertices[index] + offset);
        // Vertices index + cornerCount are the back copies added in this loop; prevIndex starts at cornerCount - 1
        // so the last side joins back to the first.
        geometryBuilder.Quad(index, prevIndex, prevIndex + cornerCount, index + cornerCount);
        prevIndex = index;
      }
      foreach (var triangleLookup in triangleLookupList) {
        geometryBuilder.Triangles.Add(triangleLookup);
        // Back cap reuses the front triangulation with reversed winding so it faces the opposite
        // way.
        geometryBuilder.Triangles.Add(new TriangleLookup(triangleLookup.C + cornerCount, triangleLookup.B + cornerCount, triangleLookup.A + cornerCount));
      }
      return geometryBuilder.Build();
    }
  }
}
