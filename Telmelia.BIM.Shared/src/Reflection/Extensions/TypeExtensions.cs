using System;
using System.Reflection;

namespace Telmelia.BIM.Shared.Reflection.Extensions
{
	public static class TypeExtensions
	{
		/// <summary>
		/// Gets a value indicating whether a type inherits from a generic base class
		/// </summary>
		/// <param name="toCheck">Type to check for inheritance</param>
		/// <param name="baseType">Type of base class to check type for</param>
		public static bool IsSubclassOfGeneric(this Type toCheck, Type baseType)
		{
			if (toCheck == null)
			{
				throw new ArgumentNullException(nameof(toCheck));
			}

			if (baseType == null)
			{
				throw new ArgumentNullException(nameof(baseType));
			}

			var rootType = typeof(object);
			// The walk stops at object, so passing typeof(object) as baseType always gives false.
			while (toCheck != rootType)
			{
				var toCheckTypeInfo = toCheck.GetTypeInfo();
				// The open generic definition is compared, so baseType should be given as
				// typeof(Base<>) to match any Base<T>.
				var currentTypeToCheck = toCheckTypeInfo.IsGenericType
												 ? toCheck.GetGenericTypeDefinition()
												 : toCheck;

				if (baseType == currentTypeToCheck)
				{
					return true;
				}

				if (toCheckTypeInfo.BaseType == null)
				{
					return false;
				}

				toCheck = toCheckTypeInfo.BaseType;
			}

			return false;
		}
	}
}
