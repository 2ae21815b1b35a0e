/*
 * Two modes for whether a preselection keeps existing values or replaces them.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;
namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;

public enum PreselectionOverrrideMode
{
    KeepValues,
    ReplaceValues
}
