// Stand-in for the LogiKal API V3 (Telmelia.Lk.Api, "LogiKal 12"), not the real library: the
// types the connector calls. The program behind them is LogiKal.StandIn.V3.
using System;
using System.Collections.Generic;
using System.IO;
using Telmelia.Lk.Api.Client.Core;
using Telmelia.Lk.Api.Shared;

namespace Telmelia.Lk.Api.Shared
{
    public enum OperationCode
    {
        Success,
        Fail,
        IncompatibleApp
    }

    /// <summary>Views a thumbnail can be drawn in.</summary>
    public enum View
    {
        BillOfMaterials
    }

    public interface INotifyingDisposable : IDisposable
    {
    }

    /// <summary>Why an operation can't run; Code is a LogiKal error number, 0 when it has none.</summary>
    public interface IRestriction
    {
        int Code { get; }
        string Reason { get; }
    }

    public interface IOperationInfo : IDisposable
    {
        bool CanExecute { get; }
        IReadOnlyList<IRestriction> Restrictions { get; }
    }

    public interface ICoreResult : IDisposable
    {
        OperationCode OperationCode { get; }
    }
}

namespace Telmelia.Lk.Api.Client.Core
{
    public interface ICoreObjectResult<out T> : ICoreResult
    {
        T CoreObject { get; }
    }

    public interface ICoreObjectHierarchyResult<out T> : ICoreObjectResult<T>
    {
    }

    public interface ICoreInfoResult<out T> : ICoreResult
    {
        T CoreInfo { get; }
    }

    public interface ICoreInfosResult<out T> : ICoreResult
    {
        IReadOnlyList<T> CoreInfos { get; }
    }

    public interface ICoreObjectListResult<out T> : ICoreResult
    {
        IEnumerable<ICoreObjectResult<T>> CoreObjectResults { get; }
    }

    public interface IStreamResult : ICoreResult
    {
        Stream Stream { get; }
    }

    public interface IImportProjectResult : ICoreResult
    {
        IReadOnlyList<IElevationInfo> ImportedElevations { get; }
    }

    public interface IProjectInfo
    {
        Guid Guid { get; }
        string Name { get; }
        string PersonInCharge { get; }
    }

    public interface IPhaseInfo
    {
        Guid Guid { get; }
        string Name { get; }
    }

    /// <summary>State of an elevation; Id 1 is finished.</summary>
    public interface IElevationState
    {
        int Id { get; }
    }

    public interface IElevationInfo
    {
        Guid Guid { get; }
        string Name { get; }
        IPhaseInfo ParentInfo { get; }
        IElevationState State { get; }
        int Amount { get; }
        bool IsStandardElevation();
        IStandardElevationInfo AsStandardElevation();
    }

    public interface IStandardElevationInfo
    {
        Guid Guid { get; }
        Guid VersionGuid { get; }
        string Name { get; }
        double Height { get; }
        double Width { get; }
        string UValue { get; }
        string SystemDescription { get; }
        string AutomaticDescription { get; }
        string ModelDescription { get; }
        string UserDescription { get; }
        bool IsAlternative { get; }
        bool IsInRecycleBin { get; }
    }

    public interface IElevationInstanceInfo
    {
        Guid Guid { get; }
        string Description { get; }
        string LocationInObject { get; }
        string AssignedFabricationLot { get; }
    }

    public interface IProject : INotifyingDisposable
    {
        Guid Id { get; }
        IProjectInfo Info { get; }
        ICoreObjectListResult<IPhase> GetChildren();
    }

    public interface IPhase : INotifyingDisposable
    {
        Guid Id { get; }
        IPhaseInfo Info { get; }
        IReadOnlyList<IElevationInfo> ChildrenInfos { get; }
        ICoreInfoResult<IElevationInfo> CreateChild();
        ICoreObjectResult<IElevation> GetChild(IElevationInfo elevationInfo);
        ICoreResult DeleteChild(IElevationInfo elevationInfo);
        ICoreResult RestoreChild(IElevationInfo elevationInfo);
        ICoreResult ForceDeleteChild(IElevationInfo elevationInfo);
    }

    public interface IElevation : INotifyingDisposable
    {
        Guid Id { get; }
        IElevationInfo Info { get; }
        IPhase Parent { get; }
        IReadOnlyList<IElevationInstanceInfo> ChildrenInfos { get; }
        IOperationInfo CanEdit(string key, object value);
        ICoreResult Edit(string key, object value);
        ICoreInfoResult<IElevationInfo> Refresh();
        ICoreInfosResult<IElevationInstanceInfo> CreateChildren(int count);
        ICoreResult DeleteChildren(IEnumerable<IElevationInstanceInfo> instanceInfos);
        IOperationInfo CanDeleteChild(IElevationInstanceInfo instanceInfo);
        IOperationInfo CanCreateChild();
        IStreamResult GetThumbnail(Dictionary<string, object> parameters);
    }
}

namespace Telmelia.Lk.Api.Client.Ui
{
    public interface IServiceProxyUiResult
    {
        IServiceProxyUi ServiceProxyUi { get; }
    }

    public interface IServiceProxyUi : IDisposable
    {
        void Start();
        void Stop();
        ICoreObjectResult<ILoginScopeUi> Login(Dictionary<string, object> parameters);
    }

    public interface ILoginScopeUi
    {
        void Logout();
        ICoreObjectHierarchyResult<IProjectUi> CreateProject();
        ICoreObjectHierarchyResult<IProjectUi> SelectProject();
        ICoreObjectHierarchyResult<IProjectUi> GetProjectByGuid(Guid projectGuid);
        ICoreObjectHierarchyResult<IProjectUi> GetProjectFromElevation(Guid elevationGuid);
        IOperationInfo CanGetProjectByGuid(Guid projectGuid);
        IOperationInfo CanGetProjectFromElevation(Guid elevationGuid);
        ICoreObjectResult<IElevationUi> SelectElevation();
    }

    public interface IProjectUi : IProject
    {
        IProjectCenterUi Parent { get; }
        ICoreObjectResult<IElevationUi> SelectElevation();
        ICoreObjectResult<IPhaseUi> GetChild(IPhaseInfo phaseInfo);
        ICoreInfoResult<IPhaseInfo> CreateChild();
    }

    public interface IProjectCenterUi
    {
        IOperationInfo CanImportChild(Stream stream);
        ICoreResult ImportChild(Stream stream, Dictionary<string, object> parameters);
        IOperationInfo CanExportChild(IProjectInfo projectInfo, IReadOnlyCollection<IElevationInfo> elevationInfos, Dictionary<string, object> parameters);
        IStreamResult ExportChild(IProjectInfo projectInfo, IReadOnlyCollection<IElevationInfo> elevationInfos, Dictionary<string, object> parameters);
    }

    public interface IPhaseUi : IPhase
    {
        IOperationInfo CanCopyFrom(IElevationInfo elevationInfo);
        ICoreInfoResult<IElevationInfo> CopyFrom(IElevationInfo elevationInfo, Dictionary<string, object> parameters);
        ICoreResult Refresh();
    }

    public interface ISynchronizedOperation
    {
    }

    public interface ISynchronizedOperationResult : IDisposable
    {
        ISynchronizedOperation SynchronizedOperation { get; }
    }

    public interface IElevationUi : IElevation
    {
        IOperationInfo CanShow();
        IDisposable SetApplicationHandle(IntPtr applicationHandle);
        ISynchronizedOperationResult BeginShow();
        ICoreResult EndShow(ISynchronizedOperation synchronizedOperation);
    }

    public static class ServiceProxyUiFactory
    {
        /// <summary>
        /// Creates the proxy of the LogiKal program started by <paramref name="applicationPath"/>
        /// (WinStart.exe); its folder holds the program's data.
        /// </summary>
        public static IServiceProxyUiResult CreateServiceProxy(string applicationPath, string arguments)
        {
            if (applicationPath == null) throw new ArgumentNullException(nameof(applicationPath));
            return new LogiKal.StandIn.V3.ServiceProxyUiResult(new LogiKal.StandIn.V3.ServiceProxyUi(applicationPath));
        }
    }
}
