namespace Telmelia.BIM.Revit.Core.Worker
{
    /// <summary>
    /// Marks a type as the payload of the work that a <see cref="WorkUnit{TWorkLoad,TWorkTarget}"/> has to do.
    /// </summary>
    public interface IWorkLoad
    {
    }
}
