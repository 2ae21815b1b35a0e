/*
 * Collects every non-abstract class in a given assembly that derives, directly or indirectly, from
 * SlotCommandBase into a queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Telmelia.BIM.Revit.PluginHandler
{
	public sealed class SlotCommandReflector
	{
		public Queue<Type> ReflectTypes(Assembly assembly)
		{
			if (assembly == null)
			{
				throw new ArgumentNullException(nameof(assembly));
			}

			Type revitCommandBase = typeof(SlotCommandBase);

			// IsSubclassOf excludes SlotCommandBase itself, and the queue keeps the order
			// reflection yields, which is not sorted.
			IEnumerable<Type> definedTypes = assembly.DefinedTypes.Where(type => type.IsSubclassOf(revitCommandBase) && !type.IsAbstract).Select(type => type.AsType());
			return new Queue<Type>(definedTypes);
		}
	}
}
