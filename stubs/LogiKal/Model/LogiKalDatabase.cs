// Stand-in for the LogiKal program (not the real LogiKal): its project database. It keeps the
// projects, phases, elevations and instances it is given in <api path>\LogiKalStandIn.xml, so the
// data lives on from one connector session to the next like in the real program.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace LogiKal.StandIn.Model
{
    internal sealed class LogiKalDatabase
    {
        public const string StoreFileName = "LogiKalStandIn.xml";

        /// <summary>The program mode the BIM connector logs in with.</summary>
        public const string BimProgramMode = "BIM";

        private static readonly Dictionary<string, LogiKalDatabase> OpenDatabases =
            new Dictionary<string, LogiKalDatabase>(StringComparer.OrdinalIgnoreCase);

        private readonly string _storePath;
        private readonly StoreRecord _store;

        private LogiKalDatabase(string apiPath)
        {
            ApiPath = apiPath;
            _storePath = Path.Combine(apiPath, StoreFileName);
            _store = Load(_storePath) ?? new StoreRecord();
        }

        public string ApiPath { get; }

        public IReadOnlyList<ProjectRecord> Projects => _store.Projects;

        /// <summary>
        /// Opens the database of the program installed in <paramref name="apiPath"/>; the same
        /// folder gives the same database within one process.
        /// </summary>
        public static LogiKalDatabase Open(string apiPath)
        {
            if (apiPath == null) throw new ArgumentNullException(nameof(apiPath));
            if (!Directory.Exists(apiPath)) throw new DirectoryNotFoundException(apiPath);

            var key = Path.GetFullPath(apiPath);
            lock (OpenDatabases)
            {
                if (!OpenDatabases.TryGetValue(key, out var database))
                {
                    database = new LogiKalDatabase(key);
                    OpenDatabases.Add(key, database);
                }
                return database;
            }
        }

        public static bool IsKnownProgramMode(string programMode)
        {
            return string.Equals(programMode, BimProgramMode, StringComparison.OrdinalIgnoreCase);
        }

        #region projects

        /// <summary>The project the user worked with last; the selection dialogs offer it.</summary>
        public ProjectRecord CurrentProject
        {
            get => FindProject(_store.CurrentProjectGuid);
            set
            {
                _store.CurrentProjectGuid = value?.Guid ?? Guid.Empty;
                Save();
            }
        }

        public ProjectRecord CreateProject()
        {
            var number = _store.Projects.Count + 1;
            var project = new ProjectRecord
            {
                Guid = Guid.NewGuid(),
                Name = "Project " + number.ToString(CultureInfo.InvariantCulture),
                PersonInCharge = Environment.UserName,
                QuotationNumber = string.Empty,
                JobNumber = string.Empty
            };
            project.Phases.Add(new PhaseRecord { Guid = Guid.NewGuid(), Name = "Phase 1" });
            _store.Projects.Add(project);
            _store.CurrentProjectGuid = project.Guid;
            Save();
            return project;
        }

        public ProjectRecord FindProject(Guid projectGuid)
        {
            return _store.Projects.FirstOrDefault(project => project.Guid == projectGuid);
        }

        public ProjectRecord FindProjectOfElevation(Guid elevationGuid)
        {
            return FindElevation(elevationGuid, out var project, out _) != null ? project : null;
        }

        /// <summary>
        /// Finds or creates the project that belongs to a Revit document (by its unique id).
        /// </summary>
        public ProjectRecord GetRevitProject(string revitDocumentId, string documentName)
        {
            var project = string.IsNullOrEmpty(revitDocumentId)
                ? null
                : _store.Projects.FirstOrDefault(item => item.RevitDocumentId == revitDocumentId);
            if (project == null)
            {
                project = CreateProject();
                project.RevitDocumentId = revitDocumentId;
                if (!string.IsNullOrEmpty(documentName))
                {
                    project.Name = documentName;
                }
            }
            _store.CurrentProjectGuid = project.Guid;
            Save();
            return project;
        }

        #endregion

        #region phases and elevations

        public PhaseRecord AddPhase(ProjectRecord project)
        {
            var phase = new PhaseRecord
            {
                Guid = Guid.NewGuid(),
                Name = "Phase " + (project.Phases.Count + 1).ToString(CultureInfo.InvariantCulture)
            };
            project.Phases.Add(phase);
            Save();
            return phase;
        }

        public PhaseRecord FirstPhase(ProjectRecord project)
        {
            return project.Phases.FirstOrDefault() ?? AddPhase(project);
        }

        public static PhaseRecord FindPhase(ProjectRecord project, Guid phaseGuid)
        {
            return project?.Phases.FirstOrDefault(phase => phase.Guid == phaseGuid);
        }

        public ElevationRecord FindElevation(Guid elevationGuid, out ProjectRecord project, out PhaseRecord phase)
        {
            foreach (var currentProject in _store.Projects)
            {
                foreach (var currentPhase in currentProject.Phases)
                {
                    var elevation = currentPhase.Elevations.FirstOrDefault(item => item.Guid == elevationGuid);
                    if (elevation != null)
                    {
                        project = currentProject;
                        phase = currentPhase;
                        return elevation;
                    }
                }
            }

            project = null;
            phase = null;
            return null;
        }

        public static ElevationRecord FindElevation(ProjectRecord project, Guid elevationGuid, out PhaseRecord phase)
        {
            phase = project?.Phases.FirstOrDefault(item => item.Elevations.Any(elevation => elevation.Guid == elevationGuid));
            return phase?.Elevations.First(elevation => elevation.Guid == elevationGuid);
        }

        public static IEnumerable<ElevationRecord> AllElevations(ProjectRecord project)
        {
            return project.Phases.SelectMany(phase => phase.Elevations);
        }

        /// <summary>
        /// Adds a new, not yet finished elevation with one instance and the next free position
        /// number of the project.
        /// </summary>
        public ElevationRecord AddElevation(ProjectRecord project, PhaseRecord phase, int elementType)
        {
            var elevation = new ElevationRecord
            {
                Guid = Guid.NewGuid(),
                VersionGuid = Guid.NewGuid(),
                Number = NextElevationNumber(project),
                ElementType = elementType,
                System = string.Empty,
                AutomaticDescription = string.Empty,
                ModelDescription = string.Empty,
                ShortDescription = string.Empty
            };
            elevation.Instances.Add(NewInstance());
            phase.Elevations.Add(elevation);
            project.CurrentElevationGuid = elevation.Guid;
            _store.CurrentProjectGuid = project.Guid;
            Save();
            return elevation;
        }

        /// <summary>
        /// Copies an elevation into a phase with the given number and amount of instances.
        /// </summary>
        public ElevationRecord CopyElevation(ElevationRecord source, ProjectRecord targetProject, PhaseRecord targetPhase,
            string number, int amount)
        {
            var copy = new ElevationRecord
            {
                Guid = Guid.NewGuid(),
                VersionGuid = Guid.NewGuid(),
                Number = string.IsNullOrEmpty(number) ? NextElevationNumber(targetProject) : number,
                ElementType = source.ElementType,
                ElementPriceListSourceGuid = source.ElementPriceListSourceGuid,
                System = source.System,
                Width = source.Width,
                Height = source.Height,
                UValue = source.UValue,
                AutomaticDescription = source.AutomaticDescription,
                ModelDescription = source.ModelDescription,
                ShortDescription = source.ShortDescription,
                IsAlternative = source.IsAlternative,
                IsFinished = source.IsFinished,
                RevitId = source.RevitId
            };
            for (var i = 0; i < Math.Max(1, amount); i++)
            {
                copy.Instances.Add(NewInstance());
            }
            targetPhase.Elevations.Add(copy);
            targetProject.CurrentElevationGuid = copy.Guid;
            _store.CurrentProjectGuid = targetProject.Guid;
            Save();
            return copy;
        }

        /// <summary>
        /// Sets the number of instances: missing ones are added at the end, surplus ones removed
        /// from the end.
        /// </summary>
        public static void SetAmount(ElevationRecord elevation, int amount)
        {
            while (elevation.Instances.Count < amount)
            {
                elevation.Instances.Add(NewInstance());
            }
            while (elevation.Instances.Count > amount && elevation.Instances.Count > 0)
            {
                elevation.Instances.RemoveAt(elevation.Instances.Count - 1);
            }
        }

        public static InstanceRecord NewInstance()
        {
            return new InstanceRecord
            {
                Guid = Guid.NewGuid(),
                Description = string.Empty,
                LocationInObject = string.Empty,
                AssignedFabricationLot = string.Empty
            };
        }

        /// <summary>Every change of an elevation gives it a new version.</summary>
        public static void NewVersion(ElevationRecord elevation)
        {
            elevation.VersionGuid = Guid.NewGuid();
        }

        private static string NextElevationNumber(ProjectRecord project)
        {
            var highest = AllElevations(project)
                .Select(elevation => int.TryParse(elevation.Number, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : 0)
                .DefaultIfEmpty(0)
                .Max();
            return (highest + 1).ToString(CultureInfo.InvariantCulture);
        }

        #endregion

        #region exchange

        /// <summary>
        /// Imports the elevations of a B2L file into the first phase of the project. They come in
        /// unfinished: the input of elements has to complete them.
        /// </summary>
        public IReadOnlyList<ElevationRecord> ImportB2L(ProjectRecord project, byte[] content, out string message)
        {
            if (!B2LFile.TryRead(content, out var b2LElevations, out message))
            {
                return Array.Empty<ElevationRecord>();
            }

            var phase = FirstPhase(project);
            var imported = new List<ElevationRecord>();
            foreach (var b2LElevation in b2LElevations)
            {
                var elevation = new ElevationRecord
                {
                    Guid = Guid.NewGuid(),
                    VersionGuid = Guid.NewGuid(),
                    Number = string.IsNullOrEmpty(b2LElevation.Name) ? NextElevationNumber(project) : b2LElevation.Name,
                    ElementType = 17,
                    System = string.Empty,
                    Width = b2LElevation.Width,
                    Height = b2LElevation.Height,
                    AutomaticDescription = string.Empty,
                    ModelDescription = b2LElevation.FamilyType ?? string.Empty,
                    ShortDescription = b2LElevation.TypeMark ?? string.Empty,
                    RevitId = b2LElevation.RevitId
                };
                foreach (var b2LInstance in b2LElevation.Instances)
                {
                    var instance = NewInstance();
                    instance.Description = b2LInstance.Mark ?? string.Empty;
                    instance.LocationInObject = b2LInstance.LevelName ?? string.Empty;
                    elevation.Instances.Add(instance);
                }
                if (elevation.Instances.Count == 0)
                {
                    elevation.Instances.Add(NewInstance());
                }
                phase.Elevations.Add(elevation);
                project.CurrentElevationGuid = elevation.Guid;
                imported.Add(elevation);
            }
            _store.CurrentProjectGuid = project.Guid;
            Save();
            return imported;
        }

        public byte[] ExportL2B(ProjectRecord project, IReadOnlyList<ElevationRecord> elevations)
        {
            return L2BFile.Write(project, elevations, typeof(LogiKalDatabase).Assembly.GetName().Version);
        }

        #endregion

        #region storage

        private static StoreRecord Load(string storePath)
        {
            if (!File.Exists(storePath))
            {
                return null;
            }

            using (var stream = File.OpenRead(storePath))
            {
                return (StoreRecord)new DataContractSerializer(typeof(StoreRecord)).ReadObject(stream);
            }
        }

        public void Save()
        {
            var temporaryPath = _storePath + ".tmp";
            using (var stream = File.Create(temporaryPath))
            {
                new DataContractSerializer(typeof(StoreRecord)).WriteObject(stream, _store);
            }
            if (File.Exists(_storePath))
            {
                File.Delete(_storePath);
            }
            File.Move(temporaryPath, _storePath);
        }

        #endregion
    }
}
