/*
 * Collects everything known about one elevation: the project and Revit link it belongs to, its
 * shape, work plane and classification, plus articles, drawings, cuts, instances, wall section
 * data, energy values, surfaces, weights, prices and supplier details. The constructor fixes five
 * identity values. Every other member is filled in afterwards by setters or by adding to the
 * get-only collections. Those collections and WallSection are created with the object and can't be
 * replaced, only filled. Most scalar values are nullable, and null stands for "not provided".
 */
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.Core.ElevationModels.WallConnection;
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.Revit.Core.ElevationModels;

public sealed class ElevationModel
{
    /// <summary>
    /// Text properties start as empty strings rather than null, so readers can use them without
    /// null checks until a value is assigned.
    /// </summary>
    public string ProfmemXml { get; set; } = string.Empty;

    public string Name { get; set; } = string.Empty;

    public string Comment { get; set; } = string.Empty;

    public string BriefDescription { get; set; } = string.Empty;
    
    public string FamilyName { get; set; } = string.Empty;

    /// <summary>
    /// Each list starts empty. Because the property is get-only, callers add items to it and never
    /// swap the list itself.
    /// </summary>
    public List<Wavefront> Wavefronts { get; } = new();

    public LogiKalMaterialType SystemType { get; set; } = LogiKalMaterialType.Unknown;

    public List<HardwareArticle> HardwareArticles { get; } = new();

    public List<ProfileArticle> ProfileArticles { get; } = new();

    public List<Insertion> Insertions { get; } = new();

    public WallSection Wallsection { get; } = new();

    public List<WallSectionProfile> WallSectionProfiles { get; } = new();

    public ElevationDrawings ElevationInsideDrawings { get; } = new();

    public ElevationDrawings ElevationOutsideDrawings { get; } = new();

    public List<CrossSectionInformation> Cuts { get; } = new();

    public List<CrossSectionInformation> ModelSections { get; } = new();

    public List<ElevationInstance> ElevationInstances { get; } = new();

    /// <summary>
    /// Only project and revitLink are checked for null. The three enum arguments are stored as
    /// given, so an out-of-range cast value is kept as it is.
    /// </summary>
    public ElevationModel(Project project, RevitLink revitLink, ElevationShape elevationShape, ElevationWorkPlane elevationWorkPlane, ElementClassification elementClassification)
    {
        Project = project ?? throw new ArgumentNullException(nameof(project));
        RevitLink = revitLink ?? throw new ArgumentNullException(nameof(revitLink));
        ElevationShape = elevationShape;
        ElevationWorkPlane = elevationWorkPlane;
        ElementClassification = elementClassification;
    }

    public Project Project { get; }

    public RevitLink RevitLink { get; }

    public ElevationShape ElevationShape { get; }

    public ElevationWorkPlane ElevationWorkPlane { get; }

    public ElementClassification ElementClassification { get; }

    /// <summary>
    /// Stays null until assigned. When set, it holds one of the IElementOrigin types, and
    /// OriginType tells which.
    /// </summary>
    public IElementOrigin? ElementOrigin { get; set; } = null;

    public EplInformation? EplInformation { get; set; } = null;

    /// <summary>
    /// Defaults to false, so U-values count as exact until a caller sets this flag.
    /// </summary>
    public bool UValuesApproximated { get; set; }

    /// <summary>
    /// This value and the ones below it stay null until set, which keeps "not provided" apart from
    /// a real 0.0.
    /// </summary>
    public double? UValue { get; set; } = null;

    public double? UfValue { get; set; } = null;

    public double? UgValue { get; set; } = null;

    public double? PsiGlassValue { get; set; } = null;

    public double? UpValue { get; set; } = null;

    public double? PsiPanelValue { get; set; } = null;

    public double? SurfaceTotal { get; set; } = null;

    public double? SurfaceGlass { get; set; } = null;

    public double? SurfacePanel { get; set; } = null;

    public double? SurfaceProfile { get; set; } = null;

    public double? SurfaceMissing { get; set; } = null;

    public double? Weight { get; set; } = null;

    public double? ProfileWeight { get; set; } = null;

    public double? ProfileWeightPercentage { get; set; } = null;

    public double? FillingWeight { get; set; } = null;

    public double? FillingWeightPercentage { get; set; } = null;

    public string? Supplier { get; set; } = null;

    public string? SupplierKey { get; set; } = null;
    
    public string? SimplyTag { get; set; } = null;

    public string? System { get; set; } = null;

    public string? SubSystem { get; set; } = null;

    public string? Suite { get; set; } = null;

    public string? IndexXmlPath { get; set; } = null;

    /// <summary>
    /// Width and Height start at 0.0, unlike the nullable values above. Zero here can mean either
    /// not set or a real zero.
    /// </summary>
    public double Width { get; set; } = 0.0;

    public double Height { get; set; } = 0.0;

    /// <summary>
    /// FrameSize and ElevationSize start as null until a caller assigns them.
    /// </summary>
    public ElevationBounds FrameSize { get; set; } = null;

    public ElevationBounds ElevationSize { get; set; } = null;

    public double? CalculationPrice { get; set; } = null;
    
    public double? OfferPrice { get; set; } = null;

    public double? GlassPrice { get; set; } = null;
    
    public string? Currency { get; set; } = null;

    public string? ThermalVariant { get; set; } = null;

    public byte? ThermalVariantKey { get; set; } = null;

    public Drainage? Drainage { get; set; } = null;

    public CeData? CeData { get; set; } = null;
}
