using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries;
using Telmelia.BIM.ELLELIA.ElevationModel.Status;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElementFactories;

/// <summary>
///     Source of model colors for model elements of fenestrations based on construction. Retrieves the framework defaults
///     or override values from the given
///     <see cref="Construction"/>.
/// </summary>
public sealed class FenestrationElementColor
{
  private readonly Construction _construction;

  /// <summary>
  ///     A new instance; if something goes wrong, an exception is thrown.
  /// </summary>
  /// <exception cref="ArgumentNullException">Thrown when <paramref name="construction"/> is <c>null</c>.</exception>
  public FenestrationElementColor(Construction construction)
  {
    _construction = construction ?? throw new ArgumentNullException(nameof(construction));
  }

  /// <summary>
  /// The outside face takes the frame colour and the inside face the fixed-glazing profile colour.
  /// No per-surface override applies here, and any other perspective throws.
  /// </summary>
  public ModelColor GetBaseProfileColor(SectionPerspective sectionPerspective)
  {
    switch (sectionPerspective)
    {
      case SectionPerspective.Outside:
        return _construction.ColorSelection[ColorSelectionType.ProfileFrame];
      case SectionPerspective.Inside:
        return _construction.ColorSelection[ColorSelectionType.ProfileFixedGlazing];
      default:
        throw new ArgumentOutOfRangeException(nameof(sectionPerspective), sectionPerspective, null);
    }
  }

  /// <summary>
  /// The section's double-casement side, 1 or 2, picks which adjacent surface supplies the sash
  /// colour. Any other value throws, so both sides of the edge must be able to carry a surface.
  /// </summary>
  public ModelColor GetDoubleCasementProfileColor(Edge edge, SectionPerspective sectionPerspective)
  {
    if (edge == null)
      throw new ArgumentNullException(nameof(edge));

    var doubleCasementSide = edge.GetSection().InstanceDoubleCasementSide();
    switch (doubleCasementSide)
    {
      case 1:
        return GetSashProfileColor(edge.SurfaceSide1, sectionPerspective);
      case 2:
        return GetSashProfileColor(edge.SurfaceSide2, sectionPerspective);
      default:
        throw new ArgumentOutOfRangeException(nameof(doubleCasementSide), doubleCasementSide, null);
    }
  }
    
  /// <summary>
  /// A per-face override on the surface wins only when its UseOverride flag is set. Otherwise the
  /// construction default is used: the front sash colour outside and the back sash colour inside.
  /// Each face is decided on its own.
  /// </summary>
  public ModelColor GetSashProfileColor(Surface insertion, SectionPerspective sectionPerspective)
  {
    if (insertion == null)
      throw new ArgumentNullException(nameof(insertion));

    var colorOverrides = insertion.GetColorOverrides();
    switch (sectionPerspective)
    {
      case SectionPerspective.Outside:
        if (!colorOverrides.Outside.UseOverride)
          return _construction.ColorSelection[ColorSelectionType.ProfileSashFrontSash];

        return colorOverrides.Outside.OverrideColor;
      case SectionPerspective.Inside:
        if (!colorOverrides.Inside.UseOverride)
          return _construction.ColorSelection[ColorSelectionType.ProfileSashBackSash];

        return colorOverrides.Inside.OverrideColor;
      default:
        throw new ArgumentOutOfRangeException(nameof(sectionPerspective), sectionPerspective, null);
    }
  }

  /// <summary>
  /// Beads on fixed glazing follow the base profile colours and ignore surface overrides. All other
  /// sash types follow the sash colour, including overrides.
  /// </summary>
  public ModelColor GetGlazingBeadProfileColor(Surface insertion, SectionPerspective sectionPerspective)
  {
    if (insertion == null)
      throw new ArgumentNullException(nameof(insertion));

    if (insertion.GetSashType().IsFixedGlazing())
      return GetBaseProfileColor(sectionPerspective);
        
    return GetSashProfileColor(insertion, sectionPerspective);
  }
}

/// <summary>
///     Base class of factory of fenestration elements. The factory creates one or multiple fenestration elements out
///     of passed fenestration element data information.
/// </summary>
/// <typeparam name="T">Type of the fenestration element data.</typeparam>
public abstract class FenestrationElementFactory<T>
{
  protected Construction Construction { get; }
  protected FieldAbsolutes FieldAbsolutes { get; }
  protected ElevationDepthMap DepthMap { get; }
  protected StatusRelations StatusRelations { get; }
  protected ISectionGeometryProvider SectionGeometryProvider { get; }
  protected FenestrationElementColor FenestrationElementColor { get; }

  /// <summary>
  ///     Creates a facadeModelElements factory; if something goes wrong, an exception is thrown.
  /// </summary>
  /// <exception cref="ArgumentNullException">Thrown when either argument is <c>null</c>.</exception>
  protected FenestrationElementFactory(Construction construction, FieldAbsolutes fieldAbsolutes,
    ElevationDepthMap depthMap, StatusRelations statusRelations, ISectionGeometryProvider sectionGeometryProvider)
  {
    Construction = construction ?? throw new ArgumentNullException(nameof(construction));
    FieldAbsolutes = fieldAbsolutes ?? throw new ArgumentNullException(nameof(fieldAbsolutes));
    DepthMap = depthMap ?? throw new ArgumentNullException(nameof(depthMap));
    StatusRelations = statusRelations ?? throw new ArgumentNullException(nameof(statusRelations));
    SectionGeometryProvider =
      sectionGeometryProvider ?? throw new ArgumentNullException(nameof(sectionGeometryProvider));
    // Built from the same construction already checked above, so this never sees null.
    FenestrationElementColor = new FenestrationElementColor(construction);
  }

  /// <summary>
  ///     Creates all fenestration of which are defined by the given <paramref name="elementData"/>.
  /// </summary>
  /// <exception cref="ArgumentNullException">Thrown when argument is <c>null</c>.</exception>
  public abstract IEnumerable<FenestrationElement> CreateElements(T elementData);
}
