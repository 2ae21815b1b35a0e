/*
 * Top of the UI tree: an ordered list of tabs, each holding panels.
 */
using System.Collections.Generic;

namespace Telmelia.BIM.Revit.Core.PluginModels
{
	public sealed class UserInterfaceModel
	{
		public List<TabModel> Tabs { get; } = new List<TabModel>();
	}
}
