/*
 * Shared data for panel buttons: a localized Caption and ToolTip created with each button, image
 * and help references, and a Command Guid that PluginModelAnalyzer looks up in
 * PluginModel.Commands.
 */
using System;

namespace Telmelia.BIM.Revit.Core.PluginModels
{
	public abstract class ButtonModel : PanelItemModel
	{
		public TranslationModel Caption { get; } = new TranslationModel();
		public Guid Identifier { get; set; } = Guid.Empty;
		public string SmallImageFilename { get; set; } = string.Empty;
		public string LargeImageFilename { get; set; } = string.Empty;
		public string ContextHelpUri { get; set; } = string.Empty;
		public string ContextHelpChm { get; set; } = string.Empty;
		public TranslationModel ToolTip { get; } = new TranslationModel();
		public string TooltipImageFilename { get; set; } = string.Empty;
		public Guid Command { get; set; } = Guid.Empty;
	}
}
