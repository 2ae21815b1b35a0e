/*
 * Lists the plug-in command modes. Each primary mode has a fixed number, and a second set of names
 * aliases the same values.
 */
namespace Telmelia.BIM.Revit.Core.PluginModels;

/// <summary>
/// Because the numbers are explicit, reordering members doesn't change a value. Changing a number
/// does change every alias built on that member.
/// </summary>
public enum StaticCommandMode
{
    None = 0,
    SimpleAsBimCreateElevation = 1,
    SimpleAsBimEditElevation = 2,
    ApiCreateProject = 3,
    ApiCreateElevation = 4,
    ApiCreateEplElevation = 5,
    ApiExportElevation = 6,
    ApiImportElevation = 7,
    ApiSynchronizeElevations = 8,
    L2B = 9,
    B2L = 10,
    PluginSettings = 11,
    CreateCallouts = 12,
    PluginInformation = 13,
    CreateSchedule = 14,
    ApiEditElevation = 15,
    ApiSplitElevations = 16,
    ApiLogin = 17,
    ApiLogout = 18,
    ApiSelectProject = 19,
    ApiDeselectProject = 20,

    // The names the plug-in handler's StaticCommandFactory uses for the same modes.
    SimpleCreateElevation = SimpleAsBimCreateElevation,
    /// <summary>
    /// Each alias takes its value from the primary member it names, so SimpleEditElevation equals
    /// SimpleAsBimEditElevation, which is 2. When several names share a value, Enum.ToString may
    /// return any of them, so name text can't tell an alias from its primary.
    /// </summary>
    SimpleEditElevation = SimpleAsBimEditElevation,
    CreateProject = ApiCreateProject,
    CreateElevation = ApiCreateElevation,
    CreateEplElevation = ApiCreateEplElevation,
    ExportElevation = ApiExportElevation,
    ImportElevation = ApiImportElevation,
    Synchronize = ApiSynchronizeElevations,
    /// <summary>
    /// FileImport and L2B are both 9, and FileExport and B2L are both 10. A switch can't have a
    /// case for both names of a pair, because they are the same constant.
    /// </summary>
    FileImport = L2B,
    FileExport = B2L,
    OfcSettings = PluginSettings,
    OfcCallouts = CreateCallouts,
    OfcLicenseManager = PluginInformation,
    OfcScheduleTimeCalculator = CreateSchedule,
    EditElevation = ApiEditElevation,
    SplitElevations = ApiSplitElevations,
    Login = ApiLogin,
    Logout = ApiLogout,
    SelectProject = ApiSelectProject,
    DeselectProject = ApiDeselectProject,
}
