/*
 * Kinds of grid change: a child added or removed, or payload changed.
 */
namespace Telmelia.BIM.ELLELIA.ConstructionModel.Core;

public enum GridNotification
{
    AddedChild = 0,
    RemovedChild = 1,
    ChangedPayload = 2
}
