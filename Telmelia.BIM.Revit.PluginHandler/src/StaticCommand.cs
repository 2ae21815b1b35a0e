/*
 * Runs a plug-in command whose work is done by a forwarded command chosen from the model's mode.
 * Both Revit entry points, Execute and IsCommandAvailable, build the same parameter from the
 * plug-in registration, its branding and the available modes, then call the forwarded command.
 * That command is created on first use and kept for the life of this object. Forwarded messages
 * become Revit's message text, and the forwarded result becomes Revit's Result.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.PluginModels;

using Environment = System.Environment;

namespace Telmelia.BIM.Revit.PluginHandler
{
	public sealed class StaticCommand : CommandVariationBase<StaticCommandModel>
	{
		private IForwardedCommand _linkedCommand;

		public StaticCommand(PluginRegistration pluginRegistration, StaticCommandModel commandModel) : base(pluginRegistration, commandModel)
		{ }

		/// <summary>
		/// Creates the forwarded command once and reuses it afterwards. If the factory throws for
		/// an unhandled mode, nothing is stored, so every later call throws again.
		/// </summary>
		private IForwardedCommand GetLinkedCommand() => _linkedCommand ?? (_linkedCommand = StaticCommandFactory.InstantiateCommand(CommandModel.Mode));

		public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			// The parameter is rebuilt on every run from the current registration properties
			// rather than cached like the command.
			var commandParameter = CreateRevitCommandParameter(commandData.Application);
			var linkedCommand = GetLinkedCommand();
			var forwardedCommandResult = linkedCommand.Execute(commandParameter);

			// When there are no messages, message is left as Revit passed it. Otherwise the lines
			// are joined, so two messages "a" and "b" become "a", NewLine, "b".
			if (forwardedCommandResult.Messages.Count > 0)
			{
				message = string.Join(Environment.NewLine, forwardedCommandResult.Messages);
			}

			return forwardedCommandResult.GetResult();
		}

		public override bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
		{
			var commandParameter = CreateRevitCommandParameter(applicationData);
			var linkedCommand = GetLinkedCommand();
			return linkedCommand.IsCommandAvailable(commandParameter);
		}

		private ForwardedCommandParameter CreateRevitCommandParameter(UIApplication applicationData)
		{
			var brandingModel = PluginRegistration.Model.BrandingModel;
			// Null text fields of the branding model become empty strings, while
			// DistributionVersion is passed on unchanged.
			var environmentInformation = new EnvironmentInformation(brandingModel.DistributionVersion, brandingModel.DistributionName ?? string.Empty,
				brandingModel.DistributorName ?? string.Empty, brandingModel.DistributorUrl ?? string.Empty, brandingModel.DistributorHelpUrl ?? string.Empty);
			EnvironmentSettings environmentSettings = PluginRegistration.EnvironmentSettings;
			EnvironmentConfiguration environmentConfiguration = GetEnvironmentConfiguration(PluginRegistration.AvailableStaticCommandModes);

			return new ForwardedCommandParameter(PluginRegistration.ConfigurationKey, applicationData, environmentInformation, environmentSettings, environmentConfiguration, CommandModel.Arguments);
		}

		/// <summary>
		/// The plug-in offers the LogiKal API when its ribbon holds an API job; a login or logout
		/// button means the session is kept between jobs, a project selection button that projects
		/// are selected.
		/// </summary>
		private static EnvironmentConfiguration GetEnvironmentConfiguration(IReadOnlyList<StaticCommandMode> availableModes)
		{
			StaticCommandMode[] apiModes =
			{
				StaticCommandMode.ApiCreateProject, StaticCommandMode.ApiCreateElevation, StaticCommandMode.ApiCreateEplElevation,
				StaticCommandMode.ApiExportElevation, StaticCommandMode.ApiImportElevation, StaticCommandMode.ApiSynchronizeElevations,
				StaticCommandMode.ApiEditElevation, StaticCommandMode.ApiSplitElevations, StaticCommandMode.ApiLogin,
				StaticCommandMode.ApiLogout, StaticCommandMode.ApiSelectProject, StaticCommandMode.ApiDeselectProject
			};

			// For example, the modes {ApiLogin, FileImport} give (true, true, false): ApiLogin
			// counts both as an API mode and as a login mode, and neither project mode is present.
			return new EnvironmentConfiguration(availableModes.Any(apiModes.Contains),
				availableModes.Contains(StaticCommandMode.ApiLogin) || availableModes.Contains(StaticCommandMode.ApiLogout),
				availableModes.Contains(StaticCommandMode.ApiSelectProject) || availableModes.Contains(StaticCommandMode.ApiDeselectProject));
		}
	}
}
