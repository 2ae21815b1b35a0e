/*
 * Wraps an authenticated login scope and a service proxy so that project and elevation operations
 * can be called as methods that return a success flag and hand their results back through out
 * parameters. Most public methods first resolve a project and an elevation, either from a project
 * guid plus an elevation guid or from the elevation guid alone, through the Forward helpers, which
 * load the objects and pass them to a callback. The callbacks write their results into captured
 * locals, and these are copied to the out parameters only after the whole chain reports success.
 * Changes follow a check-then-act order: a Can call is made first, then the action, then a
 * Refresh, and TryCreateElevationData turns the refreshed info into ElevationData. Export and
 * import move elevations out to temporary L2B files and in from a B2L stream. Dialogs are shown
 * modally against the window handle given to the constructor, and Stop and Dispose end the
 * session.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;
using Telmelia.BIM.Revit.LogiDll.Shared.Extensions;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.Logging;
using Telmelia.Lk.Api.Client.Core;
using Telmelia.Lk.Api.Client.Ui;
using Telmelia.Lk.Api.Shared;

namespace Telmelia.BIM.Revit.LogiDll.Server.Api.V3
{
    public sealed class ApiWrapper : IDisposable
    {
        /// <summary>
        /// Passed as the ELEVATION_ELEMENTTYPE value by CreateDefaultElevation. The value 15 below
        /// is passed by CreateElementPriceListElevation. Both go through CreateElevation, which
        /// sets this key on a newly created elevation before its dialog opens.
        /// </summary>
        private const int ToEDefaultElevation = 1;
        private const int ToEElementPriceListElevation = 15;

        /// <summary>
        /// Restriction codes that IsLocked looks for among the restrictions returned by CanShow. If
        /// any one of these four codes is present, the elevation is reported as locked in
        /// ElevationData and is rejected for export.
        /// </summary>
        private const int ErrorElevationIsAlreadyBeingEditedBySelf = 400592;
        private const int ErrorElevationIsAlreadyBeingEditedByUser = 400593;
        private const int ErrorElevationIsFrozen = 400559;
        private const int ErrorElevationIsLocked = 400504;

        /// <summary>
        /// Both session objects are set to null by Dispose. Stop only logs out and stops the proxy
        /// and leaves the fields set.
        /// </summary>
        private ILoginScopeUi _loginScope;
        private IServiceProxyUi _serviceProxy;

        /// <summary>
        /// The window handle that ShowElevationUiModal sets as the application handle while an
        /// elevation dialog is open. It is stored as given and is not checked.
        /// </summary>
        private readonly IntPtr _targetFormHandle;

        /// <summary>
        /// The login scope and the service proxy are required, and a null for either throws at
        /// once. The window handle is not validated.
        /// </summary>
        public ApiWrapper(ILoginScopeUi loginScope, IServiceProxyUi serviceProxy, IntPtr targetFormHandle)
        {
            _loginScope = loginScope ?? throw new ArgumentNullException(nameof(loginScope));
            _serviceProxy = serviceProxy ?? throw new ArgumentNullException(nameof(serviceProxy));
            _targetFormHandle = targetFormHandle;
        }

        /// <summary>
        /// Only the service proxy is disposed. The login scope is just released by clearing the
        /// field. Because of the null-conditional call, calling Dispose a second time does nothing.
        /// </summary>
        public void Dispose()
        {
            _serviceProxy?.Dispose();
            _serviceProxy = null;
            _loginScope = null;
        }

        /// <summary>
        /// Logs out of the login scope first, then stops the proxy. Both calls are
        /// null-conditional, so after Dispose has cleared the fields this method does nothing.
        /// </summary>
        public void Stop()
        {
            _loginScope?.Logout();
            _serviceProxy?.Stop();
        }

        /// <summary>
        /// Adds and removes instances of one elevation in a single call. A non-empty ProjectGuid
        /// resolves the project directly and looks for the elevation only inside it. An empty
        /// ProjectGuid finds the project from the elevation guid. The three out values are filled
        /// only when the whole chain succeeds; on any failure all three are null.
        /// </summary>
        public bool ChangeElevationInstances(ProjectElevation projectElevation, int elevationInstancesToAdd, Guid[] elevationInstancesToDelete, out ElevationData elevationData, out Guid[] addedElevationInstanceGuids, out Guid[] removedElevationInstanceGuids)
        {
            if (projectElevation == null)
            {
                throw new ArgumentNullException(nameof(projectElevation));
            }

            // Zero is allowed here, so a call that only deletes instances, or that changes
            // nothing, is valid. CloneElevation, by contrast, requires at least one instance.
            if (elevationInstancesToAdd < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(elevationInstancesToAdd), elevationInstancesToAdd, null);
            }

            if (elevationInstancesToDelete == null)
            {
                throw new ArgumentNullException(nameof(elevationInstancesToDelete));
            }

            // The out parameters cannot be assigned inside the lambdas, so the results are
            // collected in these captured locals and copied out after success.
            var currentAddedElevationInstanceGuids = default(Guid[]);
            var currentRemovedElevationInstanceGuids = default(Guid[]);

            elevationData = null;

            var currentElevationData = default(ElevationData);
            // A false from any step lands here and gets the same log message. That includes a
            // project that cannot be resolved, an elevation guid that is not found, and a
            // remaining instance count below one.
            if (!(projectElevation.ProjectGuid != Guid.Empty
                ? ForwardProjectAndElevationByProjectElevation(
                    _loginScope,
                    projectElevation,
                    (project, elevation) =>
                    {
                        return ChangeElevationInstance(
                            project,
                            elevation,
                            elevationInstancesToDelete,
                            elevationInstancesToAdd,
                            out currentAddedElevationInstanceGuids,
                            out currentRemovedElevationInstanceGuids,
                            out currentElevationData);
                    })
                : ForwardProjectAndElevationByGuid(
                    _loginScope,
                    projectElevation.ElevationGuid,
                    (project, elevation) =>
                    {
                        return ChangeElevationInstance(
                            project,
                            elevation,
                            elevationInstancesToDelete,
                            elevationInstancesToAdd,
                            out currentAddedElevationInstanceGuids,
                            out currentRemovedElevationInstanceGuids,
                            out currentElevationData);
                    })))
            {
                LoggerSingleton.Instance.AddMessage($"Project doesn't have elevation for elevation guid {projectElevation.ElevationGuid:B}.");

                elevationData = null;
                addedElevationInstanceGuids = null;
                removedElevationInstanceGuids = null;
                return false;
            }

            // Reached only when the callback returned true, so all three locals were set by
            // ChangeElevationInstance.
            addedElevationInstanceGuids = currentAddedElevationInstanceGuids;
            removedElevationInstanceGuids = currentRemovedElevationInstanceGuids;
            elevationData = currentElevationData;
            return true;
        }

        /// <summary>
        /// Copies one elevation into the project named by ProjectGuid, with elevationInstancesToAdd
        /// as the amount of the copy. The origin project is always found from the elevation guid.
        /// If it has the same guid as ProjectGuid, the copy is made inside it; otherwise the target
        /// project is loaded separately.
        /// </summary>
        public bool CloneElevation(ProjectElevation projectElevation, int elevationInstancesToAdd, out ElevationData elevationData)
        {
            if (projectElevation == null)
            {
                throw new ArgumentNullException(nameof(projectElevation));
            }

            // The amount of the copy must be at least one. This value is passed as
            // ELEVATION_AMOUNT both to the copy dialog and to the edit made after the copy.
            if (elevationInstancesToAdd <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(elevationInstancesToAdd), elevationInstancesToAdd, null);
            }

            elevationData = null;

            var elevationGuid = projectElevation.ElevationGuid;
            var projectGuid = projectElevation.ProjectGuid;

            // TryGetProjectFromElevation returns null when the lookup is not allowed. A using
            // statement on a null resource is legal and disposes nothing.
            using (var projectResult = TryGetProjectFromElevation(_loginScope, elevationGuid))
            {
                var originProject = projectResult?.CoreObject;

                if (originProject == null)
                {
                    LoggerSingleton.Instance.AddMessage($"There is no assigned project for elevation guid {elevationGuid:B}.");
                    return false;
                }

                // When origin and target are the same object, the private CloneElevation reuses
                // the phase that holds the source elevation instead of creating a new phase.
                if (projectResult.CoreObject.Info.Guid.Equals(projectGuid))
                {
                    return CloneElevation(elevationGuid, originProject, originProject, elevationInstancesToAdd, out elevationData);
                }

                // The target project result stays open while the clone runs, and the origin
                // project result from the outer using stays open with it.
                using (var targetProject = _loginScope.GetProjectByGuid(projectGuid))
                {
                    var targetProjectUi = targetProject?.CoreObject;

                    if (targetProjectUi == null)
                    {
                        LoggerSingleton.Instance.AddMessage($"There is no assigned project for project guid {projectGuid:B}.");
                        return false;
                    }

                    return CloneElevation(elevationGuid, originProject, targetProjectUi, elevationInstancesToAdd, out elevationData);
                }
            }
        }

        /// <summary>
        /// Creates a new elevation with element type ToEDefaultElevation. If the dialog fails, the
        /// new elevation is force-deleted.
        /// </summary>
        public bool CreateDefaultElevation(Guid projectGuid, out ElevationData elevationData)
        {
            return CreateElevation(projectGuid, ToEDefaultElevation, out elevationData);
        }

        /// <summary>
        /// Same flow as CreateDefaultElevation; only the element type value written to
        /// ELEVATION_ELEMENTTYPE differs.
        /// </summary>
        public bool CreateElementPriceListElevation(Guid projectGuid, out ElevationData elevationData)
        {
            return CreateElevation(projectGuid, ToEElementPriceListElevation, out elevationData);
        }

        /// <summary>
        /// Moves the elevation to its parent's deleted state through DeleteChild, and returns data
        /// built from the refreshed info. The elevation is always resolved through its own guid,
        /// even when ProjectGuid is set.
        /// </summary>
        public bool DeleteElevation(ProjectElevation projectElevation, out ElevationData elevationData)
        {
            if (projectElevation == null)
            {
                throw new ArgumentNullException(nameof(projectElevation));
            }

            return ModifyElevation(projectElevation, true, out elevationData);
        }

        /// <summary>
        /// Exports elevations to temporary L2B files, writing one file per project. The method
        /// returns true only when at least one file was written. Export messages and per-elevation
        /// failures can be returned in either case, and each of the three out arrays is null when
        /// it would be empty.
        /// </summary>
        public bool ExportL2B(ProjectElevation[] elevationGuids, out string[] elevationFileNames, out string[] exportMessages, out ElevationExportFailureData[] elevationExportFailures)
        {
            if (elevationGuids == null)
            {
                throw new ArgumentNullException(nameof(elevationGuids));
            }

            elevationFileNames = null;
            exportMessages = null;
            elevationExportFailures = null;

            var elevationExportMessages = new List<string>();
            var elevationL2BFileNames = new List<string>();
            var elevationExportFailuresResult = new List<ElevationExportFailureData>();

            var projectElevations = new Dictionary<Guid, List<Guid>>();
            // Entries without a project guid need one lookup per elevation to find their project.
            // Entries that have a project guid are grouped directly in the loop below.
            var elevationGuidsWithoutProject = elevationGuids.Where(projectElevation => projectElevation.ProjectGuid == Guid.Empty).Select(projectElevation => projectElevation.ElevationGuid).ToList();

            if (elevationGuidsWithoutProject.Count != 0)
            {
                // The dictionary built here replaces the empty one created above. Elevations whose
                // project cannot be found are recorded as failures and left out of it.
                projectElevations = GetProjectElevations(elevationGuidsWithoutProject, elevationExportFailuresResult);
            }

            // AddNested adds elevations that have a known project guid into the same project-keyed
            // dictionary. For example, three elevations spread over two projects end up as two
            // keys and two export runs.
            foreach (var projectElevation in elevationGuids.Where(projectElevation => projectElevation.ProjectGuid != Guid.Empty))
            {
                projectElevations.AddNested(projectElevation.ProjectGuid, projectElevation.ElevationGuid);
            }

            // False with no failures means the input was empty or contained nothing that could be
            // grouped. False with failures means every project lookup failed.
            if (projectElevations.Count == 0)
            {
                return false;
            }

            // Each project is exported separately, so a refusal for one project does not stop the
            // others.
            foreach (var projectElevation in projectElevations)
            {
                using (var coreObjectHierarchyResult = _loginScope.GetProjectByGuid(projectElevation.Key))
                {
                    var project = coreObjectHierarchyResult.CoreObject;

                    // GetElevations keeps only elevations that are found, finished and not locked,
                    // and records a failure for the unfinished and locked ones. A project with
                    // nothing left over is skipped, and no file is created for it.
                    var elevations = GetElevations(projectElevation.Value, project, elevationExportFailuresResult);

                    if (elevations.Count == 0)
                    {
                        continue;
                    }

                    // ExportElevation returns an empty list when the file was written. Any
                    // messages it returns mean no file name is added for that project.
                    var exportMessage = ExportElevation(project, elevations, out var elevationFileName);

                    // For example, if project A exports cleanly and project B is refused, the
                    // result is true with A's file name, and B's reasons appear in exportMessages.
                    if (exportMessage.Count != 0)
                    {
                        elevationExportMessages.AddRange(exportMessage);
                        continue;
                    }

                    elevationL2BFileNames.Add(elevationFileName);
                }
            }

            if (elevationExportMessages.Count != 0)
            {
                exportMessages = elevationExportMessages.ToArray();
            }

            if (elevationExportFailuresResult.Count != 0)
            {
                elevationExportFailures = elevationExportFailuresResult.ToArray();
            }

            // Messages and failures have already been copied out, so the caller sees them even
            // when false is returned here.
            if (elevationL2BFileNames.Count == 0)
            {
                return false;
            }

            elevationFileNames = elevationL2BFileNames.ToArray();
            return true;
        }

        /// <summary>
        /// Lets the user either create a new project or pick an existing one, depending on
        /// createProject. Any result other than Success, such as a cancel, returns false and leaves
        /// projectData null.
        /// </summary>
        public bool GetProject(bool createProject, out ProjectData projectData)
        {
            projectData = null;
            using (var projectResult = createProject ? _loginScope.CreateProject() : _loginScope.SelectProject())
            {
                // TryCreateProjectData is also null-safe, but checking the code first means a
                // cancelled selection returns false before any data is read.
                if (projectResult.OperationCode != OperationCode.Success)
                {
                    return false;
                }

                return TryCreateProjectData(projectResult.CoreObject, out projectData);
            }
        }

        /// <summary>
        /// Looks up a project by guid with no user interaction. The result depends only on whether
        /// a project object with Info came back; the operation code is not inspected.
        /// </summary>
        public bool GetProject(Guid projectGuid, out ProjectData projectData)
        {
            using (var projectResult = _loginScope.GetProjectByGuid(projectGuid))
            {
                return TryCreateProjectData(projectResult.CoreObject, out projectData);
            }
        }

        /// <summary>
        /// Imports a B2L stream into the project center that owns the given project, as a child of
        /// that project. The stream is read twice, first by the check and then by the import, so it
        /// must support setting Position. Returns true only when at least one imported elevation
        /// could be turned into ElevationData.
        /// </summary>
        public bool ImportB2L(Guid projectGuid, Stream fileStream, out ElevationData[] elevationDataArray, out string[] importMessages)
        {
            if (fileStream == null)
            {
                throw new ArgumentNullException(nameof(fileStream));
            }

            elevationDataArray = null;
            importMessages = null;

            using (var projectResult = _loginScope.GetProjectByGuid(projectGuid))
            {
                var projectUi = projectResult.CoreObject;
                var projectCenterUi = projectUi?.Parent;

                if (projectCenterUi == null)
                {
                    LoggerSingleton.Instance.AddMessage($"Can't cast {projectUi?.GetType()} to {typeof(IProjectCenterUi)}.");
                    return false;
                }

                // The restriction reasons are used as the messages. Any restriction at all stops
                // the import, even if CanExecute would have allowed it.
                using (var operationResult = projectCenterUi.CanImportChild(fileStream))
                {
                    var messages = operationResult.Restrictions.Select(restriction => restriction.Reason).ToArray();
                    if (messages.Length != 0)
                    {
                        importMessages = messages.ToArray();
                        return false;
                    }

                    // Rewinds the stream so ImportChild reads it from the beginning after
                    // CanImportChild has read it. On a stream that cannot seek, setting Position
                    // throws NotSupportedException.
                    fileStream.Position = 0;

                    // The target project guid goes to ImportChild through this key, so the
                    // imported elevations are created under that project and can be loaded from
                    // projectUi below.
                    var extraParameters = new Dictionary<string, object>
                    {
                        { "PROJECTCENTER_CREATE_CHILD_PROJECT_GUID", projectGuid }
                    };

                    using (var coreResult = projectCenterUi.ImportChild(fileStream, extraParameters))
                    {
                        if (coreResult.OperationCode != OperationCode.Success)
                        {
                            return false;
                        }

                        // Only this result type carries ImportedElevations. A successful result of
                        // any other type is logged and treated as failure.
                        var projectCenterResult = coreResult as IImportProjectResult;
                        if (projectCenterResult == null)
                        {
                            LoggerSingleton.Instance.AddMessage($"Can't cast {coreResult.GetType()} to {typeof(IImportProjectResult)}.");
                            return false;
                        }

                        // Imported elevations that cannot be loaded or are not standard elevations
                        // are silently dropped. An import in which none survive therefore returns
                        // false with an empty array.
                        elevationDataArray = GetElevationData(projectCenterResult.ImportedElevations.ToList(), projectUi).ToArray();
                        return elevationDataArray.Length != 0;
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of DeleteElevation that calls RestoreChild on the parent. The elevation is found
        /// through its guid alone, because ModifyElevation ignores ProjectGuid.
        /// </summary>
        public bool RestoreElevation(ProjectElevation projectElevation, out ElevationData elevationData)
        {
            if (projectElevation == null)
            {
                throw new ArgumentNullException(nameof(projectElevation));
            }

            return ModifyElevation(projectElevation, false, out elevationData);
        }

        /// <summary>
        /// Lets the user pick any elevation the login scope offers. The owning project is then
        /// found again from that elevation's guid.
        /// </summary>
        public bool SelectElevation(out ElevationData elevationData)
        {
            elevationData = null;

            using (var elevationResult = _loginScope.SelectElevation())
            {
                // Anything but Success, including cancel, gives false, so the CoreObject is present
                // when the code goes on.
                if (elevationResult.OperationCode != OperationCode.Success)
                {
                    return false;
                }

                var elevationUi = elevationResult.CoreObject;
                var elevationInfo = elevationUi.Info;
                var elevationGuid = elevationInfo.Guid;

                // The selection gives only the elevation. Its owning project is needed because
                // ElevationData embeds ProjectData.
                using (var projectResult = TryGetProjectFromElevation(_loginScope, elevationGuid))
                {
                    var project = projectResult?.CoreObject;
                    if (project == null)
                    {
                        LoggerSingleton.Instance.AddMessage($"There is no assigned project for elevation guid {elevationGuid:B}.");
                        return false;
                    }

                    return TryCreateElevationData(project, elevationInfo, elevationUi, out elevationData);
                }
            }
        }

        /// <summary>
        /// Unlike SelectElevation, the user chooses only among the elevations of the given project,
        /// so the project is already known and needs no second lookup.
        /// </summary>
        public bool SelectElevationByProject(Guid projectGuid, out ElevationData elevationData)
        {
            elevationData = null;

            using (var projectResult = _loginScope.GetProjectByGuid(projectGuid))
            {
                var project = projectResult.CoreObject;

                if (project == null)
                {
                    LoggerSingleton.Instance.AddMessage($"There is no assigned project for project guid {projectGuid:B}.");
                    return false;
                }

                // A cancelled or failed selection returns false without logging. Only a missing
                // project is logged.
                using (var elevationResult = project.SelectElevation())
                {
                    if (elevationResult.OperationCode != OperationCode.Success)
                    {
                        return false;
                    }

                    var elevationInfo = elevationResult.CoreObject.Info;

                    return TryCreateElevationData(project, elevationInfo, elevationResult.CoreObject, out elevationData);
                }
            }
        }

        /// <summary>
        /// Sets the ELEVATION_ALTERNATIVE flag through EditElevationByKey, which returns false if
        /// CanEdit refuses. The returned data is built from the info refreshed after the edit, so
        /// IsAlternative reflects the new value.
        /// </summary>
        public bool SetElevationAlternative(ProjectElevation projectElevation, bool alternative, out ElevationData elevationData)
        {
            if (projectElevation == null)
            {
                throw new ArgumentNullException(nameof(projectElevation));
            }

            elevationData = null;

            var currentElevationData = default(ElevationData);
            // Unlike the other resolve-and-act methods, a failure here is not logged at this
            // level, and elevationData stays null whenever the callback did not complete.
            var success = projectElevation.ProjectGuid != Guid.Empty
                ? ForwardProjectAndElevationByProjectElevation(
                    _loginScope,
                    projectElevation,
                    (project, elevation) =>
                    {
                        return EditElevationByKey(
                            elevation,
                            "ELEVATION_ALTERNATIVE",
                            alternative,
                            editedElevationInfo =>
                            {
                                return TryCreateElevationData(project, editedElevationInfo, elevation, out currentElevationData);
                            });
                    })
                : ForwardProjectAndElevationByGuid(
                    _loginScope,
                    projectElevation.ElevationGuid,
                    (project, elevation) =>
                    {
                        return EditElevationByKey(
                            elevation,
                            "ELEVATION_ALTERNATIVE",
                            alternative,
                            editedElevationInfo =>
                            {
                                return TryCreateElevationData(project, editedElevationInfo, elevation, out currentElevationData);
                            });
                    });

            elevationData = currentElevationData;
            return success;
        }

        /// <summary>
        /// Builds ElevationData for an existing elevation without changing it. It resolves the
        /// project and elevation in the same two ways as the other public methods. projectElevation
        /// is not checked for null here.
        /// </summary>
        public bool GetElevation(ProjectElevation projectElevation, out ElevationData elevationData)
        {
            elevationData = null;

            var currentElevationData = default(ElevationData);
            // Data is built from elevation.Info as loaded, with no Refresh before it.
            if (!(projectElevation.ProjectGuid != Guid.Empty
                ? ForwardProjectAndElevationByProjectElevation(
                    _loginScope,
                    projectElevation,
                    (project, elevation) =>
                    {
                        return TryCreateElevationData(project, elevation.Info, elevation, out currentElevationData);
                    })
                : ForwardProjectAndElevationByGuid(
                    _loginScope,
                    projectElevation.ElevationGuid,
                    (project, elevation) =>
                    {
                        return TryCreateElevationData(project, elevation.Info, elevation, out currentElevationData);
                    })))
            {
                LoggerSingleton.Instance.AddMessage($"Project doesn't have elevation {projectElevation.ElevationGuid}.");
                return false;
            }

            elevationData = currentElevationData;
            return true;
        }

        /// <summary>
        /// Opens the elevation's edit dialog modally and, after it closes with Success, returns
        /// data built from the elevation's info at that point. A dialog that fails or is cancelled
        /// returns false and keeps the elevation.
        /// </summary>
        public bool EditElevation(ProjectElevation projectElevation, out ElevationData elevationData)
        {
            if (projectElevation == null)
            {
                throw new ArgumentNullException(nameof(projectElevation));
            }

            elevationData = null;

            var currentElevationData = default(ElevationData);
            // A failed dialog also ends here and gets the "doesn't have elevation" log message.
            if (!(projectElevation.ProjectGuid != Guid.Empty
                ? ForwardProjectAndElevationByProjectElevation(
                    _loginScope,
                    projectElevation,
                    (project, elevation) =>
                    {
                        return EditElevationByProjectAndElevation(elevation, project, out currentElevationData);
                    })
                : ForwardProjectAndElevationByGuid(
                    _loginScope,
                    projectElevation.ElevationGuid,
                    (project, elevation) =>
                    {
                        return EditElevationByProjectAndElevation(elevation, project, out currentElevationData);
                    })))
            {
                LoggerSingleton.Instance.AddMessage($"Project doesn't have elevation {projectElevation.ElevationGuid}.");
                return false;
            }

            elevationData = currentElevationData;
            return true;
        }

        /// <summary>
        /// Validates the resulting instance count, adds new instances, deletes the requested ones
        /// that exist, and then builds ElevationData. Additions run before deletions, so the
        /// deletion lookup sees the new instances too. The elevationInfo passed on is the one read
        /// before either change, while the instance list comes from the elevation as it stands
        /// after both.
        /// </summary>
        private static bool ChangeElevationInstance(IProjectUi project, IElevation elevation, Guid[] elevationInstancesToDelete, int elevationInstancesToAdd, out Guid[] addedElevationInstanceGuids, out Guid[] removedElevationInstanceGuids, out ElevationData elevationData)
        {
            addedElevationInstanceGuids = Array.Empty<Guid>();
            removedElevationInstanceGuids = Array.Empty<Guid>();

            elevationData = null;

            var elevationInfo = elevation.Info;

            // The result must keep at least one instance. For example, with Amount 3, three guids
            // to delete and one to add: 3 - (3 - 1) = 1, which passes. With none to add: 3 - 3 = 0
            // < 1, which fails before anything is changed. Every guid in the delete array is
            // counted, whether or not it matches an instance.
            if (elevationInfo.Amount - (elevationInstancesToDelete.Length - elevationInstancesToAdd) < 1)
            {
                LoggerSingleton.Instance.AddMessage($"There is not enough elevationInstances for elevation guid {elevation.Id:B}.");
                return false;
            }

            // When the check fails, both arrays stay empty, and the caller turns them into null
            // anyway.
            addedElevationInstanceGuids = GetAddedElevationInstanceGuids(elevation, elevationInstancesToAdd);
            removedElevationInstanceGuids = GetRemovedElevationInstanceGuids(elevation, elevationInstancesToDelete).ToArray();

            return TryCreateElevationData(project, elevationInfo, elevation, out elevationData);
        }

        /// <summary>
        /// Needs the UI form of the elevation to show its dialog. An elevation of another type is
        /// logged and rejected without any dialog being shown.
        /// </summary>
        private bool EditElevationByProjectAndElevation(IElevation elevation, IProjectUi project, out ElevationData elevationData)
        {
            elevationData = null;

            if (!(elevation is IElevationUi elevationUi))
            {
                LoggerSingleton.Instance.AddMessage($"Can't cast {elevation.GetType()} to {typeof(IElevationUi)}.");
                return false;
            }

            // deleteOnFail is false here: a failed dialog on an existing elevation must not remove
            // it.
            if (!ShowElevationUiModal(elevationUi, _targetFormHandle, false))
                return false;

            return TryCreateElevationData(project, elevation.Info, elevation, out elevationData);
        }

        /// <summary>
        /// Creates an elevation in a fixed order. First a new elevation info is made in the
        /// project's first phase, then the elevation object is loaded from that phase, then its
        /// element type is set, then the dialog is shown, and finally the data is built. A failure
        /// at any step stops the chain and returns false, leaving elevationData null.
        /// </summary>
        private bool CreateElevation(Guid projectGuid, int typeOfElevation, out ElevationData elevationData)
        {
            elevationData = null;

            var currentElevationData = default(ElevationData);
            using (var projectResult = _loginScope.GetProjectByGuid(projectGuid))
            {
                var project = projectResult.CoreObject;

                // The project here is used without a null check. ForwardElevationInfo handles a
                // null project itself by logging and returning false.
                var returnValue = ForwardElevationInfo(project, elevationInfo =>
                {
                    return ForwardProjectAndElevation(project, elevationInfo, (projectUi, elevation) =>
                    {
                        return EditElevationByKey(
                            elevation,
                            "ELEVATION_ELEMENTTYPE",
                            typeOfElevation,
                            editedElevationInfo =>
                            {
                                // This check runs after the type edit, so an elevation that is not
                                // a UI elevation at this point has already been created and typed,
                                // and it is not deleted.
                                if (!(elevation is IElevationUi elevationUi))
                                {
                                    LoggerSingleton.Instance.AddMessage($"Can't cast {elevation.GetType()} to {typeof(IElevationUi)}.");
                                    return false;
                                }

                                // deleteOnFail is true because the elevation was just created. A
                                // dialog reporting Fail removes it, while a cancel that reports
                                // another code leaves it in place.
                                if (!ShowElevationUiModal(elevationUi, _targetFormHandle, true))
                                {
                                    return false;
                                }

                                return TryCreateElevationData(project, editedElevationInfo, elevation, out currentElevationData);
                            });
                    });
                });

                elevationData = currentElevationData;
                return returnValue;
            }
        }

        /// <summary>
        /// Groups elevation guids by the guid of the project that owns each one. A guid whose
        /// project cannot be found gets a translated failure entry instead, and the loop continues
        /// with the next guid.
        /// </summary>
        private Dictionary<Guid, List<Guid>> GetProjectElevations(IReadOnlyList<Guid> guids, List<ElevationExportFailureData> elevationExportFailuresResult)
        {
            var projectElevations = new Dictionary<Guid, List<Guid>>();

            foreach (var elevationGuid in guids)
            {
                using (var projectResult = TryGetProjectFromElevation(_loginScope, elevationGuid))
                {
                    var project = projectResult?.CoreObject;

                    if (project == null)
                    {
                        elevationExportFailuresResult.Add(new ElevationExportFailureData
                        {
                            ElevationGuid = elevationGuid,
                            Message = TranslationSingleton.Instance.Tx("Die Position konnte nicht gefunden werden.", 1000, 379)
                        });
                        continue;
                    }

                    var projectGuid = project.Info.Guid;

                    // Projects are created on first use, so the guids keep their input order
                    // within each project's list.
                    if (!projectElevations.ContainsKey(projectGuid))
                    {
                        projectElevations[projectGuid] = new List<Guid>();
                    }

                    projectElevations[projectGuid].Add(elevationGuid);
                }
            }

            return projectElevations;
        }

        /// <summary>
        /// Shared by DeleteElevation and RestoreElevation. It always resolves through the elevation
        /// guid, so any ProjectGuid in projectElevation is not used. The return values of
        /// DeleteChild and RestoreChild are not inspected, and the data reflects whatever state the
        /// refreshed info reports.
        /// </summary>
        private bool ModifyElevation(ProjectElevation projectElevation, bool deleteElevation, out ElevationData elevationData)
        {
            elevationData = null;

            var currentElevationData = default(ElevationData);
            if (!ForwardProjectAndElevationByGuid(
                _loginScope,
                projectElevation.ElevationGuid,
                (project, elevation) =>
                {
                    // The delete and restore operations are issued on the elevation's parent,
                    // passing the elevation's info to identify it.
                    var parent = elevation.Parent;

                    if (deleteElevation)
                    {
                        parent.DeleteChild(elevation.Info);
                    }
                    else
                    {
                        parent.RestoreChild(elevation.Info);
                    }

                    // The refresh is needed because elevation.Info could still show the state from
                    // before the change. The refreshed info feeds IsDeleted, which comes from
                    // IsInRecycleBin.
                    using (var refreshResult = elevation.Refresh())
                    {
                        return TryCreateElevationData(project, refreshResult.CoreInfo, elevation, out currentElevationData);
                    }
                }))
            {
                LoggerSingleton.Instance.AddMessage($"Project doesn't have elevation {projectElevation.ElevationGuid}.");
                return false;
            }

            elevationData = currentElevationData;
            return true;
        }

        /// <summary>
        /// Loads each imported elevation by walking from the project to its parent phase to the
        /// elevation, and converts it to ElevationData. Elevations that fail to load or convert are
        /// skipped, so the list can be shorter than the input.
        /// </summary>
        private static List<ElevationData> GetElevationData(IReadOnlyList<IElevationInfo> importedElevationInfos, IProjectUi project)
        {
            var elevationData = new List<ElevationData>();
            foreach (var elevationInfo in importedElevationInfos)
            {
                var currentElevationData = default(ElevationData);
                if (ForwardProjectAndElevation(project, elevationInfo, (projectUi, elevation) =>
                {
                    return TryCreateElevationData(project, elevationInfo, elevation, out currentElevationData);
                }))
                {
                    if (currentElevationData == null)
                    {
                        continue;
                    }

                    elevationData.Add(currentElevationData);
                }
            }

            return elevationData;
        }

        /// <summary>
        /// Returns false for a null project or a project without Info. The out value is then null
        /// and nothing is logged here.
        /// </summary>
        private static bool TryCreateProjectData(IProjectUi project, out ProjectData projectData)
        {
            projectData = null;

            var projectInfo = project?.Info;
            if (projectInfo == null)
            {
                return false;
            }

            projectData = new ProjectData
            {
                ProjectGuid = projectInfo.Guid,
                ProjectName = projectInfo.Name,
                PersonInCharge = projectInfo.PersonInCharge
            };

            return true;
        }

        /// <summary>
        /// Builds ElevationData only for standard elevations. Data for the owning project, the
        /// instance list, lock and finish state, and a preview image for finished elevations are
        /// put together from several calls on the elevation. Any other kind of elevation is logged
        /// and returns false.
        /// </summary>
        private static bool TryCreateElevationData(IProjectUi project, IElevationInfo elevationInfo, IElevation elevation, out ElevationData elevationData)
        {
            elevationData = null;

            if (!elevationInfo.IsStandardElevation())
            {
                LoggerSingleton.Instance.AddMessage($"This is not standard elevation {elevationInfo.Guid}.");
                return false;
            }

            var standardElevation = elevationInfo.AsStandardElevation();
            // The parse result is ignored. A missing or non-numeric value leaves uValue at 0, and
            // "1.4" gives 1.4, since the invariant culture uses '.' as the decimal point.
            double.TryParse(standardElevation.UValue, NumberStyles.Any, CultureInfo.InvariantCulture, out var uValue);

            // The project is needed for ProjectData. A null project here would throw in the log
            // message, since project.Id is read without a null check.
            if (!TryCreateProjectData(project, out var projectData))
            {
                LoggerSingleton.Instance.AddMessage($"Can't create project data {project.Id}.");
                return false;
            }

            bool canCreateChild;
            // Whether new instances may be added is taken from a check on the elevation itself,
            // and ChangeElevationInstances callers see it as ElevationInstanceAddable.
            using (var operationInfo = elevation.CanCreateChild())
            {
                canCreateChild = operationInfo.CanExecute;
            }

            // The preview image below is requested only when IsFinished is true, so unfinished
            // elevations never trigger the thumbnail call.
            var elevationInstanceData = GetElevationInstanceData(elevation);

            elevationData = new ElevationData
            {
                ProjectData = projectData,
                ElevationGuid = standardElevation.Guid,
                VersionGuid = standardElevation.VersionGuid,
                Number = standardElevation.Name,
                Height = standardElevation.Height,
                Width = standardElevation.Width,
                UValue = uValue,
                System = standardElevation.SystemDescription,
                AutomaticDescription = standardElevation.AutomaticDescription,
                ModelDescription = standardElevation.ModelDescription,
                ShortDescription = standardElevation.UserDescription,
                IsAlternative = standardElevation.IsAlternative,
                IsFinished = IsFinished(elevationInfo),
                IsLocked = IsLocked(elevation),
                IsDeleted = standardElevation.IsInRecycleBin,
                PreviewImage = IsFinished(elevationInfo) ? CreateImageData(elevation) : null,
                ElevationInstanceData = elevationInstanceData,
                ElevationInstanceAddable = canCreateChild
            };

            return true;
        }

        /// <summary>
        /// Reports locked only for specific restriction codes from CanShow. Other restrictions that
        /// also block showing the dialog leave this false. An elevation that is not a UI elevation
        /// is logged and counted as not locked.
        /// </summary>
        private static bool IsLocked(INotifyingDisposable elevation)
        {
            if (!(elevation is IElevationUi elevationUi))
            {
                LoggerSingleton.Instance.AddMessage($"Can't cast {elevation.GetType()} to {typeof(IElevationUi)}.");
                return false;
            }

            return elevationUi.CanShow().Restrictions.Any(restriction => restriction.Code == ErrorElevationIsAlreadyBeingEditedBySelf
                                                                      || restriction.Code == ErrorElevationIsAlreadyBeingEditedByUser
                                                                      || restriction.Code == ErrorElevationIsFrozen
                                                                      || restriction.Code == ErrorElevationIsLocked);
        }

        /// <summary>
        /// Finished means the state id equals 1. The same test decides whether a preview image is
        /// made and whether GetElevations accepts an elevation for export.
        /// </summary>
        private static bool IsFinished(IElevationInfo elevationInfo)
        {
            return elevationInfo.State.Id == 1;
        }

        /// <summary>
        /// Finds the source elevation by guid among all phases of the origin project, then hands it
        /// with a phase of the target project to CloneElevationFromPhase. False from any step is
        /// logged once, as a missing elevation.
        /// </summary>
        private static bool CloneElevation(Guid elevationGuid, IProjectUi originProject, IProjectUi targetProject, int elevationInstancesToAdd, out ElevationData elevationData)
        {
            elevationData = null;

            var currentElevationData = default(ElevationData);
            if (!ForwardElevationInfoByGuid(originProject, elevationGuid, elevationInfo =>
                {
                    // The clone is copied through the phase that holds the source elevation when
                    // the target is the origin project. Otherwise, or if that phase cannot be
                    // loaded, a new phase is created in the target project and used instead.
                    using (var phaseResult = targetProject == originProject ? originProject.GetChild(elevationInfo.ParentInfo) : null)
                    {
                        var existingPhase = phaseResult?.CoreObject;
                        if (existingPhase != null)
                        {
                            return CloneElevationFromPhase(targetProject, existingPhase, elevationInfo, elevationInstancesToAdd, out currentElevationData);
                        }

                        // CreateChild on the project returns the info of a new phase, and GetChild
                        // then loads that phase so it can receive the copy.
                        using (var phaseInfoResult = targetProject.CreateChild())
                        {
                            using (var createdPhaseResult = targetProject.GetChild(phaseInfoResult.CoreInfo))
                            {
                                return CloneElevationFromPhase(targetProject, createdPhaseResult.CoreObject, elevationInfo, elevationInstancesToAdd, out currentElevationData);
                            }
                        }
                    }
                }))
            {
                LoggerSingleton.Instance.AddMessage($"Project doesn't have elevation {elevationGuid}.");
                return false;
            }

            elevationData = currentElevationData;
            return true;
        }

        /// <summary>
        /// Copies the source elevation into the given phase through the copy dialog, then sets the
        /// amount of the new elevation again and builds its data. The copy check must have no
        /// restrictions and allow execution; if either fails, nothing is copied.
        /// </summary>
        private static bool CloneElevationFromPhase(IProjectUi targetProject, IPhaseUi phaseUi, IElevationInfo elevationInfo, int elevationInstancesToAdd, out ElevationData elevationData)
        {
            elevationData = null;

            var currentElevationData = default(ElevationData);

            using (var operationResult = phaseUi.CanCopyFrom(elevationInfo))
            {
                if ((operationResult.Restrictions.Count != 0) || !operationResult.CanExecute)
                {
                    LoggerSingleton.Instance.AddMessage($"Can't copy from phase {phaseUi.Id}.");
                    return false;
                }
            }

            // These parameters show the copy dialog, keep the amount field read-only, and preset
            // the amount. For example, elevationInstancesToAdd = 2 opens the dialog with 2 and no
            // way for the user to change it.
            var parameters = new Dictionary<string, object>
            {
                { "PHASE_SHOW_COPY_DIALOG", true },
                { "PHASE_COPY_ELEVATION_IS_READ_ONLY", "AMOUNT" },
                { "ELEVATION_AMOUNT", elevationInstancesToAdd }
            };

            // CoreInfo of the copy result identifies the new elevation, and it is loaded from the
            // phase after the refresh below.
            using (var elevationInfoResult = phaseUi.CopyFrom(elevationInfo, parameters))
            {
                var createElevationInfo = elevationInfoResult.CoreInfo;

                // The phase is refreshed before GetChild so that its child list includes the copy
                // that was just made.
                using (phaseUi.Refresh())
                {
                    using (var newElement = phaseUi.GetChild(createElevationInfo))
                    {
                        var elevation = newElement.CoreObject;
                        // After loading, ELEVATION_AMOUNT is written once more through CanEdit and
                        // Edit, and the refreshed info from that edit is what the data is built
                        // from.
                        var returnValue = EditElevationByKey(
                            elevation,
                            "ELEVATION_AMOUNT",
                            elevationInstancesToAdd,
                            editElevationInfo =>
                            {
                                // Data for the copy is built against the target project. The copy
                                // itself is made in a phase of the target project.
                                return TryCreateElevationData(targetProject, editElevationInfo, elevation, out currentElevationData);
                            });

                        elevationData = currentElevationData;
                        return returnValue;
                    }
                }
            }
        }

        /// <summary>
        /// Renders a 200 by 200 PNG thumbnail in the bill-of-materials view, with dimensions and
        /// description shown, and returns its bytes. Only finished elevations reach this method.
        /// </summary>
        private static ImageData CreateImageData(IElevation elevation)
        {
            var parameters = new Dictionary<string, object>
            {
                { "FORMAT", "png" },
                { "VIEW", View.BillOfMaterials },
                { "WIDTH", 200 },
                { "HEIGHT", 200 },
                { "SHOW_DIMENSIONS", true },
                { "SHOW_DESCRIPTION", true }
            };

            // Only the stream is disposed here, after it has been read into a byte array.
            using (var stream = elevation.GetThumbnail(parameters).Stream)
            {
                return new ImageData
                {
                    ImageType = ImageType.Png,
                    ImageContent = stream.ToByteArray()
                };
            }
        }

        /// <summary>
        /// Loads every phase of the project and checks the child infos of each, in phase order, for
        /// the first info whose guid matches. The callback runs only on a match. A null project, no
        /// match, or a false callback all return false, and none of them is logged here.
        /// </summary>
        private static bool ForwardElevationInfoByGuid(IProjectUi project, Guid elevationGuid, Func<IElevationInfo, bool> callback)
        {
            using (var phaseListResult = project?.GetChildren())
            {
                var elevation = phaseListResult?.CoreObjectResults.SelectMany(phase => phase.CoreObject.ChildrenInfos)
                                               .FirstOrDefault(info => info.Guid == elevationGuid);

                return (elevation != null) && callback(elevation);
            }
        }

        /// <summary>
        /// Loads the elevation's parent phase from the project and then the elevation from that
        /// phase, and passes the project and the loaded elevation to the callback. Only a null
        /// elevation is logged. A false from the callback is passed through unlogged.
        /// </summary>
        private static bool ForwardProjectAndElevation(IProjectUi project, IElevationInfo elevationInfo, Func<IProjectUi, IElevation, bool> callback)
        {
            var parentPhase = elevationInfo.ParentInfo;
            using (var phaseResult = project.GetChild(parentPhase))
            {
                using (var elevationResult = phaseResult.CoreObject.GetChild(elevationInfo))
                {
                    var elevation = elevationResult.CoreObject;

                    if (elevation != null)
                    {
                        return callback(project, elevation);
                    }
                }
            }

            LoggerSingleton.Instance.AddMessage("Can't get elevation from project.");
            return false;
        }

        /// <summary>
        /// Resolves the project by its guid, first checking that the lookup is allowed, then
        /// requiring Success and a non-null project. The elevation is then searched for only inside
        /// that project, so an elevation guid that belongs to a different project returns false.
        /// </summary>
        private static bool ForwardProjectAndElevationByProjectElevation(ILoginScopeUi loginScope, ProjectElevation projectElevation, Func<IProjectUi, IElevation, bool> callback)
        {
            using (var operationResult = loginScope.CanGetProjectByGuid(projectElevation.ProjectGuid))
            {
                if (!operationResult.CanExecute)
                {
                    LoggerSingleton.Instance.AddMessage($"There is no assigned project for project guid {projectElevation.ProjectGuid:B}.");
                    return false;
                }
            }

            // A refused check has already been logged. A non-Success result is not logged, while a
            // Success result without a project is.
            using (var projectResult = loginScope.GetProjectByGuid(projectElevation.ProjectGuid))
            {
                if ((projectResult == null) || !(projectResult.OperationCode == OperationCode.Success))
                {
                    return false;
                }

                var project = projectResult.CoreObject;

                if (project == null)
                {
                    LoggerSingleton.Instance.AddMessage($"There is no assigned project for project guid {projectElevation.ProjectGuid:B}.");
                    return false;
                }

                // Both resolve paths end the same way, by finding the info by guid and then
                // loading the full elevation through its phase.
                return ForwardElevationInfoByGuid(project, projectElevation.ElevationGuid, elevationInfo =>
                {
                    return ForwardProjectAndElevation(project, elevationInfo, callback);
                });
            }
        }

        /// <summary>
        /// Finds the owning project from the elevation guid and then searches that project for the
        /// elevation. This path is used whenever ProjectElevation carries no project guid, and it
        /// is always used by ModifyElevation.
        /// </summary>
        private static bool ForwardProjectAndElevationByGuid(ILoginScopeUi loginScope, Guid elevationGuid, Func<IProjectUi, IElevation, bool> callback)
        {
            using (var projectResult = TryGetProjectFromElevation(loginScope, elevationGuid))
            {
                var project = projectResult?.CoreObject;
                if (project == null)
                {
                    LoggerSingleton.Instance.AddMessage($"There is no assigned project for elevation guid {elevationGuid:B}.");
                    return false;
                }

                return ForwardElevationInfoByGuid(project, elevationGuid, elevationInfo =>
                {
                    return ForwardProjectAndElevation(project, elevationInfo, callback);
                });
            }
        }

        /// <summary>
        /// Returns null instead of a result when the check is missing or refuses. Callers test
        /// CoreObject through the null-conditional operator and dispose the result with using.
        /// </summary>
        private static ICoreObjectHierarchyResult<IProjectUi> TryGetProjectFromElevation(ILoginScopeUi loginScope, Guid elevationGuid)
        {
            using (var operationInfo = loginScope.CanGetProjectFromElevation(elevationGuid))
            {
                return (operationInfo != null) && operationInfo.CanExecute ? loginScope.GetProjectFromElevation(elevationGuid) : null;
            }
        }

        /// <summary>
        /// Applies one key-value edit to an elevation and hands the refreshed info to the callback.
        /// CanEdit is checked first, and a refusal is logged with the key and value. The callback's
        /// result becomes the method's result.
        /// </summary>
        private static bool EditElevationByKey(IElevation elevation, string key, object value, Func<IElevationInfo, bool> callback)
        {
            using (var operationInfo = elevation.CanEdit(key, value))
            {
                if (!operationInfo.CanExecute)
                {
                    LoggerSingleton.Instance.AddMessage($"Can't edit elevation {elevation.Id} with {key} - {value}.");
                    return false;
                }

                // The edit result is disposed as soon as the refresh and callback finish; its
                // content is not inspected.
                using (elevation.Edit(key, value))
                {
                    using (var refreshResult = elevation.Refresh())
                    {
                        return callback(refreshResult.CoreInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the elevation's dialog modally and returns true only for Success. CanShow must
        /// allow it first, and any refusal is logged as locked. With deleteOnFail set, a Fail
        /// result force-deletes the elevation from its parent.
        /// </summary>
        private static bool ShowElevationUiModal(IElevationUi elevationUi, IntPtr targetFormHandle, bool deleteOnFail)
        {
            using (var operationInfo = elevationUi.CanShow())
            {
                if (!operationInfo.CanExecute)
                {
                    LoggerSingleton.Instance.AddMessage($"Elevation {elevationUi.Id} is Locked.");
                    return false;
                }

                // The application handle is set for the duration of these usings. BeginShow starts
                // the dialog, and EndShow waits on its synchronized operation, so the method
                // returns only after the dialog has closed.
                using (elevationUi.SetApplicationHandle(targetFormHandle))
                using (var beginShowResult = elevationUi.BeginShow())
                using (var showResult = elevationUi.EndShow(beginShowResult.SynchronizedOperation))
                {
                    // A failed dialog force-deletes the elevation from its parent. When this runs
                    // right after a new elevation was created, the half-made elevation is removed.
                    // When editing an existing elevation, deleteOnFail is false and a failed edit
                    // dialog keeps that elevation. A cancel that reports something other
                    // than Fail only returns false.
                    if (deleteOnFail && showResult.OperationCode == OperationCode.Fail)
                    {
                        elevationUi.Parent.ForceDeleteChild(elevationUi.Info);
                    }

                    return showResult.OperationCode == OperationCode.Success;
                }
            }
        }

        /// <summary>
        /// Creates a new elevation info in the first phase of the project and passes it to the
        /// callback. A null project, a project without phases, or a creation without info is logged
        /// as not created and returns false.
        /// </summary>
        private static bool ForwardElevationInfo(IProject project, Func<IElevationInfo, bool> elevationInfoCallBack)
        {
            using (var phaseListResult = project?.GetChildren())
            using (var phaseResult = phaseListResult?.CoreObjectResults.FirstOrDefault())
            {
                // Only the first phase receives new elevations. With several phases, the rest are
                // never used here.
                var elevationInfo = phaseResult?.CoreObject.CreateChild().CoreInfo;

                if (elevationInfo != null)
                {
                    return elevationInfoCallBack(elevationInfo);
                }
            }

            LoggerSingleton.Instance.AddMessage("Can't create elevationInfo in project.");
            return false;
        }

        /// <summary>
        /// Zero or fewer returns an empty array without calling CreateChildren. Otherwise that many
        /// instances are created and their guids are returned; for example, 2 gives two new guids.
        /// </summary>
        private static Guid[] GetAddedElevationInstanceGuids(IElevation elevation, int elevationInstancesToAdd)
        {
            return elevationInstancesToAdd <= 0
                ? Array.Empty<Guid>()
                : elevation.CreateChildren(elevationInstancesToAdd).CoreInfos.Select(coreInfo => coreInfo.Guid).ToArray();
        }

        /// <summary>
        /// Deletes only the requested guids that match existing instances, and returns just those.
        /// For example, a request for [A, X] where X is no instance deletes A and returns [A].
        /// </summary>
        private static Guid[] GetRemovedElevationInstanceGuids(IElevation elevation, Guid[] elevationInstancesToDelete)
        {
            var instanceInfos = elevation.ChildrenInfos.Where(instanceInfo => elevationInstancesToDelete.Contains(instanceInfo.Guid)).ToList();
            var removedElevationInstanceGuids = instanceInfos.Select(instanceInfo => instanceInfo.Guid).ToArray();

            // DeleteChildren is called only when at least one guid matched.
            if (instanceInfos.Count > 0)
            {
                elevation.DeleteChildren(instanceInfos);
            }

            return removedElevationInstanceGuids;
        }

        /// <summary>
        /// Selects which elevations of one project go into an export. A guid not found in the
        /// project is dropped without a failure entry. Unfinished elevations and locked elevations
        /// each get a translated failure entry naming the elevation and are left out.
        /// </summary>
        private static List<IElevationInfo> GetElevations(IReadOnlyList<Guid> elevationGuids, IProjectUi project, List<ElevationExportFailureData> elevationExportFailuresResult)
        {
            var elevations = new List<IElevationInfo>();
            foreach (var elevationGuid in elevationGuids)
            {
                ForwardElevationInfoByGuid(project, elevationGuid, elevationInfo =>
                {
                    var elevationName = elevationInfo.Name;

                    // The finished check runs before the elevation is loaded, so an unfinished
                    // elevation costs no phase or elevation load.
                    if (!IsFinished(elevationInfo))
                    {
                        elevationExportFailuresResult.Add(new ElevationExportFailureData
                        {
                            ElevationGuid = elevationGuid,
                            Message = TranslationSingleton.Instance.Tx("Die unfertige Position #1 kann nicht importiert werden.", 1000, 60, elevationName)
                        });

                        return false;
                    }

                    // The elevation has to be loaded as an object to check its lock state. A
                    // failed load also drops the elevation, without a failure entry.
                    if (!ForwardProjectAndElevation(project, elevationInfo, (projectUi, elevation) =>
                    {
                        if (!IsLocked(elevation))
                        {
                            return true;
                        }

                        elevationExportFailuresResult.Add(new ElevationExportFailureData
                        {
                            ElevationGuid = elevationGuid,
                            Message = TranslationSingleton.Instance.Tx("Die gesperrte Position #1 kann nicht importiert werden.", 1000, 61, elevationName)
                        });

                        return false;
                    }))
                    {
                        return false;
                    }

                    // Added only after both checks pass. The list keeps the order of the guids
                    // given.
                    elevations.Add(elevationInfo);

                    return true;
                });
            }

            return elevations;
        }

        /// <summary>
        /// Exports the given elevations of one project as L2B through the project's parent project
        /// center, into a unique temporary file. The returned list is empty when the file was
        /// written; otherwise it holds reasons, and fileName names a file that was not written.
        /// </summary>
        private static List<string> ExportElevation(IProjectUi project, IReadOnlyCollection<IElevationInfo> elevations, out string fileName)
        {
            var parameters = new Dictionary<string, object>
            {
                { "PROJECTCENTER_EXPORT_TYPE", "L2B" }
            };

            // The name is made before the export check, so it is set even when the export is
            // refused. Callers use it only when the returned list is empty.
            fileName = EnvironmentPathManager.CreateUniqueTempFilename("L2B");

            var projectCenterUi = project.Parent;
            var projectInfo = project.Info;
            using (var operationResult = projectCenterUi.CanExportChild(projectInfo, elevations, parameters))
            {
                var messages = operationResult.Restrictions.Select(restriction => restriction.Reason).ToList();
                // When messages are returned, no file is written. When the only problem is that
                // CanExecute is false, a general message is returned so the caller does not
                // report a file that does not exist.
                if (messages.Count != 0 || !operationResult.CanExecute)
                {
                    LoggerSingleton.Instance.AddMessage($"Can't export elevations to {project.Id}.");
                    if (messages.Count == 0)
                    {
                        messages.Add($"Can't export elevations to {project.Id}.");
                    }
                    return messages;
                }

                // FileMode.Create makes a new file or overwrites an existing one with the same
                // name. The export stream is copied fully before the empty list is returned.
                using (var exportResultStream = projectCenterUi.ExportChild(projectInfo, elevations, parameters).Stream)
                using (var fileStream = new FileStream(fileName, FileMode.Create))
                {
                    exportResultStream.CopyTo(fileStream);
                    return new List<string>();
                }
            }
        }

        /// <summary>
        /// Describes every instance of the elevation in the order of ChildrenInfos. Each entry gets
        /// its position and the total count, so with three instances the indices are 0, 1 and 2 and
        /// each count is 3.
        /// </summary>
        private static ElevationInstanceData[] GetElevationInstanceData(IElevation elevation)
        {
            var elevationInstanceData = new List<ElevationInstanceData>();
            var elevationInstanceInfos = elevation.ChildrenInfos;

            for (var i = 0; i < elevationInstanceInfos.Count; i++)
            {
                var elevationInstanceInfo = elevationInstanceInfos[i];
                bool deletable;
                // Each instance is checked separately, so some instances can be deletable while
                // others are not.
                using (var operationInfo = elevation.CanDeleteChild(elevationInstanceInfo))
                {
                    deletable = operationInfo.CanExecute;
                }

                elevationInstanceData.Add(new ElevationInstanceData
                {
                    InstanceGuid = elevationInstanceInfo.Guid,
                    InstanceIndex = i,
                    InstanceCount = elevationInstanceInfos.Count,
                    InstanceDescription = elevationInstanceInfo.Description,
                    InstanceDeletable = deletable,
                    LocationInObject = elevationInstanceInfo.LocationInObject,
                    AssignedFabricationLot = elevationInstanceInfo.AssignedFabricationLot
                });
            }

            return elevationInstanceData.ToArray();
        }
    }
}
