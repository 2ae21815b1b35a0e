namespace Telmelia.BIM.Revit.Core.Worker
{
    /// <summary>
    /// Marks a type as the place where a <see cref="WorkUnit{TWorkLoad,TWorkTarget}"/> does its work.
    /// </summary>
    public interface IWorkTarget
    {
    }
}
