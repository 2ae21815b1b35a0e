/*
 * Holds no instance data, and Empty is a get-only static property that is never assigned, so it
 * returns the struct's default value.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Surfaces;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElementFactories
{
    public readonly struct SillElementConfiguration
    {
        public static SillElementConfiguration Empty { get; }
    }
}
