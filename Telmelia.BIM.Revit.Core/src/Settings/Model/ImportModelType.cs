/*
 * Three import model kinds; Parametric is value zero, so unset fields default to it.
 */
namespace Telmelia.BIM.Revit.Core.Settings.Model
{
    public enum ImportModelType
    {
        Parametric,
        Tessellated,
        DirectShape
    }
}
