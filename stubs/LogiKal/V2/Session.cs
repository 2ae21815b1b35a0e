// Stand-in for the LogiKal API V2 (Orgadata.LogiDll), not the real library: the API object, the
// general functions (path, application, login) and the project centre.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Linq;
using LogiKal.StandIn.Model;
using Orgadata.LogiDll.API.V2.Api.Wrapper;

namespace Orgadata.LogiDll.API.V2
{
    /// <summary>State one API object shares between its general functions and its project centre.</summary>
    internal sealed class ApiSession
    {
        public ApiSession(string apiPath)
        {
            ApiPath = apiPath;
        }

        public string ApiPath { get; }
        public LogiKalDatabase Database { get; set; }
        public string ProgramMode { get; set; }
        public bool IsLoggedIn => Database != null && ProgramMode != null;

        internal static IntPtr ToPtr(string value)
        {
            return value == null ? IntPtr.Zero : Marshal.StringToCoTaskMemUni(value);
        }

        internal static bool TryParseGuid(string value, out Guid guid)
        {
            return Guid.TryParse(value ?? string.Empty, out guid);
        }
    }

    public sealed class LogiDllApi
    {
        private readonly ApiSession _session;

        internal LogiDllApi(string apiPath)
        {
            _session = new ApiSession(apiPath);
        }

        public LogiDllGeneral GetGeneral() => new LogiDllGeneral(_session);

        public LogiDllProjectCenter GetProjectCenter() => new LogiDllProjectCenter(_session);
    }

    public sealed class LogiDllGeneral : IDisposable
    {
        private readonly ApiSession _session;
        private IntPtr _applicationHandle;

        internal LogiDllGeneral(ApiSession session)
        {
            _session = session;
        }

        /// <summary>Opens the program database of the given folder.</summary>
        public bool SetPath(string path)
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                return false;
            }
            _session.Database = LogiKalDatabase.Open(path);
            return true;
        }

        /// <summary>The program's dialogs need a parent window.</summary>
        public bool SetApplication(IntPtr applicationHandle)
        {
            _applicationHandle = applicationHandle;
            return applicationHandle != IntPtr.Zero;
        }

        public bool IsLoggedIn() => _session.IsLoggedIn;

        /// <summary>
        /// Logs in with a program mode; the BIM mode is the one this program knows. On failure the
        /// message is a string the caller frees with <see cref="FreeMem"/>.
        /// </summary>
        public bool Login(string programMode, string user, string password, out IntPtr message)
        {
            message = IntPtr.Zero;
            if (_session.Database == null)
            {
                message = ApiSession.ToPtr("No program path has been set.");
                return false;
            }
            if (_applicationHandle == IntPtr.Zero)
            {
                message = ApiSession.ToPtr("No application window has been set.");
                return false;
            }
            if (!LogiKalDatabase.IsKnownProgramMode(programMode))
            {
                message = ApiSession.ToPtr($"The program mode '{programMode}' is not available.");
                return false;
            }
            _session.ProgramMode = programMode;
            return true;
        }

        public void FreeMem(IntPtr memory)
        {
            if (memory != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(memory);
            }
        }

        public void Dispose()
        {
            _session.ProgramMode = null;
        }
    }

    /// <summary>The stand-in runs its input of elements and printouts in the caller's process either way.</summary>
    public sealed class LogiDllProjectCenterSettings
    {
        public void SetSpawnOwnProcessForIOE(bool spawn)
        {
        }

        public void SetSpawnOwnProcessForPrintout(bool spawn)
        {
        }
    }

    public sealed class LogiDllProjectCenter : IDisposable
    {
        private readonly ApiSession _session;
        private readonly LogiDllProjectCenterSettings _settings = new LogiDllProjectCenterSettings();

        internal LogiDllProjectCenter(ApiSession session)
        {
            _session = session;
        }

        private LogiKalDatabase Database => _session.IsLoggedIn ? _session.Database : null;

        public LogiDllProjectCenterSettings GetProjectCenterSettings() => _settings;

        /// <summary>
        /// The project dialog: creates a new project, or offers the project worked with last.
        /// </summary>
        public bool GetProject(bool createProject, out LogiDllProject project)
        {
            project = null;
            var database = Database;
            if (database == null)
            {
                return false;
            }

            var record = createProject ? database.CreateProject() : database.CurrentProject;
            if (record == null)
            {
                return false;
            }
            database.CurrentProject = record;
            project = new LogiDllProject(database, record);
            return true;
        }

        public LogiDllProject GetProjectFromProjectGuid(string projectGuid)
        {
            var database = Database;
            if (database == null || !ApiSession.TryParseGuid(projectGuid, out var guid))
            {
                return null;
            }
            var record = database.FindProject(guid);
            return record == null ? null : new LogiDllProject(database, record);
        }

        public LogiDllProject GetProjectFromElevation(string elevationGuid)
        {
            var database = Database;
            if (database == null || !ApiSession.TryParseGuid(elevationGuid, out var guid))
            {
                return null;
            }
            var record = database.FindProjectOfElevation(guid);
            return record == null ? null : new LogiDllProject(database, record);
        }

        /// <summary>
        /// The project of the Revit document the elevation XML comes from; it is created on first
        /// use. The XML stays with the project for the elevations created from it.
        /// </summary>
        public LogiDllProject GetRevitProject(string elevationXml)
        {
            var database = Database;
            if (database == null || string.IsNullOrEmpty(elevationXml))
            {
                return null;
            }

            XDocument document;
            try
            {
                document = XDocument.Parse(elevationXml);
            }
            catch (XmlException)
            {
                return null;
            }
            if (!B2LFile.TryReadProjectInformation(document, out var name, out var uniqueId))
            {
                return null;
            }

            var record = database.GetRevitProject(uniqueId, name);
            return new LogiDllProject(database, record) { RevitXml = document };
        }

        /// <summary>
        /// The elevation dialog: offers the elevation worked with last in the current project.
        /// </summary>
        public bool GetElevation(out LogiDllProject project, out ElevationData elevationData)
        {
            project = null;
            elevationData = null;
            var database = Database;
            var record = database?.CurrentProject;
            if (record == null || LogiKalDatabase.FindElevation(record, record.CurrentElevationGuid, out _) == null)
            {
                return false;
            }
            project = new LogiDllProject(database, record);
            elevationData = new ElevationData(database, record.CurrentElevationGuid);
            return true;
        }

        public void Dispose()
        {
        }
    }
}
