using System.Diagnostics.CodeAnalysis;

namespace Telmelia.BIM.Revit.Core.Worker
{
    /// <summary>
    /// Defines the where the work needs to be done.
    /// </summary>
    [SuppressMessage("Minor Code Smell", "S1694:An abstract class should have both abstract and concrete methods", Justification = "This type does not have a clear abstract concept, this is just a data structure carrier.")]
    public abstract class WorkTarget : IWorkTarget
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        protected WorkTarget()
        {
        }
    }
}
