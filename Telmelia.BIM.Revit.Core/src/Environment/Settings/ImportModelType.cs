/*
 * The ways an imported model can be built.
 */
namespace Telmelia.BIM.Revit.Core.Environment.Settings;

public enum ImportModelType
{
    Parametric,
    Tessellated,
    DirectShape
}
