/*
 * Builds an ElevationShape from a FenestrationElement<T>. CanBuild reports whether this builder
 * handles the element. T must be a reference type.
 */
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.FenestrationElements;

namespace Telmelia.BIM.Revit.Core.Exchange.B2L;

public interface IElevationShapeBuilder<T> where T : class
{
    bool CanBuild(FenestrationElement<T> fenestrationElement);

    ElevationShape Build(FenestrationElement<T> fenestrationElement);
}
