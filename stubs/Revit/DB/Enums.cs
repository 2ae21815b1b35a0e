// Stand-in for the Autodesk Revit API (not the real library): the enumerations the plug-in and its family
// generation use. Only the values the callers name, plus the few the stand-in itself needs.
namespace Autodesk.Revit.DB
{
    public enum BuiltInCategory
    {
        OST_Walls = -2000011,
        OST_Windows = -2000014,
        OST_Doors = -2000023,
        OST_GenericModel = -2000151,
        OST_CurtainGrids = -2000320,
        OST_Levels = -2000240,
        OST_Views = -2000279,
        OST_Schedules = -2000573,
        OST_Callouts = -2000537,
        OST_ProjectInformation = -2003101,
        OST_Lines = -2000051,
    }

    public enum BuiltInParameter
    {
        INVALID = -1,
        WALL_USER_HEIGHT_PARAM = -1001301,
        WALL_BASE_OFFSET = -1001108,
        FAMILY_HOSTING_BEHAVIOR = -1002180,
        ALL_MODEL_MARK = -1001203,
        ALL_MODEL_TYPE_MARK = -1010108,
        INSTANCE_SILL_HEIGHT_PARAM = -1001364,
        FAMILY_WIDTH_PARAM = -1001306,
        FAMILY_HEIGHT_PARAM = -1001307,
    }

    /// <summary>What a family is hosted by; it comes with the family template.</summary>
    public enum FamilyHostingBehavior
    {
        None = 0,
        Wall = 1,
        Floor = 2,
        Ceiling = 3,
        Roof = 4,
        Face = 5,
    }

    public enum ViewType
    {
        FloorPlan = 1,
        CeilingPlan = 2,
        Elevation = 3,
        ThreeD = 4,
        Schedule = 5,
        DrawingSheet = 6,
        ProjectBrowser = 7,
        Report = 8,
        DraftingView = 10,
        Legend = 11,
        EngineeringPlan = 115,
        Section = 117,
        Detail = 118,
    }

    /// <summary>The family of a view type (<see cref="ViewFamilyType"/>).</summary>
    public enum ViewFamily
    {
        ThreeDimensional = 102,
        FloorPlan = 109,
        CeilingPlan = 110,
        Elevation = 113,
        Section = 114,
        Detail = 115,
        Drafting = 117,
        Schedule = 120,
    }

    public enum StorageType
    {
        Integer = 1,
        Double = 2,
        String = 3,
        ElementId = 4,
    }

    /// <summary>The unit system a document displays values in.</summary>
    public enum DisplayUnit
    {
        IMPERIAL = 1,
        METRIC = 2,
    }

    public enum UnitSystem
    {
        Imperial = 0,
        Metric = 1,
    }

    public enum WallKind
    {
        Basic = 0,
        Curtain = 1,
    }

    public enum TransactionStatus
    {
        Uninitialized = 0,
        Started = 1,
        RolledBack = 2,
        Committed = 3,
    }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType
    {
        NonStructural = 0,
    }
}
