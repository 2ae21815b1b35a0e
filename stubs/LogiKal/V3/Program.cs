// Stand-in for the LogiKal program behind the API V3 (Telmelia.Lk.Api, "LogiKal 12"), not the
// real program: the service proxy, the login scope, the project centre, projects, phases and
// elevations over the stand-in's database. Dialogs (project, elevation, input of elements, copy)
// don't show: they complete at once with the project or elevation worked with last.
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using LogiKal.StandIn.Model;
using Telmelia.Lk.Api.Client.Core;
using Telmelia.Lk.Api.Client.Ui;
using Telmelia.Lk.Api.Shared;

namespace LogiKal.StandIn.V3
{
    #region results

    internal class CoreResult : ICoreResult
    {
        public CoreResult(OperationCode operationCode)
        {
            OperationCode = operationCode;
        }

        public OperationCode OperationCode { get; }

        public static OperationCode From(bool success) => success ? OperationCode.Success : OperationCode.Fail;

        public void Dispose()
        {
        }
    }

    internal sealed class ObjectResult<T> : CoreResult, ICoreObjectHierarchyResult<T> where T : class
    {
        public ObjectResult(T coreObject) : base(From(coreObject != null))
        {
            CoreObject = coreObject;
        }

        public T CoreObject { get; }
    }

    internal sealed class InfoResult<T> : CoreResult, ICoreInfoResult<T> where T : class
    {
        public InfoResult(T coreInfo) : base(From(coreInfo != null))
        {
            CoreInfo = coreInfo;
        }

        public T CoreInfo { get; }
    }

    internal sealed class InfosResult<T> : CoreResult, ICoreInfosResult<T>
    {
        public InfosResult(IReadOnlyList<T> coreInfos) : base(OperationCode.Success)
        {
            CoreInfos = coreInfos;
        }

        public IReadOnlyList<T> CoreInfos { get; }
    }

    internal sealed class ListResult<T> : CoreResult, ICoreObjectListResult<T> where T : class
    {
        public ListResult(IEnumerable<T> coreObjects) : base(OperationCode.Success)
        {
            CoreObjectResults = coreObjects.Select(coreObject => (ICoreObjectResult<T>)new ObjectResult<T>(coreObject)).ToList();
        }

        public IEnumerable<ICoreObjectResult<T>> CoreObjectResults { get; }
    }

    internal sealed class StreamResult : CoreResult, IStreamResult
    {
        public StreamResult(byte[] content) : base(From(content != null))
        {
            Stream = content == null ? null : new MemoryStream(content, false);
        }

        public Stream Stream { get; }
    }

    internal sealed class ImportResult : CoreResult, IImportProjectResult
    {
        public ImportResult(IReadOnlyList<IElevationInfo> importedElevations) : base(From(importedElevations.Count != 0))
        {
            ImportedElevations = importedElevations;
        }

        public IReadOnlyList<IElevationInfo> ImportedElevations { get; }
    }

    internal sealed class Restriction : IRestriction
    {
        /// <summary>LogiKal's number for "the elevation is locked".</summary>
        public const int ElevationIsLocked = 400504;

        public Restriction(int code, string reason)
        {
            Code = code;
            Reason = reason;
        }

        public int Code { get; }
        public string Reason { get; }
    }

    internal sealed class OperationInfo : IOperationInfo
    {
        public OperationInfo(IReadOnlyList<IRestriction> restrictions)
        {
            Restrictions = restrictions;
        }

        public static OperationInfo Check(params (bool failed, int code, string reason)[] checks)
        {
            return new OperationInfo(checks.Where(check => check.failed).Select(check => (IRestriction)new Restriction(check.code, check.reason)).ToList());
        }

        public bool CanExecute => Restrictions.Count == 0;
        public IReadOnlyList<IRestriction> Restrictions { get; }

        public void Dispose()
        {
        }
    }

    internal sealed class ServiceProxyUiResult : IServiceProxyUiResult
    {
        public ServiceProxyUiResult(IServiceProxyUi serviceProxyUi)
        {
            ServiceProxyUi = serviceProxyUi;
        }

        public IServiceProxyUi ServiceProxyUi { get; }
    }

    internal sealed class SynchronizedOperation : ISynchronizedOperation, ISynchronizedOperationResult
    {
        public SynchronizedOperation(ElevationUi elevation)
        {
            Elevation = elevation;
        }

        public ElevationUi Elevation { get; }

        ISynchronizedOperation ISynchronizedOperationResult.SynchronizedOperation => Elevation == null ? null : this;

        public void Dispose()
        {
        }
    }

    internal sealed class Scope : IDisposable
    {
        private Action _onDispose;

        public Scope(Action onDispose)
        {
            _onDispose = onDispose;
        }

        public void Dispose()
        {
            _onDispose?.Invoke();
            _onDispose = null;
        }
    }

    #endregion

    #region infos (snapshots)

    internal sealed class ProjectInfo : IProjectInfo
    {
        public ProjectInfo(ProjectRecord record)
        {
            Guid = record.Guid;
            Name = record.Name;
            PersonInCharge = record.PersonInCharge;
        }

        public Guid Guid { get; }
        public string Name { get; }
        public string PersonInCharge { get; }
    }

    internal sealed class PhaseInfo : IPhaseInfo
    {
        public PhaseInfo(PhaseRecord record)
        {
            Guid = record.Guid;
            Name = record.Name;
        }

        public Guid Guid { get; }
        public string Name { get; }
    }

    internal sealed class ElevationState : IElevationState
    {
        public ElevationState(int id)
        {
            Id = id;
        }

        public int Id { get; }
    }

    internal sealed class ElevationInfo : IElevationInfo, IStandardElevationInfo
    {
        public ElevationInfo(ElevationRecord record, PhaseRecord phase)
        {
            Guid = record.Guid;
            VersionGuid = record.VersionGuid;
            Name = record.Number;
            ParentInfo = new PhaseInfo(phase);
            State = new ElevationState(record.IsFinished ? 1 : 0);
            Amount = record.Instances.Count;
            Height = record.Height;
            Width = record.Width;
            UValue = record.UValue.ToString(CultureInfo.InvariantCulture);
            SystemDescription = record.System;
            AutomaticDescription = record.AutomaticDescription;
            ModelDescription = record.ModelDescription;
            UserDescription = record.ShortDescription;
            IsAlternative = record.IsAlternative;
            IsInRecycleBin = record.IsDeleted;
        }

        public Guid Guid { get; }
        public Guid VersionGuid { get; }
        public string Name { get; }
        public IPhaseInfo ParentInfo { get; }
        public IElevationState State { get; }
        public int Amount { get; }
        public double Height { get; }
        public double Width { get; }
        public string UValue { get; }
        public string SystemDescription { get; }
        public string AutomaticDescription { get; }
        public string ModelDescription { get; }
        public string UserDescription { get; }
        public bool IsAlternative { get; }
        public bool IsInRecycleBin { get; }

        /// <summary>Every elevation of the stand-in is a standard elevation.</summary>
        public bool IsStandardElevation() => true;

        public IStandardElevationInfo AsStandardElevation() => this;
    }

    internal sealed class InstanceInfo : IElevationInstanceInfo
    {
        public InstanceInfo(InstanceRecord record)
        {
            Guid = record.Guid;
            Description = record.Description;
            LocationInObject = record.LocationInObject;
            AssignedFabricationLot = record.AssignedFabricationLot;
        }

        public Guid Guid { get; }
        public string Description { get; }
        public string LocationInObject { get; }
        public string AssignedFabricationLot { get; }
    }

    #endregion

    #region program objects

    internal sealed class ServiceProxyUi : IServiceProxyUi
    {
        private readonly string _applicationPath;
        private LogiKalDatabase _database;

        public ServiceProxyUi(string applicationPath)
        {
            _applicationPath = applicationPath;
        }

        /// <summary>Starts the program: opens the data of the folder WinStart.exe is in.</summary>
        public void Start()
        {
            if (!File.Exists(_applicationPath))
            {
                throw new FileNotFoundException("The LogiKal program was not found.", _applicationPath);
            }
            _database = LogiKalDatabase.Open(Path.GetDirectoryName(Path.GetFullPath(_applicationPath)));
        }

        public void Stop()
        {
            _database = null;
        }

        /// <summary>
        /// Logs in with PROGRAM_MODE (the BIM mode is the one this program knows) and the window
        /// handle its dialogs are parented to (APPLICATION_HANDLE).
        /// </summary>
        public ICoreObjectResult<ILoginScopeUi> Login(Dictionary<string, object> parameters)
        {
            if (parameters == null) throw new ArgumentNullException(nameof(parameters));
            if (_database == null)
            {
                return new ObjectResult<ILoginScopeUi>(null);
            }

            if (!parameters.TryGetValue("APPLICATION_HANDLE", out var handle) || !(handle is IntPtr applicationHandle) || applicationHandle == IntPtr.Zero)
            {
                return new LoginResult(OperationCode.IncompatibleApp);
            }

            parameters.TryGetValue("PROGRAM_MODE", out var programMode);
            if (!LogiKalDatabase.IsKnownProgramMode(programMode as string))
            {
                return new ObjectResult<ILoginScopeUi>(null);
            }

            return new ObjectResult<ILoginScopeUi>(new LoginScopeUi(_database));
        }

        public void Dispose()
        {
            _database = null;
        }

        private sealed class LoginResult : CoreResult, ICoreObjectResult<ILoginScopeUi>
        {
            public LoginResult(OperationCode operationCode) : base(operationCode)
            {
            }

            public ILoginScopeUi CoreObject => null;
        }
    }

    internal sealed class LoginScopeUi : ILoginScopeUi
    {
        private LogiKalDatabase _database;

        public LoginScopeUi(LogiKalDatabase database)
        {
            _database = database;
        }

        private ProjectUi Project(ProjectRecord record) => record == null || _database == null ? null : new ProjectUi(_database, record);

        public void Logout()
        {
            _database = null;
        }

        public ICoreObjectHierarchyResult<IProjectUi> CreateProject() =>
            new ObjectResult<IProjectUi>(_database == null ? null : Project(_database.CreateProject()));

        /// <summary>The project dialog: offers the project worked with last.</summary>
        public ICoreObjectHierarchyResult<IProjectUi> SelectProject()
        {
            var record = _database?.CurrentProject;
            if (record != null)
            {
                _database.CurrentProject = record;
            }
            return new ObjectResult<IProjectUi>(Project(record));
        }

        public ICoreObjectHierarchyResult<IProjectUi> GetProjectByGuid(Guid projectGuid) =>
            new ObjectResult<IProjectUi>(Project(_database?.FindProject(projectGuid)));

        public ICoreObjectHierarchyResult<IProjectUi> GetProjectFromElevation(Guid elevationGuid) =>
            new ObjectResult<IProjectUi>(Project(_database?.FindProjectOfElevation(elevationGuid)));

        public IOperationInfo CanGetProjectByGuid(Guid projectGuid) =>
            OperationInfo.Check((_database?.FindProject(projectGuid) == null, 0, "The project does not exist."));

        public IOperationInfo CanGetProjectFromElevation(Guid elevationGuid) =>
            OperationInfo.Check((_database?.FindProjectOfElevation(elevationGuid) == null, 0, "The elevation does not exist."));

        /// <summary>The elevation dialog: offers the elevation worked with last in the current project.</summary>
        public ICoreObjectResult<IElevationUi> SelectElevation()
        {
            var project = _database?.CurrentProject;
            return new ObjectResult<IElevationUi>(project == null ? null : ElevationUi.Find(_database, project, project.CurrentElevationGuid));
        }
    }

    internal sealed class ProjectCenterUi : IProjectCenterUi
    {
        private const string ExportTypeKey = "PROJECTCENTER_EXPORT_TYPE";
        private const string ProjectGuidKey = "PROJECTCENTER_CREATE_CHILD_PROJECT_GUID";

        private readonly LogiKalDatabase _database;

        public ProjectCenterUi(LogiKalDatabase database)
        {
            _database = database;
        }

        private static byte[] ReadAll(Stream stream)
        {
            using (var memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }

        public IOperationInfo CanImportChild(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            var readable = B2LFile.CanRead(ReadAll(stream), out var reason);
            return OperationInfo.Check((!readable, 0, reason));
        }

        /// <summary>Imports a B2L file into the project named by PROJECTCENTER_CREATE_CHILD_PROJECT_GUID, or into a new project.</summary>
        public ICoreResult ImportChild(Stream stream, Dictionary<string, object> parameters)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));

            var project = parameters != null && parameters.TryGetValue(ProjectGuidKey, out var value) && value is Guid projectGuid
                ? _database.FindProject(projectGuid)
                : _database.CreateProject();
            if (project == null)
            {
                return new ImportResult(Array.Empty<IElevationInfo>());
            }

            var imported = _database.ImportB2L(project, ReadAll(stream), out _);
            return new ImportResult(imported
                .Select(elevation => (IElevationInfo)new ElevationInfo(elevation, LogiKalDatabase.FindElevation(project, elevation.Guid, out var phase) != null ? phase : null))
                .ToList());
        }

        private List<ElevationRecord> FindElevations(IProjectInfo projectInfo, IReadOnlyCollection<IElevationInfo> elevationInfos,
            Dictionary<string, object> parameters, List<(bool, int, string)> checks)
        {
            var exportType = parameters != null && parameters.TryGetValue(ExportTypeKey, out var value) ? value as string : null;
            checks.Add((!string.Equals(exportType, "L2B", StringComparison.OrdinalIgnoreCase), 0, $"The export type '{exportType}' is not available."));

            var project = projectInfo == null ? null : _database.FindProject(projectInfo.Guid);
            checks.Add((project == null, 0, "The project does not exist."));
            checks.Add((elevationInfos == null || elevationInfos.Count == 0, 0, "No elevation has been chosen."));

            var elevations = new List<ElevationRecord>();
            foreach (var elevationInfo in elevationInfos ?? Array.Empty<IElevationInfo>())
            {
                var elevation = project == null ? null : LogiKalDatabase.FindElevation(project, elevationInfo.Guid, out _);
                checks.Add((elevation == null, 0, $"The elevation {elevationInfo.Name} is not in the project."));
                if (elevation == null)
                {
                    continue;
                }
                checks.Add((!elevation.IsFinished, 0, $"The elevation {elevation.Number} is not finished."));
                checks.Add((elevation.IsLocked, Restriction.ElevationIsLocked, $"The elevation {elevation.Number} is locked."));
                checks.Add((elevation.IsDeleted, 0, $"The elevation {elevation.Number} is in the recycle bin."));
                elevations.Add(elevation);
            }
            return elevations;
        }

        public IOperationInfo CanExportChild(IProjectInfo projectInfo, IReadOnlyCollection<IElevationInfo> elevationInfos, Dictionary<string, object> parameters)
        {
            var checks = new List<(bool, int, string)>();
            FindElevations(projectInfo, elevationInfos, parameters, checks);
            return OperationInfo.Check(checks.ToArray());
        }

        public IStreamResult ExportChild(IProjectInfo projectInfo, IReadOnlyCollection<IElevationInfo> elevationInfos, Dictionary<string, object> parameters)
        {
            var checks = new List<(bool, int, string)>();
            var elevations = FindElevations(projectInfo, elevationInfos, parameters, checks);
            if (!OperationInfo.Check(checks.ToArray()).CanExecute)
            {
                return new StreamResult(null);
            }
            return new StreamResult(_database.ExportL2B(_database.FindProject(projectInfo.Guid), elevations));
        }
    }

    internal sealed class ProjectUi : IProjectUi
    {
        private readonly LogiKalDatabase _database;
        private readonly ProjectRecord _record;

        public ProjectUi(LogiKalDatabase database, ProjectRecord record)
        {
            _database = database;
            _record = record;
        }

        public Guid Id => _record.Guid;
        public IProjectInfo Info => new ProjectInfo(_record);
        public IProjectCenterUi Parent => new ProjectCenterUi(_database);

        public ICoreObjectListResult<IPhase> GetChildren() =>
            new ListResult<IPhase>(_record.Phases.Select(phase => new PhaseUi(_database, _record, phase)).ToList());

        public ICoreObjectResult<IPhaseUi> GetChild(IPhaseInfo phaseInfo)
        {
            var phase = phaseInfo == null ? null : LogiKalDatabase.FindPhase(_record, phaseInfo.Guid);
            return new ObjectResult<IPhaseUi>(phase == null ? null : new PhaseUi(_database, _record, phase));
        }

        public ICoreInfoResult<IPhaseInfo> CreateChild() => new InfoResult<IPhaseInfo>(new PhaseInfo(_database.AddPhase(_record)));

        /// <summary>The elevation dialog of the project: offers the project's elevation worked with last.</summary>
        public ICoreObjectResult<IElevationUi> SelectElevation() =>
            new ObjectResult<IElevationUi>(ElevationUi.Find(_database, _record, _record.CurrentElevationGuid));

        public void Dispose()
        {
        }
    }

    internal sealed class PhaseUi : IPhaseUi
    {
        private readonly LogiKalDatabase _database;
        private readonly ProjectRecord _project;
        private readonly PhaseRecord _record;

        public PhaseUi(LogiKalDatabase database, ProjectRecord project, PhaseRecord record)
        {
            _database = database;
            _project = project;
            _record = record;
        }

        public Guid Id => _record.Guid;
        public IPhaseInfo Info => new PhaseInfo(_record);

        public IReadOnlyList<IElevationInfo> ChildrenInfos =>
            _record.Elevations.Select(elevation => (IElevationInfo)new ElevationInfo(elevation, _record)).ToList();

        private ElevationRecord Find(IElevationInfo elevationInfo) =>
            elevationInfo == null ? null : _record.Elevations.FirstOrDefault(elevation => elevation.Guid == elevationInfo.Guid);

        /// <summary>A new elevation, not finished until its input of elements is done.</summary>
        public ICoreInfoResult<IElevationInfo> CreateChild() =>
            new InfoResult<IElevationInfo>(new ElevationInfo(_database.AddElevation(_project, _record, 1), _record));

        public ICoreObjectResult<IElevation> GetChild(IElevationInfo elevationInfo)
        {
            var elevation = Find(elevationInfo);
            return new ObjectResult<IElevation>(elevation == null ? null : new ElevationUi(_database, _project, _record, elevation));
        }

        /// <summary>Moves the elevation to the recycle bin.</summary>
        public ICoreResult DeleteChild(IElevationInfo elevationInfo)
        {
            var elevation = Find(elevationInfo);
            if (elevation == null || elevation.IsLocked)
            {
                return new CoreResult(OperationCode.Fail);
            }
            elevation.IsDeleted = true;
            _database.Save();
            return new CoreResult(OperationCode.Success);
        }

        public ICoreResult RestoreChild(IElevationInfo elevationInfo)
        {
            var elevation = Find(elevationInfo);
            if (elevation == null || !elevation.IsDeleted)
            {
                return new CoreResult(OperationCode.Fail);
            }
            elevation.IsDeleted = false;
            _database.Save();
            return new CoreResult(OperationCode.Success);
        }

        /// <summary>Removes the elevation for good.</summary>
        public ICoreResult ForceDeleteChild(IElevationInfo elevationInfo)
        {
            var elevation = Find(elevationInfo);
            if (elevation == null)
            {
                return new CoreResult(OperationCode.Fail);
            }
            _record.Elevations.Remove(elevation);
            _database.Save();
            return new CoreResult(OperationCode.Success);
        }

        public IOperationInfo CanCopyFrom(IElevationInfo elevationInfo)
        {
            var source = elevationInfo == null ? null : _database.FindElevation(elevationInfo.Guid, out _, out _);
            return OperationInfo.Check(
                (source == null, 0, "The elevation does not exist."),
                (source?.IsDeleted == true, 0, "The elevation is in the recycle bin."));
        }

        /// <summary>The copy dialog: copies the elevation into this phase with ELEVATION_AMOUNT instances.</summary>
        public ICoreInfoResult<IElevationInfo> CopyFrom(IElevationInfo elevationInfo, Dictionary<string, object> parameters)
        {
            var source = elevationInfo == null ? null : _database.FindElevation(elevationInfo.Guid, out _, out _);
            if (source == null || !CanCopyFrom(elevationInfo).CanExecute)
            {
                return new InfoResult<IElevationInfo>(null);
            }
            var amount = parameters != null && parameters.TryGetValue("ELEVATION_AMOUNT", out var value) && value is int count ? count : source.Instances.Count;
            var copy = _database.CopyElevation(source, _project, _record, null, amount);
            return new InfoResult<IElevationInfo>(new ElevationInfo(copy, _record));
        }

        public ICoreResult Refresh() => new CoreResult(OperationCode.Success);

        public void Dispose()
        {
        }
    }

    internal sealed class ElevationUi : IElevationUi
    {
        private readonly LogiKalDatabase _database;
        private readonly ProjectRecord _project;
        private readonly PhaseRecord _phase;
        private readonly ElevationRecord _record;
        private IntPtr _applicationHandle;

        public ElevationUi(LogiKalDatabase database, ProjectRecord project, PhaseRecord phase, ElevationRecord record)
        {
            _database = database;
            _project = project;
            _phase = phase;
            _record = record;
        }

        public static ElevationUi Find(LogiKalDatabase database, ProjectRecord project, Guid elevationGuid)
        {
            var record = LogiKalDatabase.FindElevation(project, elevationGuid, out var phase);
            return record == null ? null : new ElevationUi(database, project, phase, record);
        }

        public Guid Id => _record.Guid;
        public IElevationInfo Info => new ElevationInfo(_record, _phase);
        public IPhase Parent => new PhaseUi(_database, _project, _phase);

        public IReadOnlyList<IElevationInstanceInfo> ChildrenInfos =>
            _record.Instances.Select(instance => (IElevationInstanceInfo)new InstanceInfo(instance)).ToList();

        private void Changed()
        {
            LogiKalDatabase.NewVersion(_record);
            _project.CurrentElevationGuid = _record.Guid;
            _database.Save();
        }

        public IOperationInfo CanEdit(string key, object value)
        {
            bool validValue;
            switch (key)
            {
                case "ELEVATION_ALTERNATIVE":
                    validValue = value is bool;
                    break;
                case "ELEVATION_ELEMENTTYPE":
                    validValue = value is int type && type >= 0;
                    break;
                case "ELEVATION_AMOUNT":
                    validValue = value is int amount && amount >= 1;
                    break;
                default:
                    validValue = false;
                    break;
            }
            return OperationInfo.Check(
                (!validValue, 0, $"The value '{value}' can't be set for '{key}'."),
                (_record.IsLocked, Restriction.ElevationIsLocked, "The elevation is locked."),
                (_record.IsDeleted, 0, "The elevation is in the recycle bin."));
        }

        public ICoreResult Edit(string key, object value)
        {
            if (!CanEdit(key, value).CanExecute)
            {
                return new CoreResult(OperationCode.Fail);
            }
            switch (key)
            {
                case "ELEVATION_ALTERNATIVE":
                    _record.IsAlternative = (bool)value;
                    break;
                case "ELEVATION_ELEMENTTYPE":
                    _record.ElementType = (int)value;
                    break;
                case "ELEVATION_AMOUNT":
                    LogiKalDatabase.SetAmount(_record, (int)value);
                    break;
            }
            Changed();
            return new CoreResult(OperationCode.Success);
        }

        public ICoreInfoResult<IElevationInfo> Refresh() => new InfoResult<IElevationInfo>(Info);

        public ICoreInfosResult<IElevationInstanceInfo> CreateChildren(int count)
        {
            var created = new List<IElevationInstanceInfo>();
            for (var i = 0; i < count; i++)
            {
                var instance = LogiKalDatabase.NewInstance();
                _record.Instances.Add(instance);
                created.Add(new InstanceInfo(instance));
            }
            Changed();
            return new InfosResult<IElevationInstanceInfo>(created);
        }

        public ICoreResult DeleteChildren(IEnumerable<IElevationInstanceInfo> instanceInfos)
        {
            var guids = instanceInfos.Select(info => info.Guid).ToList();
            var removed = _record.Instances.RemoveAll(instance => guids.Contains(instance.Guid) && string.IsNullOrEmpty(instance.AssignedFabricationLot));
            Changed();
            return new CoreResult(CoreResult.From(removed == guids.Count));
        }

        /// <summary>Instances assigned to a fabrication lot can't be deleted.</summary>
        public IOperationInfo CanDeleteChild(IElevationInstanceInfo instanceInfo)
        {
            var instance = instanceInfo == null ? null : _record.Instances.FirstOrDefault(item => item.Guid == instanceInfo.Guid);
            return OperationInfo.Check(
                (instance == null, 0, "The instance does not exist."),
                (!string.IsNullOrEmpty(instance?.AssignedFabricationLot), 0, "The instance is assigned to a fabrication lot."));
        }

        public IOperationInfo CanCreateChild() => OperationInfo.Check(
            (_record.IsLocked, Restriction.ElevationIsLocked, "The elevation is locked."),
            (_record.IsDeleted, 0, "The elevation is in the recycle bin."));

        /// <summary>Draws the finished elevation (FORMAT png, jpeg or bmp; WIDTH; HEIGHT; SHOW_DIMENSIONS).</summary>
        public IStreamResult GetThumbnail(Dictionary<string, object> parameters)
        {
            int Number(string key, int fallback) => parameters != null && parameters.TryGetValue(key, out var value) && value is int number ? number : fallback;

            if (!_record.IsFinished)
            {
                return new StreamResult(null);
            }
            var format = (parameters != null && parameters.TryGetValue("FORMAT", out var formatValue) ? formatValue as string : null) ?? "png";
            var imageFormat = format.Equals("jpeg", StringComparison.OrdinalIgnoreCase) ? ImageFormat.Jpeg
                : format.Equals("bmp", StringComparison.OrdinalIgnoreCase) ? ImageFormat.Bmp
                : ImageFormat.Png;
            var withDimensions = parameters != null && parameters.TryGetValue("SHOW_DIMENSIONS", out var dimensions) && dimensions is bool show && show;
            return new StreamResult(ElevationPicture.Raster(_record, Number("WIDTH", 200), Number("HEIGHT", 200), withDimensions, imageFormat));
        }

        public IOperationInfo CanShow() => OperationInfo.Check(
            (_record.IsLocked, Restriction.ElevationIsLocked, "The elevation is locked."),
            (_record.IsDeleted, 0, "The elevation is in the recycle bin."));

        public IDisposable SetApplicationHandle(IntPtr applicationHandle)
        {
            _applicationHandle = applicationHandle;
            return new Scope(() => _applicationHandle = IntPtr.Zero);
        }

        /// <summary>Opens the input of elements; it needs the application window as its parent.</summary>
        public ISynchronizedOperationResult BeginShow() =>
            new SynchronizedOperation(_applicationHandle == IntPtr.Zero || !CanShow().CanExecute ? null : this);

        /// <summary>The input of elements is done: the elevation is finished in a new version.</summary>
        public ICoreResult EndShow(ISynchronizedOperation synchronizedOperation)
        {
            if (!(synchronizedOperation is SynchronizedOperation operation) || operation.Elevation != this)
            {
                return new CoreResult(OperationCode.Fail);
            }
            _record.IsFinished = true;
            Changed();
            return new CoreResult(OperationCode.Success);
        }

        public void Dispose()
        {
        }
    }

    #endregion
}
