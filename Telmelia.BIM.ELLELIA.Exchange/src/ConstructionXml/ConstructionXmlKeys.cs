/*
 * Holds the element and attribute names shared by construction XML readers and writers, so both
 * sides look up the same strings. Most constants take their value from nameof, so each string
 * equals its identifier; the few literal values are spelled differently from their identifiers.
 * XML names compare case-sensitively, so a key that differs from the file by one letter matches
 * nothing.
 */
namespace Telmelia.BIM.ELLELIA.Exchange.ConstructionXml;

/// <summary>
///     ConstructionXmlKeys
/// </summary>
public static class ConstructionXmlKeys
{
    /// <summary>
    /// Renaming a nameof constant silently changes the name written to and expected in files, so
    /// existing XML would stop matching; the string value has to stay the same even if the
    /// identifier changes.
    /// </summary>
    public const string Id = nameof(Id);

    public const string ElevationSize = nameof(ElevationSize);

    public const string Height = nameof(Height);

    public const string Width = nameof(Width);
    public const string Elevation = nameof(Elevation);
    public const string Axis = nameof(Axis);
    public const string Glass = nameof(Glass);
    public const string X = nameof(X);
    public const string Y = nameof(Y);
    public const string Z = nameof(Z);
    public const string Category = nameof(Category);
    public const string Name = nameof(Name);
    public const string UValue = nameof(UValue);
    public const string PsiValue = nameof(PsiValue);
    public const string Comment = nameof(Comment);
    public const string Description = nameof(Description);
    /// <summary>
    /// Inside this class the simple name System resolves to this constant rather than to the
    /// namespace, so any framework type used here has to be written with global::System.
    /// </summary>
    public const string System = nameof(System);
    public const string Series = nameof(Series);
    public const string SeriesMime = nameof(SeriesMime);
    public const string SeriesAlias = nameof(SeriesAlias);
    public const string Grid = nameof(Grid);
    public const string Insertion = nameof(Insertion);
    /// <summary>
    /// Singular and plural forms such as Insertion and Insertions, Edge and Edges, or Node and
    /// Nodes are distinct strings; looking up one where the other is written finds no element.
    /// </summary>
    public const string Insertions = nameof(Insertions);
    public const string Edge = nameof(Edge);
    public const string Edges = nameof(Edges);
    public const string Node = nameof(Node);
    public const string Nodes = nameof(Nodes);
    public const string Sash = nameof(Sash);
    public const string Rail = nameof(Rail);
    public const string Side1 = nameof(Side1);
    public const string Side2 = nameof(Side2);
    public const string Section = nameof(Section);
    public const string Sections = nameof(Sections);
    public const string Mirrored = nameof(Mirrored);
    public const string Key = nameof(Key);
    public const string Value = nameof(Value);
    public const string ValueMime = nameof(ValueMime);
    public const string Row = nameof(Row);
    public const string Rows = nameof(Rows);
    public const string Column = nameof(Column);
    public const string Columns = nameof(Columns);
    public const string Parameter = nameof(Parameter);
    public const string ParameterDefinitions = nameof(ParameterDefinitions);
    public const string ParameterDefinition = nameof(ParameterDefinition);
    public const string ParameterValues = nameof(ParameterValues);
    public const string ParameterValue = nameof(ParameterValue);
    public const string Inside = nameof(Inside);
    public const string Outside = nameof(Outside);
    public const string ColorDefinition = nameof(ColorDefinition);
    public const string ColorId = nameof(ColorId);
    public const string ColorType = nameof(ColorType);
    public const string Type = nameof(Type);
    public const string Glazing = nameof(Glazing);
    public const string Suite = nameof(Suite);
    public const string Supplier = nameof(Supplier);
    public const string Panel = nameof(Panel);
    public const string FillingId = nameof(FillingId);
    public const string FillingType = nameof(FillingType);
    public const string IsAvailable = nameof(IsAvailable);
    public const string Version = nameof(Version);
    /// <summary>
    /// The literal differs from the identifier: the value is UniqueID with a capital D, so
    /// switching it to nameof would change the written name to UniqueId.
    /// </summary>
    public const string UniqueId = "UniqueID";
    /// <summary>
    /// This name is written in capitals with an underscore, so nameof cannot produce it.
    /// </summary>
    public const string BimUid = "BIM_UID";
    public const string Drawing = nameof(Drawing);
    public const string FoilKey = nameof(FoilKey);
    public const string SystemType = nameof(SystemType);
    public const string Surfaces = nameof(Surfaces);
    public const string HeatTransferValues = nameof(HeatTransferValues);
    /// <summary>
    /// The heat-transfer names follow one pattern: a quantity prefix (Surface, Value, Psi,
    /// SpacerLength) joined to a part (Filling, Glass, Panel), plus SurfaceTotal and the two
    /// Profile entries.
    /// </summary>
    public const string SurfaceTotal = nameof(SurfaceTotal);
    public const string SurfaceProfile = nameof(SurfaceProfile);
    public const string ValueProfile = nameof(ValueProfile);
    public const string SurfaceFilling = nameof(SurfaceFilling);
    public const string ValueFilling = nameof(ValueFilling);
    public const string PsiFilling = nameof(PsiFilling);
    public const string SpacerLengthFilling = nameof(SpacerLengthFilling);
    public const string SurfaceGlass = nameof(SurfaceGlass);
    public const string ValueGlass = nameof(ValueGlass);
    public const string PsiGlass = nameof(PsiGlass);
    public const string SpacerLengthGlass = nameof(SpacerLengthGlass);
    public const string SurfacePanel = nameof(SurfacePanel);
    public const string ValuePanel = nameof(ValuePanel);
    public const string PsiPanel = nameof(PsiPanel);
    public const string SpacerLengthPanel = nameof(SpacerLengthPanel);
    public const string Pane = nameof(Pane);
    public const string Space = nameof(Space);
    public const string ColorDefaults = nameof(ColorDefaults);
    public const string ColorSelectionLock = nameof(ColorSelectionLock);
    public const string BaseColor = nameof(BaseColor);
    public const string InsertionColor = nameof(InsertionColor);
    public const string ColorOverride = nameof(ColorOverride);
    public const string Orientation = nameof(Orientation);
    public const string UseColorOverrideInside = nameof(UseColorOverrideInside);
    public const string UseColorOverrideOutside = nameof(UseColorOverrideOutside);
    public const string ColorValue = nameof(ColorValue);
    public const string ColorDescription = nameof(ColorDescription);
    /// <summary>
    /// The four color channel keys are the single letters A, R, G and B rather than their
    /// identifiers, so a channel written under ColorAlpha appears as A in the file.
    /// </summary>
    public const string ColorAlpha = "A";
    public const string ColorRed = "R";
    public const string ColorGreen = "G";
    public const string ColorBlue = "B";
    public const string HeatTransferCalculationEnabled = nameof(HeatTransferCalculationEnabled);
    public const string DoubleCasementSide = nameof(DoubleCasementSide);
    public const string PermanentGuid = nameof(PermanentGuid);
    public const string RandomGuid = nameof(RandomGuid);
    public const string ParameterGroup = nameof(ParameterGroup);
}
