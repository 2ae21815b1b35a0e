/*
 * Groups push buttons without being a button itself, so it has no command.
 */
using System.Collections.Generic;

namespace Telmelia.BIM.Revit.Core.PluginModels
{
	public sealed class StackedButtonsModel : PanelItemModel
	{
		public List<PushButtonModel> PushButtons { get; } = new List<PushButtonModel>();
	}
}
