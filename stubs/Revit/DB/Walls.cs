// Stand-in for the Autodesk Revit API (not the real library): walls, wall types, curtain grids and levels.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Models levels, wall types, walls, curtain grids and project information as document
    /// elements; Level.Create and Wall.Create add what they build to the document, and a curtain
    /// grid finds its lines by scanning the document's elements for ones tied to its wall.
    /// </summary>
    public class Level : Element
    {
        internal Level(Document document, string name, double elevation) : base(document)
        {
            InitializeName(name);
            Elevation = elevation;
            Category = Category.GetCategory(document, BuiltInCategory.OST_Levels);
        }

        /// <summary>The height of the level in feet.</summary>
        public double Elevation { get; }

        /// <summary>
        /// This stub returns Elevation unchanged, whereas Revit measures ProjectElevation from the
        /// project origin whatever the level type's elevation base is, so the two can differ there.
        /// </summary>
        public double ProjectElevation => Elevation;

        internal static Level Create(Document document, double elevation)
        {
            if (document is null)
                throw new ArgumentNullException(nameof(document));

            var number = document.Elements.OfType<Level>().Count() + 1;
            var name = $"Level {number}";
            while (document.Elements.OfType<Level>().Any(level => level.Name == name))
                name = $"Level {++number}";

            var result = new Level(document, name, elevation);
            document.AddElement(result);
            return result;
        }
    }

    public class WallType : ElementType
    {
        internal WallType(Document document, string name, WallKind kind) : base(document)
        {
            InitializeName(name);
            Kind = kind;
            Category = Category.GetCategory(document, BuiltInCategory.OST_Walls);
        }

        public WallKind Kind { get; }

        public override string FamilyName => Kind == WallKind.Curtain ? "Curtain Wall" : "Basic Wall";
    }

    public class Wall : Element
    {
        private readonly ElementId _wallTypeId;

        private Wall(Document document, Curve curve, WallType wallType, Level level, double height, double offset) : base(document)
        {
            _wallTypeId = wallType.Id;
            Location = new LocationCurve(curve);
            LevelId = level.Id;
            Category = Category.GetCategory(document, BuiltInCategory.OST_Walls);
            InitializeName(wallType.Name);
            AddBuiltInParameter(BuiltInParameter.ALL_MODEL_MARK, "Mark", SpecTypeId.String.Text, GroupTypeId.IdentityData, StorageType.String);
            AddBuiltInParameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM, "Unconnected Height", SpecTypeId.Length, GroupTypeId.Constraints, StorageType.Double)
                .Initialize(height);
            AddBuiltInParameter(BuiltInParameter.WALL_BASE_OFFSET, "Base Offset", SpecTypeId.Length, GroupTypeId.Constraints, StorageType.Double)
                .Initialize(offset);
            CurtainGrid = wallType.Kind == WallKind.Curtain ? new CurtainGrid(this) : null;
        }

        /// <summary>
        /// This stub ignores flip and structural, whereas Revit uses them to flip the wall's
        /// orientation and to mark the wall as structural.
        /// </summary>
        public static Wall Create(Document document, Curve curve, ElementId wallTypeId, ElementId levelId, double height, double offset,
            bool flip, bool structural)
        {
            if (document is null)
                throw new ArgumentNullException(nameof(document));
            if (curve is null)
                throw new ArgumentNullException(nameof(curve));

            var wallType = document.GetElement(wallTypeId) as WallType ?? throw new Exceptions.ArgumentException("wallTypeId is no wall type.");
            var level = document.GetElement(levelId) as Level ?? throw new Exceptions.ArgumentException("levelId is no level.");
            var wall = new Wall(document, curve, wallType, level, height, offset);
            document.AddElement(wall);
            return wall;
        }

        public WallType WallType => (WallType)Document.GetElement(_wallTypeId);

        public override ElementId GetTypeId() => _wallTypeId;

        /// <summary>The grid of a curtain wall; null for other walls.</summary>
        public CurtainGrid CurtainGrid { get; }
    }

    /// <summary>The grid lines dividing a curtain wall into panels.</summary>
    public class CurtainGrid
    {
        private readonly Wall _wall;

        internal CurtainGrid(Wall wall)
        {
            _wall = wall;
        }

        public ICollection<ElementId> GetUGridLineIds() => GetLines(true);

        public ICollection<ElementId> GetVGridLineIds() => GetLines(false);

        private ICollection<ElementId> GetLines(bool isUGridLine) =>
            _wall.Document.Elements.OfType<CurtainGridLine>()
                .Where(line => ReferenceEquals(line.Wall, _wall) && line.IsUGridLine == isUGridLine)
                .Select(line => line.Id)
                .ToList();
    }

    public class CurtainGridLine : Element
    {
        internal CurtainGridLine(Wall wall, bool isUGridLine, Curve fullCurve) : base(wall.Document)
        {
            Wall = wall;
            IsUGridLine = isUGridLine;
            FullCurve = fullCurve;
            Category = Category.GetCategory(wall.Document, BuiltInCategory.OST_CurtainGrids);
            LevelId = wall.LevelId;
        }

        internal Wall Wall { get; }

        internal bool IsUGridLine { get; }

        public Curve FullCurve { get; }
    }

    /// <summary>Project data (name, number, client...) kept as parameters of one element.</summary>
    public class ProjectInfo : Element
    {
        internal ProjectInfo(Document document) : base(document)
        {
            InitializeName("Project Information");
            Category = Category.GetCategory(document, BuiltInCategory.OST_ProjectInformation);
            foreach (var name in new[]
                     {
                         "Project Name", "Project Number", "Project Address", "Author", "Building Name", "Client Name", "Project Issue Date",
                         "Organization Description", "Organization Name", "Project Status",
                     })
            {
                AddParameter(new InternalDefinition(name, SpecTypeId.String.Text, GroupTypeId.IdentityData, BuiltInParameter.INVALID, true),
                    StorageType.String, false, document.GetParameterId(name)).Initialize(string.Empty);
            }
        }

        public new string Name => Get("Project Name");
        public string Number => Get("Project Number");
        public string Address => Get("Project Address");
        public string Author => Get("Author");
        public string BuildingName => Get("Building Name");
        public string ClientName => Get("Client Name");
        public string IssueDate => Get("Project Issue Date");
        public string OrganizationDescription => Get("Organization Description");
        public string OrganizationName => Get("Organization Name");
        public string Status => Get("Project Status");

        private string Get(string name) => LookupParameter(name).AsString() ?? string.Empty;
    }
}
