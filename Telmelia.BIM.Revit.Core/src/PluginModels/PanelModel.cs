/*
 * A panel holds a localized caption and an ordered list of mixed panel items.
 */
using System.Collections.Generic;

namespace Telmelia.BIM.Revit.Core.PluginModels
{
	public sealed class PanelModel
	{
		public TranslationModel Caption { get; } = new TranslationModel();
		public List<PanelItemModel> Items { get; } = new List<PanelItemModel>();
	}
}
