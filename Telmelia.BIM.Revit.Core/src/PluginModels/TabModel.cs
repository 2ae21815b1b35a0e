/*
 * A tab holds a localized caption and its ordered panels.
 */
using System.Collections.Generic;

namespace Telmelia.BIM.Revit.Core.PluginModels
{
	public sealed class TabModel
	{
		public TranslationModel Caption { get; } = new TranslationModel();
		public List<PanelModel> Panels { get; } = new List<PanelModel>();
	}
}
