/*
 * Builds a command string from node positions and grid edges by checking both arguments and
 * handing them to a fresh GeogebraCommandBuilder, whose returned string is the result.
 */
using Telmelia.BIM.Shared.Math;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.Exchange.Geogebra;

public sealed class GridGeogebraCommandBuilder
{
    public static string CreateCommand(FieldAbsolutes absolutes, IEnumerable<Edge> edges)
    {
        // Both arguments are checked before any builder exists, so a null surfaces as
        // ArgumentNullException naming the parameter instead of failing inside the builder.
        if (absolutes == null)
        {
            throw new ArgumentNullException(nameof(absolutes));
        }
        if (edges == null)
        {
            throw new ArgumentNullException(nameof(edges));
        }

        // ToList enumerates the edge sequence once here, so a lazy or single-use sequence is fully
        // read before the builder receives it.
        return new GeogebraCommandBuilder().CreateCommand(absolutes, edges.ToList());

        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:Parameter names should begin with lower-case letter", Justification = "Reviewed.")]
        IEnumerable<(Vector2 Start, Vector2 End, string Details)> CreateGridElements(IEnumerable<Edge> edges)
        {
            return edges.Select(edge =>
            {
                var sectionInstance = edge.GetPayload<SectionGridPayload>().SectionInstance;
                var start = absolutes[edge.StartNode];
                var end = absolutes[edge.EndNode];
                var details = string.Join("|"
                    , $"I={sectionInstance.Section.Id}"
                    , $"M={sectionInstance.IsInstanceMirrored}"
                    , $"S={sectionInstance.Section.Symmetrical}"
                    , $"B={sectionInstance.Section.BottomProfile}");

                return (Start: start, End: end, Details: details);
            });
        }
    }
}
