using System;
using System.Linq;
using System.Reflection;

namespace Telmelia.BIM.Shared.Reflection.Extensions
{
	public static class AssemblyExtensions
	{
		/// <summary>
		/// Searches the embedded resources for the specified name and gets the contents from the embedded resource
		/// </summary>
		/// <param name="assembly">The assembly to get the resource from</param>
		/// <param name="name">The search string to find the resource with</param>
		/// <param name="comparison">The comparison used to search the resource name</param>
		public static System.IO.Stream GetResource(
			this Assembly assembly,
			string name,
			StringComparison comparison = StringComparison.OrdinalIgnoreCase)
		{
			if (assembly == null)
			{
				throw new ArgumentNullException(nameof(assembly));
			}

			if (name == null)
			{
				throw new ArgumentNullException(nameof(name));
			}

			var resources = assembly.SearchResources(
				name,
				comparison);

			// Zero or several matches both return null, so a search string that is too short to be
			// unique gives nothing.
			if (resources.Length != 1)
			{
				return null;
			}

			return assembly.GetManifestResourceStream(resources[0]);
		}

		/// <summary>
		/// Searches the embedded resources for a resource name containing the specified search string
		/// </summary>
		/// <param name="assembly">The assembly to search</param>
		/// <param name="name">The search string to find the resource with</param>
		/// <param name="comparison">The comparison used to search the resource name</param>
		public static string[] SearchResources(
			this Assembly assembly,
			string name,
		StringComparison comparison = StringComparison.OrdinalIgnoreCase)
		{
			if (assembly == null)
			{
				throw new ArgumentNullException(nameof(assembly));
			}

			if (name == null)
			{
				throw new ArgumentNullException(nameof(name));
			}

			var resources = assembly.GetManifestResourceNames();
			// Dashes become underscores, as in embedded resource names where folder dashes are
			// replaced; "my-file" matches "Asm.my_file.txt".
			var resourceName = name.Replace(
				'-',
				'_');


			// The match is a substring search, so "a.txt" also finds "data.txt".
			return resources
				.Where(resource => resource.IndexOf(
                                   resourceName,
                                   comparison) >= 0)
				.ToArray();
		}
	}
}
