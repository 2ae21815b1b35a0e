/*
 * Command described by a mode plus string arguments whose keys match ordinally, ignoring case.
 */
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.Revit.Core.PluginModels
{
	public sealed class StaticCommandModel : CommandModel
	{
		public StaticCommandMode Mode { get; set; }

		public Dictionary<string, string> Arguments { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
	}
}
