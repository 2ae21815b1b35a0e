/*
 * Wraps a native elevation and project API in one disposable class and turns its handles into the
 * shared ProjectData, ElevationData and ImageData records. Most public methods open a
 * LogiDllProject from the project center (by project GUID, by elevation GUID, or by selection),
 * run one operation such as import, create, edit, delete, restore, clone, instance change or
 * export, and then read the affected elevation back through TryCreateElevationData. GUIDs go to
 * the API as strings in "B" (braces) format. Strings come back from the API as native pointers,
 * and GetStringFromPtr copies and frees each one, so each pointer can be read only once. API
 * handles are released by nested using blocks, and the three objects given to the constructor are
 * owned by this class and released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;
using Telmelia.BIM.Shared.Interop;
using Orgadata.LogiDll.API.V2;
using Orgadata.LogiDll.API.V2.Api.Wrapper;
using Orgadata.LogiDll.API.V2.Proxy;
using ElevationData = Telmelia.BIM.Revit.LogiDll.Shared.Data.ElevationData;
using ProjectData = Telmelia.BIM.Revit.LogiDll.Shared.Data.ProjectData;
using ApiElevationData = Orgadata.LogiDll.API.V2.Api.Wrapper.ElevationData;
using ApiProjectData = Orgadata.LogiDll.API.V2.Api.Wrapper.ProjectData;

namespace Telmelia.BIM.Revit.LogiDll.Server.Api.V2
{
    /// <summary>
    /// Holds no state other than the three API objects, so every call works on fresh project and
    /// elevation handles taken from the project center.
    /// </summary>
    public sealed class ApiWrapper : IDisposable
    {

        /// <summary>
        /// Owned by this instance and disposed last in Dispose.
        /// </summary>
        private ApiProxy _apiProxy;
        /// <summary>
        /// Used to free native buffers handed back by GetCurrentElevationGuids; disposed in
        /// Dispose.
        /// </summary>
        private LogiDllGeneral _logiDllGeneral;
        /// <summary>
        /// Source of every LogiDllProject handle used here; disposed first in Dispose.
        /// </summary>
        private LogiDllProjectCenter _logiDllProjectCentre;

        /// <summary>
        /// Type-of-elevation codes passed to NewElevation; CreateElevation rejects only negative
        /// codes, and all three of these are positive.
        /// </summary>
        public static int ToEDefaultElevation => 1;
        public static int ToEElementPriceListElevation => 15; //Element. Leistungsverzeichnis
        public static int ToEBimElevation => 17; //BIM

        /// <summary>
        /// Execute codes passed to LogiDllInputOfElements.Execute through ExecuteIoE or directly;
        /// EditElevation picks between the last two.
        /// </summary>
        public static int IoECreateElevation => 1;
        public static int IoEUpdateElevation => 3;
        public static int IoEEditElevation => 645;
        public static int IoEEditElementPriceList => 666;

        /// <summary>
        /// Throws ArgumentNullException for any null dependency before touching the API; the
        /// project center settings are changed only after all three fields are set.
        /// </summary>
        public ApiWrapper(
            ApiProxy apiProxy,
            LogiDllGeneral logiDllGeneral,
            LogiDllProjectCenter logiDllProjectCenter)
        {
            _apiProxy = apiProxy ?? throw new ArgumentNullException(nameof(apiProxy));
            _logiDllGeneral = logiDllGeneral ?? throw new ArgumentNullException(nameof(logiDllGeneral));
            _logiDllProjectCentre = logiDllProjectCenter ?? throw new ArgumentNullException(nameof(logiDllProjectCenter));

            // Both spawn settings are set to false once per instance, before any public method can
            // run an input or printout.
            LogiDllProjectCenterSettings logiDllProjectCenterSettings = _logiDllProjectCentre.GetProjectCenterSettings();
            logiDllProjectCenterSettings.SetSpawnOwnProcessForIOE(false);
            logiDllProjectCenterSettings.SetSpawnOwnProcessForPrintout(false);
        }

        /// <summary>
        /// Buffer for one GUID in braces format ("B"): "{" + 32 hex digits + 4 hyphens + "}" is 38
        /// UTF-16 characters plus a UTF-16 terminator, so (38 + 1) * 2 = 78 bytes. The API writes
        /// into it, and ExecuteIoE releases it.
        /// </summary>
        private static IntPtr AllocateGuidMemory()
        {
            return Marshal.AllocCoTaskMem((38 + 1) * sizeof(char));
        }

        /// <summary>
        /// Reads the version straight from the proxy, with no project handle involved.
        /// </summary>
        public Version GetProgramVersion()
        {
            return _apiProxy.Version;
        }

        /// <summary>
        /// Lets the project center pick or create a project, then converts its project data;
        /// returns false when the center reports failure or returns a null project, leaving
        /// projectData null.
        /// </summary>
        public bool GetProject(bool createProject, out ProjectData projectData)
        {
            projectData = null;
            if (!_logiDllProjectCentre.GetProject(createProject, out LogiDllProject projectApi))
            {
                return false;
            }
            if (projectApi is null)
            {
                return false;
            }

            // Nesting disposes the project data handle before the project handle that produced it.
            using (projectApi)
            {
                using (ApiProjectData projectDataApi = projectApi.GetProjectData())
                {
                    return TryCreateProjectData(projectDataApi, out projectData);
                }
            }
        }

        /// <summary>
        /// The GUID is formatted with "B", e.g. "{0f8fad5b-d9cb-469f-a165-70867728950e}", which is
        /// the form every lookup in this class uses.
        /// </summary>
        public bool GetProject(Guid projectGuid, out ProjectData projectData)
        {
            projectData = null;
            LogiDllProject projectApi = _logiDllProjectCentre.GetProjectFromProjectGuid(projectGuid.ToString("B"));
            if (projectApi is null)
            {
                return false;
            }

            using (projectApi)
            {
                using (ApiProjectData projectDataApi = projectApi.GetProjectData())
                {
                    return TryCreateProjectData(projectDataApi, out projectData);
                }
            }
        }

        /// <summary>
        /// Imports a stream into an existing project and returns every elevation the importer
        /// reports that can be converted. Returns false when the project or importer is missing or
        /// nothing converts, and importMessages may already be filled when false is returned.
        /// </summary>
        public bool ImportB2L(Guid projectGuid, Stream fileStream, out ElevationData[] elevationDataArray,
            out string[] importMessages)
        {
            elevationDataArray = null;
            importMessages = null;
            // The null check comes before the project lookup, so a null stream throws even when
            // the project does not exist.
            if (fileStream is null)
            {
                throw new ArgumentNullException(nameof(fileStream));
            }
            LogiDllProject projectApi =_logiDllProjectCentre.GetProjectFromProjectGuid(projectGuid.ToString("B"));
            if (projectApi is null)
            {
                return false;
            }
            string msg;
            // One IElevationData variable is reused by ref for every index; each filled value is
            // wrapped in a fresh ApiElevationData that is disposed before the next iteration.
            Orgadata.LogiDll.API.V2.Api.IElevationData item = default;
            using (projectApi)
            {
                using (ApiProjectData projectDataApi = projectApi.GetProjectData())
                {
                    using (ManagedStream managedStream = new ManagedStream(fileStream))
                    {
                        using (B2LImporter b2LImporter = projectApi.GetB2LImporter())
                        {
                            if (b2LImporter is null)
                            {
                                return false;
                            }
                            // Only a single message string is produced; importMessages stays null
                            // when it is null or empty.
                            b2LImporter.ImportStream(managedStream, out msg);
                            if (!string.IsNullOrEmpty(msg))
                            {
                                importMessages = new[]{ msg };
                            }
                            List<ElevationData> elevationDatas = new List<ElevationData>();
                            // Indices where GetElevationData returns false are skipped, and
                            // elevations that TryCreateElevationData rejects are dropped, so the
                            // result can be shorter than the count.
                            int elevationDataCount = b2LImporter.GetElevationDataListCount();
                            for (int i = 0; i < elevationDataCount; i++)
                            {
                                if (b2LImporter.GetElevationData(i, ref item))
                                {
                                    using (Orgadata.LogiDll.API.V2.Api.Wrapper.ElevationData elevationDataApi = new Orgadata.LogiDll.API.V2.Api.Wrapper.ElevationData(item, _apiProxy))
                                    {
                                        if (TryCreateElevationData(projectDataApi, elevationDataApi,
                                            out ElevationData elevationData))
                                        {
                                            elevationDatas.Add(elevationData);
                                        }
                                    }
                                }
                            }

                            // An import that yields no convertible elevation counts as failure,
                            // and elevationDataArray stays null.
                            if (elevationDatas.Count == 0)
                            {
                                return false;
                            }
                            elevationDataArray = elevationDatas.ToArray();
                            return true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a project from XML text, creates a new BIM-type elevation in it tagged with the
        /// given id, and runs it with the create code.
        /// </summary>
        public bool ImportElevationXml(int revitId, byte[] fileContent, out ElevationData elevationData)
        {
            elevationData = null;
            if (fileContent is null)
            {
                throw new ArgumentNullException(nameof(fileContent));
            }
            string xmlString;
            using (MemoryStream memoryStream = new MemoryStream(fileContent))
            {
                memoryStream.Position = 0;
                // Decodes as UTF-8, but detectEncodingFromByteOrderMarks is true, so a byte order
                // mark for another Unicode encoding overrides it; leaveOpen true leaves disposal
                // of the memory stream to the outer using.
                using (StreamReader streamReader = new StreamReader(memoryStream, Encoding.UTF8, true, 1024, true))
                {
                    xmlString = streamReader.ReadToEnd();
                }
            }
            // A using block accepts a null value, so the null check inside still returns false
            // without a disposal error.
            using (LogiDllProject projectApi = _logiDllProjectCentre.GetRevitProject(xmlString))
            {
                if (projectApi is null)
                {
                    return false;
                }
                using (LogiDllInputOfElements logiDllInputOfElements = projectApi.NewElevation(ToEBimElevation))
                {
                    // The id is passed as its decimal text, e.g. 4711 becomes "4711".
                    logiDllInputOfElements.SetRevitId(revitId.ToString());
                    return ExecuteIoE(logiDllInputOfElements, projectApi, IoECreateElevation, out elevationData);
                }
            }
        }

        /// <summary>
        /// Creates an elevation with type code 1 via CreateElevation.
        /// </summary>
        public bool CreateDefaultElevation(Guid projectGuid, out ElevationData elevationData)
        {
            return CreateElevation(projectGuid, ToEDefaultElevation, out elevationData);
        }

        /// <summary>
        /// Creates an elevation with type code 15 via CreateElevation.
        /// </summary>
        public bool CreateElementPriceListElevation(Guid projectGuid, out ElevationData elevationData)
        {
            return CreateElevation(projectGuid, ToEElementPriceListElevation, out elevationData);
        }

        /// <summary>
        /// Shared by both Create methods: checks the type code, opens the project by GUID, creates
        /// the elevation and runs it with the create code. Returns false when the project is not
        /// found or ExecuteIoE fails.
        /// </summary>
        private bool CreateElevation(Guid projectGuid, int typeOfElevation, out ElevationData elevationData)
        {
            elevationData = null;
            if (typeOfElevation < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(typeOfElevation), typeOfElevation, null);
            }
            LogiDllProject projectApi = _logiDllProjectCentre.GetProjectFromProjectGuid(projectGuid.ToString("B"));
            if (projectApi is null)
            {
                return false;
            }
            using (projectApi)
            {
                using (LogiDllInputOfElements logiDllInputOfElements = projectApi.NewElevation(typeOfElevation))
                {
                    return ExecuteIoE(logiDllInputOfElements, projectApi, IoECreateElevation, out elevationData);
                }
            }
        }

        /// <summary>
        /// Runs the input with the given code and, on success, reads back the elevation it
        /// produced, converted together with the project's data. The GUID buffers are allocated
        /// only after Execute succeeds, so a failed Execute allocates nothing.
        /// </summary>
        private bool ExecuteIoE(LogiDllInputOfElements inputOfElementsApi, LogiDllProject projectApi,
            int executeCode, out ElevationData elevationData)
        {
            elevationData = null;
            if (!inputOfElementsApi.Execute(executeCode))
            {
                return false;
            }
            IntPtr guid = AllocateGuidMemory();
            IntPtr version = AllocateGuidMemory();
            // The API writes the current elevation GUID and version GUID into the two buffers; on
            // failure both are freed through FreeMem and false is returned.
            if (!inputOfElementsApi.GetCurrentElevationGuids(ref guid, ref version))
            {
                _logiDllGeneral.FreeMem(guid);
                _logiDllGeneral.FreeMem(version);
                return false;
            }
            // GetStringFromPtr frees the GUID buffer after reading it, so only the version buffer
            // is left to free here; the version value itself is not read.
            Guid currentElevationDataGuid = Guid.Parse(GetStringFromPtr(guid));
            _logiDllGeneral.FreeMem(version);
            // The parsed GUID is formatted again in "B" form, so the lookup gets the braces format
            // whatever form the API wrote.
            using (ApiElevationData elevationDataApi = projectApi.GetCurrentElevationData(currentElevationDataGuid.ToString("B")))
            {
                using (ApiProjectData projectDataApi = projectApi.GetProjectData())
                {
                    return TryCreateElevationData(projectDataApi, elevationDataApi, out elevationData);
                }
            }
        }

        /// <summary>
        /// Both a missing project and a missing elevation lead to false, because
        /// GetElevationFromProject handles a null project.
        /// </summary>
        public bool GetElevation(Guid elevationGuid, out ElevationData elevationData)
        {
            using (LogiDllProject projectApi =
                _logiDllProjectCentre.GetProjectFromElevation(elevationGuid.ToString("B")))
            {
                return GetElevationFromProject(elevationGuid, out elevationData, projectApi);
            }
        }

        /// <summary>
        /// Opens an existing elevation for input and runs it with one of two edit codes, then
        /// returns the elevation as read back by ExecuteIoE.
        /// </summary>
        public bool EditElevation(Guid elevationGuid, out ElevationData elevationData)
        {
            elevationData = null;
            using (LogiDllProject projectApi = _logiDllProjectCentre.GetProjectFromElevation(elevationGuid.ToString("B")))
            {
                if (projectApi is null)
                {
                    return false;
                }
                using (ApiElevationData elevationDataApi = projectApi.GetCurrentElevationData(elevationGuid.ToString("B")))
                {
                    if (elevationDataApi is null)
                    {
                        return false;
                    }
                    // Each accessor returns a new native string that GetStringFromPtr frees, so
                    // the values are copied into managed strings before the elevation handle is
                    // disposed.
                    string guid = GetStringFromPtr(elevationDataApi.Guid());
                    string versionGuid = GetStringFromPtr(elevationDataApi.VersionGuid());
                    string priceListGuid = GetStringFromPtr(elevationDataApi.ElementPriceListSourceGuid());
                    int execCode = IoEEditElevation;
                    // The price-list code is used only when a source GUID is present, parses, and
                    // is not Guid.Empty; a null pointer, an unparsable string or Guid.Empty keeps
                    // IoEEditElevation.
                    if (priceListGuid != null && Guid.TryParse(priceListGuid, out Guid priceListGuidParsed) &&
                        !priceListGuidParsed.Equals(Guid.Empty))
                    {
                        execCode = IoEEditElementPriceList;
                    }
                    // SetElevation takes both the GUID and the version GUID, so the input is
                    // opened on the version read just above.
                    using (LogiDllInputOfElements inputOfElementsApi = projectApi.SetElevation(guid, versionGuid))
                    {
                        if (inputOfElementsApi is null)
                        {
                            return false;
                        }
                        return ExecuteIoE(inputOfElementsApi, projectApi, execCode, out elevationData);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the elevation version, then re-reads it with the same project handle, so the
        /// caller gets the elevation as the API reports it after the delete.
        /// </summary>
        public bool DeleteElevation(Guid elevationGuid, out ElevationData elevationData)
        {
            elevationData = null;
            using (LogiDllProject projectApi =
                _logiDllProjectCentre.GetProjectFromElevation(elevationGuid.ToString("B")))
            {
                if (projectApi is null)
                {
                    return false;
                }
                using (ApiElevationData elevationDataApi =
                    projectApi.GetCurrentElevationData(elevationGuid.ToString("B")))
                {
                    if (elevationDataApi is null)
                    {
                        return false;
                    }
                    string guid = GetStringFromPtr(elevationDataApi.Guid());
                    string versionGuid = GetStringFromPtr(elevationDataApi.VersionGuid());
                    // Returns false without reading the elevation back when the API refuses the
                    // delete.
                    if (!projectApi.DeleteElevation(guid, versionGuid))
                    {
                        return false;
                    }
                }

                // The elevation handle from before the delete has already been disposed here, and
                // GetElevationFromProject fetches a new one.
                return GetElevationFromProject(elevationGuid, out elevationData, projectApi);
            }
        }

        /// <summary>
        /// Same pattern as DeleteElevation, but RestoreElevation takes only the elevation GUID and
        /// no version GUID.
        /// </summary>
        public bool RestoreElevation(Guid elevationGuid, out ElevationData elevationData)
        {
            elevationData = null;
            using (LogiDllProject projectApi =
                _logiDllProjectCentre.GetProjectFromElevation(elevationGuid.ToString("B")))
            {
                if (projectApi is null)
                {
                    return false;
                }
                using (ApiElevationData elevationDataApi =
                    projectApi.GetCurrentElevationData(elevationGuid.ToString("B")))
                {
                    if (elevationDataApi is null)
                    {
                        return false;
                    }
                    string guid = GetStringFromPtr(elevationDataApi.Guid());
                    if (!projectApi.RestoreElevation(guid))
                    {
                        return false;
                    }
                }

                return GetElevationFromProject(elevationGuid, out elevationData, projectApi);
            }
        }

        /// <summary>
        /// Opens the elevation for input, sets the alternative flag and runs it with the update
        /// code, then returns the updated elevation.
        /// </summary>
        public bool SetElevationAlternative(Guid elevationGuid, bool alternative, out ElevationData elevationData)
        {
            elevationData = null;
            using (LogiDllProject projectApi =
                _logiDllProjectCentre.GetProjectFromElevation(elevationGuid.ToString("B")))
            {
                if (projectApi is null)
                {
                    return false;
                }
                using (ApiElevationData elevationDataApi =
                    projectApi.GetCurrentElevationData(elevationGuid.ToString("B")))
                {
                    if (elevationDataApi is null)
                    {
                        return false;
                    }
                    string guid = GetStringFromPtr(elevationDataApi.Guid());
                    string versionGuid = GetStringFromPtr(elevationDataApi.VersionGuid());
                    using (LogiDllInputOfElements inputOfElementsApi = projectApi.SetElevation(guid, versionGuid))
                    {
                        if (inputOfElementsApi is null)
                        {
                            return false;
                        }
                        // The SILENTIOE parameter is added before the flag is set and before
                        // ExecuteIoE runs, the same order ChangeElevationInstances uses.
                        SilentIoE(inputOfElementsApi);
                        inputOfElementsApi.SetElevationAlternative(alternative);
                        return ExecuteIoE(inputOfElementsApi, projectApi, IoEUpdateElevation, out elevationData);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a number of new instances and deletes the listed ones in one update run. It then
        /// returns the updated elevation and the GUIDs actually added and removed. The three out
        /// values stay null unless every step succeeds.
        /// </summary>
        public bool ChangeElevationInstances(ProjectElevation projectElevation, int elevationInstancesToAdd,
            Guid[] elevationInstancesToDelete, out ElevationData elevationData,
            out Guid[] addedElevationInstanceGuids, out Guid[] removedElevationInstanceGuids)
        {
            if (projectElevation is null)
            {
                throw new ArgumentNullException(nameof(projectElevation));
            }
            elevationData = null;
            addedElevationInstanceGuids = null;
            removedElevationInstanceGuids = null;
            // Zero is allowed for the add count, so a call can only delete; a null delete array
            // throws rather than counting as empty.
            if (elevationInstancesToAdd < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(elevationInstancesToAdd), elevationInstancesToAdd,
                    null);
            }
            if (elevationInstancesToDelete is null)
            {
                throw new ArgumentNullException(nameof(elevationInstancesToDelete));
            }
            using (LogiDllProject projectApi =
                _logiDllProjectCentre.GetProjectFromElevation(projectElevation.ElevationGuid.ToString("B")))
            {
                if (projectApi is null)
                {
                    return false;
                }
                List<Guid> addedInstanceGuids;
                List<Guid> removedInstanceGuids;
                using (ApiElevationData elevationDataApi =
                    projectApi.GetCurrentElevationData(projectElevation.ElevationGuid.ToString("B")))
                {
                    if (elevationDataApi is null)
                    {
                        return false;
                    }
                    int sourceCount = elevationDataApi.GetInstanceGuidListCount();
                    // Rejects changes that would leave fewer than one instance, counting every
                    // listed GUID as a deletion. Example: 2 instances, 3 to delete and 1 to add
                    // give 2 - (3 - 1) = 0, so false. Example: 3 instances, 1 to delete and 0 to
                    // add give 2, so the change goes ahead.
                    if (sourceCount - (elevationInstancesToDelete.Length - elevationInstancesToAdd) < 1)
                    {
                        return false;
                    }
                    string guid = GetStringFromPtr(elevationDataApi.Guid());
                    string versionGuid = GetStringFromPtr(elevationDataApi.VersionGuid());
                    using (LogiDllInputOfElements inputOfElementsApi = projectApi.SetElevation(guid, versionGuid))
                    {
                        if (inputOfElementsApi is null)
                        {
                            return false;
                        }
                        SilentIoE(inputOfElementsApi);
                        // ToList forces the deferred query to run now, calling AddInstance once
                        // per requested instance while the input handle is still open; each call
                        // yields a GUID string pointer that is parsed and freed.
                        addedInstanceGuids = (from _ in Enumerable.Range(0, elevationInstancesToAdd)
                            select
                                Guid.Parse(GetStringFromPtr(inputOfElementsApi
                                    .AddInstance()))).ToList<Guid>();
                        // Deletions run after the additions, and only GUIDs for which
                        // DeleteInstance returns true end up in the removed list, so unknown GUIDs
                        // are left out.
                        removedInstanceGuids = elevationInstancesToDelete.Where(delegate (Guid elevationInstanceGuid)
                        {
                            return inputOfElementsApi.DeleteInstance(elevationInstanceGuid.ToString("B"));
                        }).ToList<Guid>();
                        // Execute is called directly, not through ExecuteIoE, because the
                        // elevation is re-read by its known GUID after the input handle is
                        // disposed.
                        if (!inputOfElementsApi.Execute(IoEUpdateElevation))
                        {
                            return false;
                        }
                    }
                }
                using (ApiElevationData updatedElevationDataApi =
                    projectApi.GetCurrentElevationData(projectElevation.ElevationGuid.ToString("B")))
                {
                    if (updatedElevationDataApi is null)
                    {
                        return false;
                    }
                    using (ApiProjectData projectDataApi = projectApi.GetProjectData())
                    {
                        if (!TryCreateElevationData(projectDataApi, updatedElevationDataApi, out elevationData))
                        {
                            return false;
                        }
                        // The arrays are assigned only after the updated elevation converts, so
                        // callers never get GUID lists without elevation data.
                        addedElevationInstanceGuids = addedInstanceGuids.ToArray();
                        removedElevationInstanceGuids = removedInstanceGuids.ToArray();
                        return true;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the parameter "SILENTIOE" with value "TRUE" to an input object; callers do this
        /// before setting values or executing.
        /// </summary>
        private static void SilentIoE(LogiDllInputOfElements inputOfElementsApi)
        {
            if (inputOfElementsApi is null)
            {
                throw new ArgumentNullException(nameof(inputOfElementsApi));
            }
            inputOfElementsApi.AddParameter("SILENTIOE", "TRUE");
        }

        /// <summary>
        /// Copies an elevation into the project named by projectElevation.ProjectGuid with the
        /// given number of instances, which must be at least 1. The source project is the one that
        /// owns the elevation GUID.
        /// </summary>
        public bool CloneElevation(ProjectElevation projectElevation, int elevationInstancesToAdd, out ElevationData elevationData)
        {
            if (projectElevation is null)
            {
                throw new ArgumentNullException(nameof(projectElevation));
            }
            elevationData = null;
            if (elevationInstancesToAdd <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(elevationInstancesToAdd), elevationInstancesToAdd,
                    null);
            }
            using (LogiDllProject projectApi =
                _logiDllProjectCentre.GetProjectFromElevation(projectElevation.ElevationGuid.ToString("B")))
            {
                if (projectApi is null)
                {
                    return false;
                }
                using (ApiProjectData projectDataApi = projectApi.GetProjectData())
                {
                    // The owning project's GUID is read so the code can tell whether the target is
                    // the same project; a null GUID pointer returns false.
                    string projectGuid = GetStringFromPtr(projectDataApi.Guid());
                    if (projectGuid is null)
                    {
                        return false;
                    }
                    // Same project: the one handle serves as both source and target, and no second
                    // project is opened.
                    if (Guid.Parse(projectGuid).Equals(projectElevation.ProjectGuid))
                    {
                        return CloneElevation(projectElevation.ElevationGuid, projectApi, projectApi,
                            elevationInstancesToAdd, out elevationData);
                    }
                    // Different project: the target is opened by GUID and disposed after the copy;
                    // a missing target returns false.
                    using (LogiDllProject logiDllProjectApi = _logiDllProjectCentre
                        .GetProjectFromProjectGuid(projectElevation.ProjectGuid.ToString("B")))
                    {
                        if (logiDllProjectApi is null)
                        {
                            return false;
                        }
                        return CloneElevation(projectElevation.ElevationGuid, projectApi, logiDllProjectApi,
                            elevationInstancesToAdd, out elevationData);
                    }
                }
            }
        }
        
        /// <summary>
        /// Builds copy parameters on the source project and copies the elevation into the target.
        /// The new elevation is converted with the target project's data, so its ProjectData
        /// describes the target project.
        /// </summary>
        private bool CloneElevation(Guid elevationGuid, LogiDllProject projectApi, 
            LogiDllProject targetProjectApi, int elevationInstancesToAdd, out ElevationData elevationData)
        {
            elevationData = null;
            using (ApiElevationData elevationDataApi =
                projectApi.GetCurrentElevationData(elevationGuid.ToString("B")))
            {
                if (elevationDataApi is null)
                {
                    return false;
                }
                using (LogiDllCopyToProjectParameters logiDllCopyToProjectParams =
                    projectApi.CreateParametersForCopy())
                {
                    logiDllCopyToProjectParams.SetSourceElevationGuid(GetStringFromPtr(elevationDataApi.Guid()));
                    logiDllCopyToProjectParams.SetElevationNo(GetStringFromPtr(elevationDataApi.ElevationNo()));
                    // The instance count is stored as the elevation amount and then marked
                    // read-only through SetIsElevationAmountReadOnly(true).
                    logiDllCopyToProjectParams.SetElevationAmount(elevationInstancesToAdd);
                    logiDllCopyToProjectParams.SetToProject(targetProjectApi);
                    logiDllCopyToProjectParams.SetIsElevationAmountReadOnly(true);
                    using (ApiElevationData elevationDataAddApi =
                        projectApi.CopyToProject(logiDllCopyToProjectParams))
                    {
                        if (elevationDataAddApi is null)
                        {
                            return false;
                        }
                        using (ApiProjectData projectDataApi = targetProjectApi.GetProjectData())
                        {
                            return TryCreateElevationData(projectDataApi, elevationDataAddApi, out elevationData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lets the project center supply both a project and an elevation, converts them, and
        /// disposes both handles itself, because they come back as out values rather than in a
        /// using block.
        /// </summary>
        public bool SelectElevation(out ElevationData elevationData)
        {
            elevationData = null;
            bool result = false;
            if (_logiDllProjectCentre.GetElevation(out LogiDllProject projectApi, out ApiElevationData elevationDataApi))
            {
                using (ApiProjectData projectDataApi = projectApi.GetProjectData())
                {
                    result = TryCreateElevationData(projectDataApi, elevationDataApi, out elevationData);
                }
            }

            // Disposal runs whether GetElevation succeeded or not; the null-conditional calls skip
            // handles that were never set.
            elevationDataApi?.Dispose();
            projectApi?.Dispose();
            return result;
        }

        /// <summary>
        /// Opens the project by GUID and converts the elevation the project returns from
        /// GetElevationData; a missing project or a null elevation gives false.
        /// </summary>
        public bool SelectElevationByProject(Guid projectGuid, out ElevationData elevationData)
        {
            elevationData = null;
            
            LogiDllProject projectApi = _logiDllProjectCentre.GetProjectFromProjectGuid(projectGuid.ToString("B"));
            if (projectApi is null)
            {
                return false;
            }
            using (projectApi)
            {
                using (ApiProjectData projectDataApi = projectApi.GetProjectData())
                {
                    using (ApiElevationData elevationDataApi = projectApi.GetElevationData())
                    {
                        if (elevationDataApi is null)
                        {
                            return false;
                        }
                        return TryCreateElevationData(projectDataApi, elevationDataApi, out elevationData);
                    }
                }
            }
        }

        /// <summary>
        /// Exports the given elevations in two passes. The first pass groups the distinct elevation
        /// GUIDs by owning project and records unknown elevations as failures. The second pass
        /// opens an exporter per project, adds every exportable elevation and collects one export
        /// file per project. It returns true with partial results; it returns false only when an
        /// owning project's GUID cannot be read.
        /// </summary>
        public bool ExportL2B(ProjectElevation[] elevationGuids, out string[] elevationFilenames,
            out string[] exportMessages, out ElevationExportFailureData[] elevationExportFailures)
        {
            elevationFilenames = null;
            exportMessages = null;
            elevationExportFailures = null;
            if (elevationGuids is null)
            {
                throw new ArgumentNullException(nameof(elevationGuids));
            }
            List<string> allExportMessages = new List<string>();
            List<string> allElevationFilenames = new List<string>();
            List<ElevationExportFailureData> failureDataList = new List<ElevationExportFailureData>();
            Dictionary<Guid, List<Guid>> elevationsGuidsPerProjectGuid = new Dictionary<Guid, List<Guid>>();
            // Distinct means an elevation listed twice, even with different ProjectGuid values, is
            // exported once; the ProjectGuid of the input entries is not used for grouping.
            foreach (Guid elevationGuid in (from elevationsGuid in elevationGuids
                select elevationsGuid.ElevationGuid).Distinct<Guid>())
            {
                using (LogiDllProject projectApi=_logiDllProjectCentre.GetProjectFromElevation(elevationGuid.ToString("B")))
                {
                    if (projectApi is null)
                    {
                        ElevationExportFailureData elevationExportFailureData = new ElevationExportFailureData
                        {
                            ElevationGuid = elevationGuid,
                            Message = TranslationSingleton.Instance.Tx("Die Position konnte nicht gefunden werden.",
                                1000, 379)
                        };
                        failureDataList.Add(elevationExportFailureData);
                    }
                    else
                    {
                        using (ApiProjectData projectDataApi = projectApi.GetProjectData())
                        {
                            string projectGuid = GetStringFromPtr(projectDataApi.Guid());
                            if (projectGuid == null)
                            {
                                // Returning here leaves all three out values null and drops
                                // failures already gathered.
                                return false;
                            }
                            Guid key = Guid.Parse(projectGuid);
                            if (!elevationsGuidsPerProjectGuid.ContainsKey(key))
                            {
                                elevationsGuidsPerProjectGuid[key] = new List<Guid>();
                            }
                            elevationsGuidsPerProjectGuid[key].Add(elevationGuid);
                        }
                    }
                }
            }
            // These two variables are declared once for all projects and passed by ref to each
            // GetExport call.
            string exportFilename = null;
            string exportMessage = null;
            foreach (KeyValuePair<Guid, List<Guid>> keyValuePair in elevationsGuidsPerProjectGuid)
            {
                using (LogiDllProject projectApi=_logiDllProjectCentre.GetProjectFromProjectGuid(keyValuePair.Key.ToString("B")))
                {
                    // A project that can no longer be opened by GUID is skipped without a message
                    // or failure entry.
                    if (projectApi is null)
                    {
                        continue;
                    }
                    else
                    {
                        using (L2BExporter logiDllL2BExporterApi = projectApi.GetL2BExporter())
                        {
                            // A project without an exporter adds a localized message naming the
                            // project, and its elevations are neither exported nor listed as
                            // failures.
                            if (logiDllL2BExporterApi is null)
                            {
                                using (ApiProjectData projectDataApi = projectApi.GetProjectData())
                                {
                                    string projectName = GetStringFromPtr(projectDataApi.Name());
                                    allExportMessages.Add(TranslationSingleton.Instance.Tx(
                                        "Das Projekt #1 kann nicht nicht gelesen werden.", 1000, 380,
                                        new[]
                                        {
                                            projectName
                                        }));
                                    continue;
                                }
                            }
                            int addedElevationCount = 0;
                            foreach (Guid elevationGuid in keyValuePair.Value)
                            {
                                using (ApiElevationData elevationDataApi =
                                    projectApi.GetCurrentElevationData(elevationGuid.ToString("B")))
                                {
                                    // Checks run in a fixed order: unfinished, then locked, then
                                    // whether the exporter accepts the elevation; each elevation
                                    // yields either one added count or one failure entry.
                                    if (!elevationDataApi.IsFinished())
                                    {
                                        failureDataList.Add(new ElevationExportFailureData
                                        {
                                            ElevationGuid = elevationGuid,
                                            Message = TranslationSingleton.Instance.Tx(
                                                "Die unfertige Position #1 kann nicht importiert werden.",
                                                1000, 60, new[]
                                                {
                                                    GetStringFromPtr(elevationDataApi.ElevationNo())
                                                })
                                        });
                                    }
                                    else if (elevationDataApi.IsLocked())
                                    {
                                        failureDataList.Add(new ElevationExportFailureData
                                        {
                                            ElevationGuid = elevationGuid,
                                            Message = TranslationSingleton.Instance.Tx(
                                                "Die gesperrte Position #1 kann nicht importiert werden.",
                                                1000, 61, new[]
                                                {
                                                    GetStringFromPtr(elevationDataApi.ElevationNo())
                                                })
                                        });
                                    }
                                    else if (logiDllL2BExporterApi.AddElevation(elevationGuid))
                                    {
                                        addedElevationCount++;
                                    }
                                    else
                                    {
                                        failureDataList.Add(new ElevationExportFailureData
                                        {
                                            ElevationGuid = elevationGuid,
                                            Message = TranslationSingleton.Instance.Tx(
                                                "Die Position #1 kann nicht importiert werden.", 1000, 175,
                                                new[]
                                                {
                                                    GetStringFromPtr(elevationDataApi.ElevationNo())
                                                })
                                        });
                                    }
                                }
                            }
                            // GetExport is skipped when no elevation of the project was added, so
                            // such a project adds no file name.
                            if (addedElevationCount == 0)
                            {
                                continue;
                            }
                            // A file name is added only when GetExport returns true, but any
                            // non-empty export message is collected either way.
                            if (logiDllL2BExporterApi.GetExport(ref exportFilename, ref exportMessage))
                            {
                                allElevationFilenames.Add(exportFilename);
                            }
                            if (!string.IsNullOrEmpty(exportMessage))
                            {
                                allExportMessages.Add(exportMessage);
                            }
                        }
                    }
                }
            }
            // The message and failure arrays are left null when empty, while the file name array
            // is always set, possibly empty, on a true return.
            if (allExportMessages.Count != 0)
            {
                exportMessages = allExportMessages.ToArray();
            }
            if (failureDataList.Count != 0)
            {
                elevationExportFailures = failureDataList.ToArray();
            }
            elevationFilenames = allElevationFilenames.ToArray();
            return true;
        }

        /// <summary>
        /// Converts an elevation handle plus its project's handle into ElevationData. Returns false
        /// when either handle is null, the project data cannot be built, or the GUID or version
        /// GUID pointer is null. Text fields such as Number or System may be null, and a missing
        /// preview does not cause failure.
        /// </summary>
        private static bool TryCreateElevationData(ApiProjectData projectDataApi,
            ApiElevationData elevationDataApi, out ElevationData elevationData)
        {
            elevationData = null;
            if (projectDataApi is null)
            {
                return false;
            }
            if (elevationDataApi is null)
            {
                return false;
            }
            if (!TryCreateProjectData(projectDataApi, out ProjectData projectData))
            {
                return false;
            }
            string elevationGuid = GetStringFromPtr(elevationDataApi.Guid());
            if (elevationGuid is null)
            {
                return false;
            }
            string versionGuid = GetStringFromPtr(elevationDataApi.VersionGuid());
            if (versionGuid is null)
            {
                return false;
            }
            // The state flags are read into locals before the instance loop and drawing calls, in
            // the same order the API accessors appear.
            bool isFinished = elevationDataApi.IsFinished();
            bool isLocked = elevationDataApi.IsLocked();
            bool isDeleted = elevationDataApi.Deleted();
            List<ElevationInstanceData> instanceDataList = new List<ElevationInstanceData>();
            int instanceGuidListCount = elevationDataApi.GetInstanceGuidListCount();
            // Null instance GUIDs are skipped, but InstanceIndex keeps the API index and
            // InstanceCount the full count. Example: 3 GUIDs with index 1 null give two entries
            // with indexes 0 and 2, each with count 3.
            for (int i = 0; i < instanceGuidListCount; i++)
            {
                string instanceGuid = GetStringFromPtr(elevationDataApi.GetInstanceGuid(i));
                if (instanceGuid != null)
                {
                    instanceDataList.Add(new ElevationInstanceData
                    {
                        InstanceGuid = Guid.Parse(instanceGuid),
                        InstanceIndex = i,
                        InstanceCount = instanceGuidListCount,
                        InstanceDescription = null
                    });
                }
            }
            ImageData imageData = null;
            using (ElevationDataDrawing elevationDataDrawing = elevationDataApi.GetElevationDataDrawing())
            {
                ImageData previewImageData;
                // The preview is always requested as a plain metafile with plainDrawing true, so
                // TryCreateImageData returns it typed as Wmf; PreviewImage stays null when no
                // drawing or stream comes back.
                if (elevationDataDrawing != null && TryCreateImageData(elevationDataDrawing,
                        Orgadata.LogiDll.API.V2.Api.ElevationDataDrawingFormat.PlainMetaFile, true, out previewImageData))
                {
                    imageData = previewImageData;
                }
            }
            elevationData = new ElevationData
            {
                ProjectData = projectData,
                ElevationGuid = Guid.Parse(elevationGuid),
                VersionGuid = Guid.Parse(versionGuid),
                Number = GetStringFromPtr(elevationDataApi.ElevationNo()),
                Height = elevationDataApi.Height(),
                Width = elevationDataApi.Width(),
                UValue = elevationDataApi.UValue(),
                System = GetStringFromPtr(elevationDataApi.System()),
                AutomaticDescription = GetStringFromPtr(elevationDataApi.AutomaticDescription()),
                ModelDescription = GetStringFromPtr(elevationDataApi.ModelDescription()),
                ShortDescription = GetStringFromPtr(elevationDataApi.ShortDescription()),
                IsAlternative = elevationDataApi.IsAlternative(),
                IsFinished = isFinished,
                IsLocked = isLocked,
                IsDeleted = isDeleted,
                PreviewImage = imageData,
                ElevationInstanceData = instanceDataList.ToArray()
            };
            return true;
        }

        /// <summary>
        /// Asks the drawing for a 200.0 by 200.0 image in the given format and copies the returned
        /// COM stream into a byte array. plainDrawing is passed inverted to both trailing flags, so
        /// true turns both off.
        /// </summary>
        private static bool TryCreateImageData(ElevationDataDrawing elevationDataDrawingApi,
            Orgadata.LogiDll.API.V2.Api.ElevationDataDrawingFormat elevationDataDrawingFormatApi, bool plainDrawing,
            out ImageData imageData)
        {
            imageData = null;
            if (!elevationDataDrawingApi.GetDrawingOptionalWithDimensionsAndText(elevationDataDrawingFormatApi, 200.0,
                    200.0, out System.Runtime.InteropServices.ComTypes.IStream stream, !plainDrawing, !plainDrawing))
            {
                return false;
            }

            byte[] imageContent;
            using (StreamWrapper streamWrapper = new StreamWrapper(stream, false))
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // The wrapped stream is rewound before copying, so all of its content is taken
                    // whatever position the API left it at.
                    streamWrapper.Position = 0;
                    streamWrapper.CopyTo(memoryStream);
                    imageContent = memoryStream.ToArray();
                }
            }
            imageData = new ImageData
            {
                ImageContent = imageContent,
                ImageType = ConvertImageFormat(elevationDataDrawingFormatApi)
            };
            return true;
        }

        /// <summary>
        /// Maps the three supported drawing formats to ImageType: Jpeg to Jpeg, PlainMetaFile to
        /// Wmf and PlainBitmap to Bmp; any other value throws ArgumentOutOfRangeException.
        /// </summary>
        private static ImageType ConvertImageFormat(
            Orgadata.LogiDll.API.V2.Api.ElevationDataDrawingFormat elevationDataDrawingFormatApi)
        {
            switch (elevationDataDrawingFormatApi)
            {
                case Orgadata.LogiDll.API.V2.Api.ElevationDataDrawingFormat.Jpeg:
                    return ImageType.Jpeg;
                case Orgadata.LogiDll.API.V2.Api.ElevationDataDrawingFormat.PlainMetaFile:
                    return ImageType.Wmf;
                case Orgadata.LogiDll.API.V2.Api.ElevationDataDrawingFormat.PlainBitmap:
                    return ImageType.Bmp;
                default:
                    throw new ArgumentOutOfRangeException(nameof(elevationDataDrawingFormatApi),
                        elevationDataDrawingFormatApi, null);
            }
        }

        /// <summary>
        /// Needs only a readable project GUID to succeed; name and person in charge are copied as
        /// they come and may be null.
        /// </summary>
        private static bool TryCreateProjectData(ApiProjectData projectDataApi,
            out Telmelia.BIM.Revit.LogiDll.Shared.Data.ProjectData projectData)
        {
            projectData = null;
            if (projectDataApi is null)
            {
                return false;
            }
            string projectGuid = GetStringFromPtr(projectDataApi.Guid());
            if (projectGuid == null)
            {
                return false;
            }
            projectData = new Telmelia.BIM.Revit.LogiDll.Shared.Data.ProjectData
            {
                ProjectGuid = Guid.Parse(projectGuid),
                ProjectName = GetStringFromPtr(projectDataApi.Name()),
                PersonInCharge = GetStringFromPtr(projectDataApi.PersonInCharge())
            };
            return true;
        }

        /// <summary>
        /// Shared read-back for GetElevation, DeleteElevation and RestoreElevation; it accepts a
        /// null project so callers can pass the lookup result straight through.
        /// </summary>
        private static bool GetElevationFromProject(Guid elevationGuid, out ElevationData elevationData,
            LogiDllProject projectApi)
        {
            elevationData = null;
            if (projectApi is null)
            {
                return false;
            }
            using (ApiElevationData elevationDataApi = projectApi.GetCurrentElevationData(elevationGuid.ToString("B")))
            {
                if (elevationDataApi is null)
                {
                    return false;
                }
                using (ApiProjectData projectDataApi = projectApi.GetProjectData())
                {
                    return TryCreateElevationData(projectDataApi, elevationDataApi, out elevationData);
                }
            }
        }

        /// <summary>
        /// Turns a native null-terminated UTF-16 string into a managed string and frees it with
        /// FreeCoTaskMem, so the pointer must come from CoTaskMem allocation and must not be used
        /// again. IntPtr.Zero maps to null, which callers treat as a missing value.
        /// </summary>
        private static string GetStringFromPtr(IntPtr value)
        {
            if (value == IntPtr.Zero)
            {
                return null;
            }
            string text = Marshal.PtrToStringUni(value);
            Marshal.FreeCoTaskMem(value);
            return text;
        }


        /// <summary>
        /// Disposes the project center first and the proxy last, and nulls each field, so a second
        /// Dispose does nothing.
        /// </summary>
        public void Dispose()
        {
            _logiDllProjectCentre?.Dispose();
            _logiDllProjectCentre = null;
            _logiDllGeneral?.Dispose();
            _logiDllGeneral = null;
            _apiProxy?.Dispose();
            _apiProxy = null;
        }
    }
}
