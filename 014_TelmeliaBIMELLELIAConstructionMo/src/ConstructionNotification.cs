using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
namespace Telmelia.BIM.ELLELIA.ConstructionModel;

/// <summary>
/// Kinds of change a construction reports.
/// </summary>
public enum ConstructionNotification
{
    CreatedGrid,
    ResizedGrid,
    AddedElement,
    RemovedElement,
    ChangedElement,
    ChangedFilling,
    ChangedSystem,
    ChangedDistance
}
