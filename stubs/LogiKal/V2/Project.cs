// Stand-in for the LogiKal API V2 (Orgadata.LogiDll), not the real library: a project with its
// input of elements, copy, import (B2L) and export (L2B).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Xml.Linq;
using LogiKal.StandIn.Model;
using Orgadata.LogiDll.API.V2.Api;
using ElevationData = Orgadata.LogiDll.API.V2.Api.Wrapper.ElevationData;
using ProjectData = Orgadata.LogiDll.API.V2.Api.Wrapper.ProjectData;

namespace Orgadata.LogiDll.API.V2
{
    public sealed class LogiDllProject : IDisposable
    {
        /// <summary>Type of element of the elevations the element price list (LV) makes.</summary>
        private const int ElementPriceListType = 15;

        internal LogiDllProject(LogiKalDatabase database, ProjectRecord record)
        {
            Database = database;
            Record = record;
        }

        internal LogiKalDatabase Database { get; }
        internal ProjectRecord Record { get; }

        /// <summary>The elevation XML a Revit project was opened with (obsolete XML import).</summary>
        internal XDocument RevitXml { get; set; }

        internal ElevationRecord FindElevation(string elevationGuid)
        {
            return ApiSession.TryParseGuid(elevationGuid, out var guid)
                ? LogiKalDatabase.FindElevation(Record, guid, out _)
                : null;
        }

        public ProjectData GetProjectData() => new ProjectData(Record);

        public B2LImporter GetB2LImporter() => new B2LImporter(this);

        public L2BExporter GetL2BExporter() => new L2BExporter(this);

        /// <summary>Input of elements for a new elevation of the given type of element.</summary>
        public LogiDllInputOfElements NewElevation(int typeOfElement)
        {
            return typeOfElement < 0 ? null : new LogiDllInputOfElements(this, typeOfElement, null);
        }

        /// <summary>Input of elements for an elevation in the given version.</summary>
        public LogiDllInputOfElements SetElevation(string elevationGuid, string versionGuid)
        {
            var elevation = FindElevation(elevationGuid);
            if (elevation == null || !ApiSession.TryParseGuid(versionGuid, out var version) || version != elevation.VersionGuid)
            {
                return null;
            }
            return new LogiDllInputOfElements(this, elevation.ElementType, elevation);
        }

        public ElevationData GetCurrentElevationData(string elevationGuid)
        {
            var elevation = FindElevation(elevationGuid);
            return elevation == null ? null : new ElevationData(Database, elevation.Guid);
        }

        /// <summary>The elevation dialog of the project: offers the project's elevation worked with last.</summary>
        public ElevationData GetElevationData()
        {
            var elevation = LogiKalDatabase.FindElevation(Record, Record.CurrentElevationGuid, out _);
            return elevation == null ? null : new ElevationData(Database, elevation.Guid);
        }

        /// <summary>Moves the elevation, in the given version, to the recycle bin.</summary>
        public bool DeleteElevation(string elevationGuid, string versionGuid)
        {
            var elevation = FindElevation(elevationGuid);
            if (elevation == null || elevation.IsDeleted || elevation.IsLocked
                || !ApiSession.TryParseGuid(versionGuid, out var version) || version != elevation.VersionGuid)
            {
                return false;
            }
            elevation.IsDeleted = true;
            Database.Save();
            return true;
        }

        public bool RestoreElevation(string elevationGuid)
        {
            var elevation = FindElevation(elevationGuid);
            if (elevation == null || !elevation.IsDeleted)
            {
                return false;
            }
            elevation.IsDeleted = false;
            Database.Save();
            return true;
        }

        public LogiDllCopyToProjectParameters CreateParametersForCopy() => new LogiDllCopyToProjectParameters();

        /// <summary>Copies the source elevation of this project into the target project.</summary>
        public ElevationData CopyToProject(LogiDllCopyToProjectParameters parameters)
        {
            if (parameters == null) throw new ArgumentNullException(nameof(parameters));

            var source = FindElevation(parameters.SourceElevationGuid);
            var target = parameters.ToProject;
            if (source == null || target == null || parameters.ElevationAmount < 1)
            {
                return null;
            }

            var copy = Database.CopyElevation(source, target.Record, Database.FirstPhase(target.Record),
                parameters.ElevationNo, parameters.ElevationAmount);
            return new ElevationData(Database, copy.Guid);
        }

        internal static bool IsElementPriceList(int typeOfElement) => typeOfElement == ElementPriceListType;

        public void Dispose()
        {
        }
    }

    public sealed class LogiDllInputOfElements : IDisposable
    {
        private const int CreateCode = 1;
        private const int UpdateCode = 3;
        private const int EditCode = 645;
        private const int EditElementPriceListCode = 666;

        private readonly LogiDllProject _project;
        private readonly int _typeOfElement;
        private readonly ElevationRecord _elevation;
        private readonly Guid _version;
        private readonly Dictionary<string, string> _parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<InstanceRecord> _addedInstances = new List<InstanceRecord>();
        private readonly List<Guid> _deletedInstances = new List<Guid>();
        private bool? _alternative;
        private string _revitId;
        private ElevationRecord _result;

        internal LogiDllInputOfElements(LogiDllProject project, int typeOfElement, ElevationRecord elevation)
        {
            _project = project;
            _typeOfElement = typeOfElement;
            _elevation = elevation;
            _version = elevation?.VersionGuid ?? Guid.Empty;
        }

        public void SetRevitId(string revitId) => _revitId = revitId;

        public void AddParameter(string name, string value) => _parameters[name] = value;

        public void SetElevationAlternative(bool alternative) => _alternative = alternative;

        /// <summary>Adds an instance with the next update; gives its Guid as a string the caller frees.</summary>
        public IntPtr AddInstance()
        {
            var instance = LogiKalDatabase.NewInstance();
            _addedInstances.Add(instance);
            return ApiSession.ToPtr(instance.Guid.ToString("B"));
        }

        /// <summary>Deletes an instance with the next update; instances in a fabrication lot stay.</summary>
        public bool DeleteInstance(string instanceGuid)
        {
            if (_elevation == null || !ApiSession.TryParseGuid(instanceGuid, out var guid))
            {
                return false;
            }
            var instance = _elevation.Instances.FirstOrDefault(item => item.Guid == guid);
            if (instance == null || !string.IsNullOrEmpty(instance.AssignedFabricationLot) || _deletedInstances.Contains(guid))
            {
                return false;
            }
            _deletedInstances.Add(guid);
            return true;
        }

        /// <summary>
        /// Runs the input of elements: create (1) makes the new elevation, update (3) applies the
        /// alternative flag and the added and deleted instances, edit (645, 666 for element price
        /// list elevations) is the finished dialog. Each run gives the elevation a new version.
        /// </summary>
        public bool Execute(int code)
        {
            var database = _project.Database;
            if (_elevation == null)
            {
                if (code != CreateCode)
                {
                    return false;
                }
                var phase = database.FirstPhase(_project.Record);
                var created = database.AddElevation(_project.Record, phase, _typeOfElement);
                created.RevitId = _revitId;
                if (LogiDllProject.IsElementPriceList(_typeOfElement))
                {
                    created.ElementPriceListSourceGuid = Guid.NewGuid();
                }
                ApplyRevitXml(created);
                created.IsFinished = true;
                _result = created;
                database.Save();
                return true;
            }

            if (_elevation.IsLocked || _elevation.VersionGuid != _version)
            {
                return false;
            }

            switch (code)
            {
                case UpdateCode:
                    if (_elevation.Instances.Count + _addedInstances.Count - _deletedInstances.Count < 1)
                    {
                        return false;
                    }
                    if (_alternative.HasValue)
                    {
                        _elevation.IsAlternative = _alternative.Value;
                    }
                    _elevation.Instances.RemoveAll(instance => _deletedInstances.Contains(instance.Guid));
                    _elevation.Instances.AddRange(_addedInstances);
                    break;
                case EditCode when _elevation.ElementPriceListSourceGuid == Guid.Empty:
                case EditElementPriceListCode when _elevation.ElementPriceListSourceGuid != Guid.Empty:
                    _elevation.IsFinished = true;
                    break;
                default:
                    return false;
            }

            LogiKalDatabase.NewVersion(_elevation);
            _project.Record.CurrentElevationGuid = _elevation.Guid;
            _result = _elevation;
            database.Save();
            return true;
        }

        /// <summary>
        /// An elevation created for a Revit element takes name, size and instances from the
        /// element's entry in the elevation XML.
        /// </summary>
        private void ApplyRevitXml(ElevationRecord elevation)
        {
            if (_project.RevitXml == null || !B2LFile.TryRead(_project.RevitXml, out var elevations, out _))
            {
                return;
            }
            var source = elevations.FirstOrDefault(item => item.RevitId == _revitId);
            if (source == null)
            {
                return;
            }
            elevation.Number = string.IsNullOrEmpty(source.Name) ? elevation.Number : source.Name;
            elevation.Width = source.Width;
            elevation.Height = source.Height;
            elevation.ModelDescription = source.FamilyType ?? string.Empty;
            if (source.Instances.Count > 0)
            {
                elevation.Instances.Clear();
                foreach (var b2LInstance in source.Instances)
                {
                    var instance = LogiKalDatabase.NewInstance();
                    instance.Description = b2LInstance.Mark ?? string.Empty;
                    instance.LocationInObject = b2LInstance.LevelName ?? string.Empty;
                    elevation.Instances.Add(instance);
                }
            }
        }

        /// <summary>
        /// Gives Guid and version of the elevation the last run left current. The given buffers are
        /// replaced by strings the caller frees.
        /// </summary>
        public bool GetCurrentElevationGuids(ref IntPtr elevationGuid, ref IntPtr versionGuid)
        {
            if (_result == null)
            {
                return false;
            }
            ReplaceString(ref elevationGuid, _result.Guid.ToString("B"));
            ReplaceString(ref versionGuid, _result.VersionGuid.ToString("B"));
            return true;
        }

        private static void ReplaceString(ref IntPtr buffer, string value)
        {
            if (buffer != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(buffer);
            }
            buffer = ApiSession.ToPtr(value);
        }

        public void Dispose()
        {
        }
    }

    public sealed class LogiDllCopyToProjectParameters : IDisposable
    {
        internal string SourceElevationGuid { get; private set; }
        internal string ElevationNo { get; private set; }
        internal int ElevationAmount { get; private set; } = 1;
        internal LogiDllProject ToProject { get; private set; }

        public void SetSourceElevationGuid(string elevationGuid) => SourceElevationGuid = elevationGuid;

        public void SetElevationNo(string elevationNo) => ElevationNo = elevationNo;

        public void SetElevationAmount(int amount) => ElevationAmount = amount;

        public void SetToProject(LogiDllProject project) => ToProject = project;

        /// <summary>Only the copy dialog honours it, and the stand-in shows none.</summary>
        public void SetIsElevationAmountReadOnly(bool readOnly)
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Imports a B2L file into the project.</summary>
    public sealed class B2LImporter : IDisposable
    {
        private readonly LogiDllProject _project;
        private IReadOnlyList<ElevationRecord> _imported = Array.Empty<ElevationRecord>();

        internal B2LImporter(LogiDllProject project)
        {
            _project = project;
        }

        public bool ImportStream(IStream stream, out string message)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));

            var content = ComStream.ReadToEnd(stream);
            _imported = _project.Database.ImportB2L(_project.Record, content, out message);
            return _imported.Count != 0;
        }

        public int GetElevationDataListCount() => _imported.Count;

        public bool GetElevationData(int index, ref IElevationData elevationData)
        {
            if (index < 0 || index >= _imported.Count)
            {
                return false;
            }
            elevationData = new ElevationHandle(_project.Database, _imported[index].Guid);
            return true;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Exports elevations of the project to an L2B file in the temporary folder.</summary>
    public sealed class L2BExporter : IDisposable
    {
        private readonly LogiDllProject _project;
        private readonly List<ElevationRecord> _elevations = new List<ElevationRecord>();

        internal L2BExporter(LogiDllProject project)
        {
            _project = project;
        }

        /// <summary>Only finished, unlocked elevations of the project that are not in the recycle bin go in.</summary>
        public bool AddElevation(Guid elevationGuid)
        {
            var elevation = LogiKalDatabase.FindElevation(_project.Record, elevationGuid, out _);
            if (elevation == null || !elevation.IsFinished || elevation.IsLocked || elevation.IsDeleted)
            {
                return false;
            }
            if (!_elevations.Contains(elevation))
            {
                _elevations.Add(elevation);
            }
            return true;
        }

        public bool GetExport(ref string fileName, ref string message)
        {
            if (_elevations.Count == 0)
            {
                message = "No elevation has been added to the export.";
                return false;
            }

            var content = _project.Database.ExportL2B(_project.Record, _elevations);
            fileName = Path.Combine(Path.GetTempPath(), "LogiKal_" + Guid.NewGuid().ToString("N") + ".L2B");
            File.WriteAllBytes(fileName, content);
            message = null;
            return true;
        }

        public void Dispose()
        {
        }
    }
}
