/*
 * Collects work unit types in the order they are added and builds a new AssemblyLine from them on
 * demand. Each CreateAssemblyLine call constructs fresh unit instances, so lines built by one
 * factory share no unit objects. The order of adding becomes the run order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telmelia.BIM.Revit.Core.Worker
{
	public sealed class AssemblyLineFactory<TWorkLoad, TWorkTarget>
		where TWorkLoad : class, IWorkLoad
		where TWorkTarget : class, IWorkTarget
	{
		private readonly List<Func<WorkUnit<TWorkLoad, TWorkTarget>>> _workUnitFactories = new List<Func<WorkUnit<TWorkLoad,TWorkTarget>>>();

		public void AddWorkUnit<TWorkUnit>() where TWorkUnit : WorkUnit<TWorkLoad, TWorkTarget>, new()
		{
			_workUnitFactories.Add(() => new TWorkUnit());
		}

		public void ClearWorkUnits()
		{
			_workUnitFactories.Clear();
		}

		public AssemblyLine<TWorkLoad, TWorkTarget> CreateAssemblyLine()
		{
			return new AssemblyLine<TWorkLoad, TWorkTarget>(_workUnitFactories.Select(workUnitFactory => workUnitFactory.Invoke()).ToList());
		}
	}
}
