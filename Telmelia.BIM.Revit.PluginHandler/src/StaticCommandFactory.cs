/*
 * Maps each StaticCommandMode handled here to a new instance of the matching forwarded command,
 * and any other mode throws ArgumentOutOfRangeException. A fresh object is returned on every call,
 * and StaticCommand keeps the one it gets.
 */
using System;

using Telmelia.BIM.Revit.Core.PluginModels;
using Telmelia.BIM.Revit.PluginHandler.Commands.General;
using Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll;
using Telmelia.BIM.Revit.PluginHandler.Commands.SimpleAsBim;

namespace Telmelia.BIM.Revit.PluginHandler
{
	public static class StaticCommandFactory
	{
		public static IForwardedCommand InstantiateCommand(StaticCommandMode staticCommandMode)
		{
			// Twenty modes are handled. A mode missing here makes StaticCommand throw on its first
			// Execute or IsCommandAvailable call for that mode.
			switch (staticCommandMode)
			{
				case StaticCommandMode.SimpleCreateElevation:
				{
					return new SimpleAsBimCreateElevationCommand();
				}
				case StaticCommandMode.SimpleEditElevation:
				{
					return new SimpleAsBimEditElevationCommand();
				}
				case StaticCommandMode.CreateProject:
				{
					return new ApiCreateProjectCommand();
				}
				case StaticCommandMode.CreateElevation:
				{
					return new ApiCreateElevationCommand();
				}
				case StaticCommandMode.CreateEplElevation:
				{
					return new ApiCreateEplElevationCommand();
				}
				case StaticCommandMode.ExportElevation:
				{
					return new ApiExportElevationCommand();
				}
				case StaticCommandMode.ImportElevation:
				{
					return new ApiImportElevationCommand();
				}
				case StaticCommandMode.Synchronize:
				{
					return new ApiSynchronizeCommand();
				}
				case StaticCommandMode.FileImport:
				{
					return new FileImportCommand();
				}
				case StaticCommandMode.FileExport:
				{
					return new FileExportCommand();
				}
				case StaticCommandMode.OfcSettings:
				{
					return new SettingsCommand();
				}
				case StaticCommandMode.OfcCallouts:
				{
					return new CalloutCommand();
				}
				case StaticCommandMode.OfcLicenseManager:
				{
					return new LicenseCommand();
				}
				case StaticCommandMode.OfcScheduleTimeCalculator:
				{
					return new ScheduleCommand();
				}
				case StaticCommandMode.EditElevation:
				{
					return new ApiEditElevationCommand();
				}
				case StaticCommandMode.SplitElevations:
				{
					return new ApiSplitElevationsCommand();
				}
				case StaticCommandMode.Login:
				{
					return new ApiLoginCommand();
				}
				case StaticCommandMode.Logout:
				{
					return new ApiLogoutCommand();
				}
				case StaticCommandMode.SelectProject:
				{
					return new ApiSelectProjectCommand();
				}
				case StaticCommandMode.DeselectProject:
				{
					return new ApiDeselectProjectCommand();
				}
				// The exception carries the parameter name and the mode as the actual value, with
				// no extra message text.
				default:
				{
					throw new ArgumentOutOfRangeException(nameof(staticCommandMode), staticCommandMode, null);
				}
			}
		}
	}
}
