/*
 * Holds the element names and the format version shared by the XML reader and writer, so both
 * sides agree on naming. PluginModelXmlFileWriter writes a Definition root with a Version element
 * holding PluginModelVersion before the plugin content. PluginModelXmlFileReader searches the file
 * for the first Plugin start element.
 */
using System;

namespace Telmelia.BIM.Revit.Core.PluginModels.Xml
{
	public static class PluginModelXmlDefines
	{
		/// <summary>
		/// Written as "2.2" through Version.ToString. The file reader skips everything before the
		/// Plugin element, so it does not check this value itself.
		/// </summary>
		public static Version PluginModelVersion { get; } = new Version(2, 2);

		/// <summary>
		/// Each constant is the literal name that appears in the files, so changing a value changes
		/// the format and earlier files no longer match that name.
		/// </summary>
		public static class Keys
		{
			/// <summary>
			/// Outermost element written by the file writer.
			/// </summary>
			public const string RootNode = "Definition";
			public const string Version = "Version";

			public const string Plugin = "Plugin";
			public const string Globalization = "Globalization";
			public const string Translations = "Translations";
			public const string Translation = "Translation";
			public const string DefaultTranslation = "DefaultTranslation";
			public const string Language = "Language";
			public const string SmallImageFilename = "SmallImageFilename";
			public const string LargeImageFilename = "LargeImageFilename";
			public const string TooltipImageFilename = "TooltipImageFilename";
			public const string Text = "Text";
			public const string Guid = "Guid";

			public const string Commands = "Commands";
			public const string Command = "Command";
			/// <summary>
			/// Command-kind names, which correspond to AssemblyCommandModel and StaticCommandModel.
			/// </summary>
			public const string AssemblyCommand = "AssemblyCommand";
			public const string StaticCommand = "StaticCommand";
			public const string AssemblyLocation = "AssemblyLocation";
			public const string FullClassName = "FullClassName";
			public const string Arguments = "Arguments";
			public const string Argument = "Argument";
			public const string Key = "Key";
			public const string Value = "Value";

			public const string UserInterface = "UserInterface";
			public const string Caption = "Caption";

			public const string UpgradeCode = "UpgradeCode";
			public const string Name = "Name";
			public const string Description = "Description";
			public const string ToolTip = "ToolTip";
			public const string ContextHelpUri = "ContextHelpUri";
			public const string ContextHelpChm = "ContextHelpChm";

			public const string Tabs = "Tabs";
			public const string Tab = "Tab";

			public const string Panels = "Panels";
			public const string Panel = "Panel";

			public const string PanelItems = "PanelItems";
			public const string Buttons = "Buttons";
			public const string Mode = "Mode";

			public const string Button = "Button";
			public const string SplitButton = "SplitButton";
			public const string FollowedBySplitter = "FollowedBySplitter";

			public const string StackedButtons = "StackedButtons";

			public const string Identifier = "Identifier";

			public const string Branding = "Branding";
			public const string DistributionName = "DistributionName";
			public const string DistributorName = "DistributorName";
			public const string DistributorUrl = "DistributorUrl";
			public const string DistributorHelpUrl = "DistributorHelpUrl";
			public const string DistributionVersion = "DistributionVersion";
		}
	}
}
