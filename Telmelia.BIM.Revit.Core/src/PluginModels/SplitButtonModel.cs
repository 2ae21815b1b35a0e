/*
 * A button that also contains an ordered list of child push buttons.
 */
using System.Collections.Generic;

namespace Telmelia.BIM.Revit.Core.PluginModels
{
	public sealed class SplitButtonModel : ButtonModel
	{
		public List<PushButtonModel> PushButtons { get; } = new List<PushButtonModel>();
	}
}
