/*
 * Turns an insertion symbol's paths into curve parts, one part per distinct path style.
 */
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Core.Geometry;
using Telmelia.BIM.Gdx.Provider.Geometry;
using System;
using System.Linq;

namespace Telmelia.BIM.Gdx.Provider.Tasks
{
    public sealed class ProviderCreateCurvesTask : ProviderTask<System.Collections.Generic.List<CurveModelPart>>
    {
        public ProviderCreateCurvesTask(NodePayload data)
            : base(data)
        {
            // The base constructor already rejects null, so this only checks the payload's type.
            if (!(data is InsertionSymbol))
            {
                throw new ArgumentException($"{nameof(data)} should be of type {nameof(InsertionSymbol)}.", nameof(data));
            }
        }

        public override System.Collections.Generic.List<CurveModelPart> Execute()
        {
            // GroupBy keeps the order in which styles first appear, and that position becomes the
            // tag. For example, styles A, B, A give A's two geometries tagged 0 and B's tagged 1.
            return ((InsertionSymbol)this.Data).Paths
                .GroupBy(path => path.Style)
                .Select((group, index) => new CurveModelPart(
                    group.Select(path => path.Geometry).ToList(),
                    new IntModelPartTag<InsertionSymbolPathStyle>(index)))
                .ToList();
        }
    }
}
