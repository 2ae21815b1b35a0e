/*
 * Base for a unit of work that reports its step count and runs against a target. Assigning
 * WorkLoad always calls PrepareWork, which AssemblyLine uses to pass the load on to its children.
 */
namespace Telmelia.BIM.Revit.Core.Worker
{
	public abstract class WorkUnit<TWorkLoad, TWorkTarget>
		where TWorkLoad : class, IWorkLoad
		where TWorkTarget : class, IWorkTarget
	{
		private TWorkLoad _workLoad;

		public TWorkLoad WorkLoad
		{
			get { return _workLoad; }
			set
			{
				_workLoad = value;
				PrepareWork();
			}
		}

		protected abstract void PrepareWork();
		public abstract int DetermineWork();
		public abstract ResponseResult DoWork(TWorkTarget workTarget, WorkUnitConfiguration workUnitConfiguration);
	}
}
