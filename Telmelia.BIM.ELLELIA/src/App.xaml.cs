/*
 * Starts the WPF application and runs one editing session before shutting down with that session's
 * exit code. OnStartup sets in-memory logging and the theme, then hands control to a Launcher
 * built from the environment arguments. Execute reads console and debug switches and wraps
 * RunProgram in crash handling when no debug session is active. RunProgram resolves the settings,
 * customization and database directories and opens the database containers. RunSimpleAsBim then
 * loads customization and user settings, applies the language, imports an optional element, opens
 * the editor and writes the requested exports.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using DevExpress.Xpf.Core;
using Telmelia.BIM.Shared;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Shared.Logging.IO;
using Telmelia.BIM.Shared.NativeMethods;
using Telmelia.BIM.Shared.Process;
using Telmelia.BIM.Shared.Serialization;
using Telmelia.BIM.Shared.Serialization.IO;
using Telmelia.BIM.Shared.Serialization.Json;
using Telmelia.BIM.ELLELIA.Core.Customization;
using Telmelia.BIM.ELLELIA.Core.Settings;
using Telmelia.BIM.ELLELIA.Core.Translations;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.ElevationModel;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;
using Telmelia.BIM.ELLELIA.Exchange.ConstructionXml;
using Telmelia.BIM.ELLELIA.Exchange.DataContainer;
using Telmelia.BIM.ELLELIA.Exchange.SimpleAsBimFile;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.WPF;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;
using Telmelia.BIM.Shared.Translations;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA
{
    /// <summary>
    /// ELLELIA Application
    /// </summary>
    public partial class App : Application
    {
        /// <inheritdoc />
        protected override void OnStartup(StartupEventArgs e)
        {
            // The logger has no file sink: the log stays in memory and the launcher exports it on a crash (ErrorOut).
            LoggerSingleton.Instance.LogModes.Add(LogMode.None);

            // Set before the launcher runs, so the windows the editor opens are created with this
            // theme.
            ApplicationThemeHelper.ApplicationThemeName = Theme.Win11Light.Name;

            Launcher programStarter = new(ArgumentReader.CreateFromEnvironment());
            // The whole session runs synchronously inside OnStartup; the returned value (-1
            // failed, 0 succeeded, 1 cancelled) becomes the process exit code through Shutdown.
            int returnValue = programStarter.Execute();

            Shutdown(returnValue);
        }
    }

    /// <summary>
    /// Class for launching the suitable program part.
    /// </summary>
    public sealed class Launcher
    {
        private readonly ArgumentReader _argumentReader;

        /// <summary>
        /// Returned when RunProgram throws outside a debug session and the exception is not
        /// rethrown.
        /// </summary>
        private const int ExitCodeFailed = -1;

        private const int ExitCodeSucceeded = 0;

        /// <summary>
        /// Returned when both import arguments are given, no program instance is created, or the
        /// editor reports no success.
        /// </summary>
        private const int ExitCodeCancelled = 1;

        /// <summary>
        /// Constructs an instance of <see cref="Launcher"/>.
        /// </summary>
        /// <param name="argumentReader">The argument reader.</param>
        public Launcher(ArgumentReader argumentReader)
        {
            _argumentReader = argumentReader ?? throw new ArgumentNullException(nameof(argumentReader));
        }

        /// <summary>
        /// Executes the startup procedure in dependence of the passed program arguments.
        /// </summary>
        /// <returns>The return code for the operating system.</returns>
        public int Execute()
        {
            // Check for a parameter errorOut, so we can write the error report to a data carrier.
            string? errorOut = _argumentReader.GetStringParameter("ErrorOut", null);

            // Defaults to whether a debugger is attached; in a debug session exceptions are not
            // caught here, so they reach the debugger unchanged.
            bool debugSession = _argumentReader.GetBoolParameter("DebugSession", Debugger.IsAttached);
            bool launchConsole = _argumentReader.GetBoolParameter("LaunchConsole", false);

            if (launchConsole)
            {
                // Gives the windowed process a console; it is released again with FreeConsole
                // before returning.
                Kernel32NativeMethods.AllocConsole();
            }

            int exitCode;
            if (!debugSession)
            {
                try
                {
                    exitCode = RunProgram(false);
                }
                catch (Exception ex)
                {
                    exitCode = ExitCodeFailed;

                    // The exception goes into the in-memory log first, so the exported report
                    // below contains it.
                    LoggerSingleton.Instance.AddException(ex);
                    ShowCriticalMessageEncapsulatedInThread();

                    // ValidDirectory checks only the folder of the ErrorOut path: for
                    // "C:\Reports\crash.log" the folder C:\Reports must exist, otherwise the
                    // exception is rethrown out of OnStartup.
                    if(!ValidDirectory(errorOut))
                    {
                        throw;
                    }

                    LoggerExporter.ExportToFile(errorOut, LoggerSingleton.Instance);
                }
            }
            else
            {
                exitCode = RunProgram(true);
            }

            if (launchConsole)
            {
                Kernel32NativeMethods.FreeConsole();
            }

            return exitCode;
        }

        /// <summary>
        /// Shows the critical error box on a new STA thread, which WPF windows require, and blocks
        /// the calling thread until the box has been closed.
        /// </summary>
        private static void ShowCriticalMessageEncapsulatedInThread()
        {
            AutoResetEvent waitHandle = new(false);

            var thread = new Thread(() =>
            {
                CustomMessageBox.ShowCriticalErrorMessage();

                waitHandle.Set();
            });

            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();

            // Released by Set once ShowCriticalErrorMessage returns, so the log export continues
            // only after the user has dismissed the message.
            waitHandle.WaitOne();
        }

        /// <summary>
        /// Only the settings directory is created when missing; the customization and database
        /// directories must already exist.
        /// </summary>
        private int RunProgram(bool debugSession)
        {
            // Default: false
            bool logDatabaseQueries = _argumentReader.GetBoolParameter("LogDatabaseQueries", false);

            // Default: Settings\
            string settingsDirectory = GetPathParameter("Settings", GetDefaultDirectory("Settings\\"), true);
            // Default: Customization\
            string customizationDirectory = GetPathParameter("Customization", GetDefaultDirectory("Customization\\"), false);
            // Default: Databases\ in Customization path
            string databaseDirectory = GetPathParameter("Databases", Path.Combine(customizationDirectory, "Databases\\"), false);

            using DataAccessorContainerGroup dataAccessorContainerGroup =
                new DataAccessorContainerGroupFactory(logDatabaseQueries).CreateFromDirectory(databaseDirectory);

            // The container group is disposed by the using declaration only after the editor
            // session has returned.
            if (dataAccessorContainerGroup.DataAccessorContainers.Count > 0)
            {
                return RunSimpleAsBim(settingsDirectory, customizationDirectory, dataAccessorContainerGroup, debugSession);
            }

            // Outside a debug session this exception is caught in Execute and reported as a
            // failure.
            throw new InvalidOperationException($"There is no database in the directory '{databaseDirectory}'.");
        }

        private string GetPathParameter(string key, string defaultValue, bool createMissing)
        {
            // GetFullPath resolves a relative argument against the current working directory.
            string directory = Path.GetFullPath(_argumentReader.GetStringParameter(key, defaultValue));

            if (createMissing && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            return directory;
        }

        private int RunSimpleAsBim(string settingsDirectory, string customizationDirectory,
            DataAccessorContainerGroup dataAccessorContainerGroup, bool debugSession)
        {
            string? elleliaIn = _argumentReader.GetStringParameter("ElleliaIn", null);
            string? elleliaOut = _argumentReader.GetStringParameter("ElleliaOut", null);
            bool alwaysOnTop = _argumentReader.GetBoolParameter("AlwaysOnTop", false);
            // The value is read as a double and truncated, so 1234.9 becomes 1234; these sizes are
            // used only when no element is imported.
            int elementWidth = (int)_argumentReader.GetDoubleParameter("ElementWidth", 1000);
            int elementHeight = (int)_argumentReader.GetDoubleParameter("ElementHeight", 1000);
            string? importFileArchive = _argumentReader.GetStringParameter("ImportFileArchive", null);
            string? exportFileArchive = _argumentReader.GetStringParameter("ExportFileArchive", null);

            CustomizationModel customizationModel = LoadCustomizationModel(customizationDirectory);
            SettingsManager<UserSettings> settingsManager = SettingsManagerFactory.CreateDefault<UserSettings>(settingsDirectory);
            // Read before the language lookup, because the stored language serves as the default
            // for the Language argument.
            settingsManager.TryRead();

            string language = _argumentReader.GetStringParameter("Language", settingsManager.Settings.GeneralSettings.Language);
            LanguageSetter.ApplyLanguage(settingsManager.Settings.GeneralSettings.Language ?? language);

            // Update translation of the existing TranslatedText elements after the language has been changed
            GlobalTranslation.ChangedTranslation += _ => TranslatedText.UpdateAll();

            // Set default perspective if the setting is unknown
            if (!Enum.IsDefined(typeof(SectionPerspective), settingsManager.Settings.GeneralSettings.PerspectiveView))
            {
                // The perspective is stored as an integer, so a settings file can hold any number;
                // an undefined one is replaced here and persisted by the later Write.
                settingsManager.Settings.GeneralSettings.PerspectiveView = (int)default(SectionPerspective);
            }

            // Set default opening symbol view if the settings is unknown
            if (!Enum.IsDefined(typeof(SymbolView), settingsManager.Settings.GeneralSettings.OpeningSymbolView))
            {
                // An undefined stored value is replaced by the view that SymbolViewLocations
                // derives from the region.
                settingsManager.Settings.GeneralSettings.OpeningSymbolView = (int)SymbolViewLocations.GetSymbolViewByRegion();
            }

            bool foundImportFiles = !string.IsNullOrEmpty(importFileArchive);
            bool foundXmlImportFiles = !string.IsNullOrEmpty(elleliaIn);
            // An archive and an XML import cannot be combined; the session ends as cancelled
            // before any editor opens.
            if (foundImportFiles && foundXmlImportFiles)
            {
                CustomMessageBox.ShowErrorMessage(GlobalTranslation.Instance.Tx("Es wurden zwei Positionen als Argumente übergeben."));
                return ExitCodeCancelled;
            }

            LaunchMode launchMode = LaunchMode.StandAlone;
            // Any one of the four exchange arguments switches to hosted mode; for example, only
            // ElleliaOut starts a new element in hosted mode.
            if (foundImportFiles || !string.IsNullOrEmpty(exportFileArchive) || foundXmlImportFiles || !string.IsNullOrEmpty(elleliaOut))
            {
                launchMode = LaunchMode.Hosted;
            }

            ElevationFileInformation? elevationFileInformation = null;
            // If the archive cannot be read, elevationFileInformation stays null and the editor
            // starts with an empty element of the given size.
            if (foundImportFiles && SimpleAsBimFileReader.TryImportFromFile(importFileArchive, out var simpleAsBimFileInformation))
            {
                elevationFileInformation = simpleAsBimFileInformation.GetElevationFileInformation();
            }
            else if (foundXmlImportFiles && ElevationFileInformation.TryImportFromFile(elleliaIn, out var importFileContainer))
            {
                elevationFileInformation = importFileContainer;
            }

            // Login data stays empty apart from the debug flag.
            LoginData loginData = LoginData.CreateEmpty(debugSession);
            StartupInformations startupInformations = new StartupInformations(launchMode, dataAccessorContainerGroup,
                loginData, customizationDirectory, customizationModel, settingsDirectory, settingsManager.Settings);
            var xElement = elevationFileInformation?.GetElevationXml();
            // An imported elevation XML decides the element; otherwise the element is created from
            // ElementWidth and ElementHeight.
            var programInstance = xElement != null
                ? ProgramInstanceFactory.CreateEditorInstance(startupInformations, xElement)
                : ProgramInstanceFactory.CreateEditorInstance(startupInformations, elementWidth, elementHeight);

            if (programInstance == null)
            {
                return ExitCodeCancelled;
            }

            programInstance.AlwaysOnTop = alwaysOnTop;

            bool success = programInstance.OpenEditor(out var construction, out var crossSectionLineContainer);
            // Settings are written before the success check, so changes made in the editor persist
            // even when it is cancelled.
            settingsManager.Write();

            if (!success)
            {
                return ExitCodeCancelled;
            }

            // The XML export is silently skipped when ElleliaOut is missing or its folder does not
            // exist.
            if (ValidDirectory(elleliaOut))
            {
                var elevationBridge = new ElevationBridge(construction);
                // The elevation is recalculated first so the exported XML reflects the final state
                // of the construction.
                elevationBridge.UpdateElevation(ConstructionEvaluation.UpdateEverything);

                var constructionExporter =
                    new ConstructionExporter(construction, settingsManager.Settings.GeneralSettings.HeatTransferCalculation);
                var exportedElement = constructionExporter.Export();
                // The empty-string fallback is never reached, because ValidDirectory already
                // ensured a non-empty path.
                File.WriteAllText(elleliaOut ?? string.Empty, exportedElement.ToString());
            }

            if (ValidDirectory(exportFileArchive))
            {
                try
                {
                    SimpleAsBimFileWriter.ExportToFile(exportFileArchive, construction, crossSectionLineContainer,
                        customizationModel, settingsManager.Settings);
                }
                catch (Exception)
                {
                    // A partially written archive is removed before rethrowing, so the host never
                    // finds an incomplete file; Execute then handles the failure.
                    if (File.Exists(exportFileArchive))
                    {
                        File.Delete(exportFileArchive);
                    }

                    throw;
                }
            }

            return ExitCodeSucceeded;
        }

        /// <summary>
        /// Deserializes Customization.json from the customization directory; errors propagate to
        /// RunProgram's caller.
        /// </summary>
        private static CustomizationModel LoadCustomizationModel(string customizationDirectory)
        {
            string customizationFilename = Path.Combine(customizationDirectory, "Customization.json");

            DeserializationFileReader deserializationFileReader = new DeserializationFileReader(new JsonDeserializer());
            return deserializationFileReader.ReadFromTextFile<CustomizationModel>(customizationFilename);
        }

        /// <summary>
        /// Resolves against the parent of the assembly folder, e.g. an assembly in C:\App\bin gives
        /// C:\App\Settings\.
        /// </summary>
        private static string GetDefaultDirectory(string subDirectory)
        {
            var parentDirectory = Directory.GetParent(GetAssemblyDirectory())
                                  ?? throw new DirectoryNotFoundException("Unable to get assembly parent directory.");

            return Path.Combine(parentDirectory.FullName, subDirectory);
        }

        private static string GetAssemblyDirectory()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)
                   ?? throw new DirectoryNotFoundException("Unable to get assembly directory.");
        }

        /// <summary>
        /// Takes a file path and returns true only when it is non-empty and its containing folder
        /// exists; a bare name such as "out.xml" has an empty folder part and returns false.
        /// </summary>
        private static bool ValidDirectory(string? filename)
        {
            return !string.IsNullOrEmpty(filename) && Directory.Exists(Path.GetDirectoryName(filename));
        }
    }
}
