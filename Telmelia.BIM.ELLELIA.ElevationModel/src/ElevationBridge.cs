/*
 * Keeps the fenestration elements for a construction and republishes them to subscribers when a
 * ConstructionEvaluation reports a change. UpdateElevation first refreshes two cached inputs, the
 * section geometry provider and the status relations, deciding per flag whether to rebuild, update
 * or keep each. It then sends Removed for every current element, clears the list, sends Added for
 * each newly created element, and ends with OnCompleted. New elements come from a lazy sequence.
 * It groups grid edges and surfaces with ConstructionElementConnector and passes each group to
 * element factories that share one depth map and one set of field absolutes.
 */
namespace Telmelia.BIM.ELLELIA.ElevationModel;

using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElementFactories;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries;
using Telmelia.BIM.ELLELIA.ElevationModel.Status;
using Telmelia.BIM.Shared.Observable;

public sealed class ElevationBridge : IObservable<UpdateElement<FenestrationElement>>
{
    private readonly ObserverManager<UpdateElement<FenestrationElement>> _observerManager = new();
    /// <summary>
    /// Current elements; replaced as a whole on each update and exposed read-only through
    /// FenestrationElements.
    /// </summary>
    private readonly List<FenestrationElement> _fenestrationElements = [];

    private readonly Construction _construction;
    private readonly ConstructionElementConnector _constructionElementConnector;
    private readonly ElevationDepthMapFactory _elevationDepthMapFactory;
    private readonly StatusRelationsFactory _statusRelationsFactory;

    /// <summary>
    /// Both caches start null and are filled by UpdateElevation before CreateFenestrationElements
    /// runs. The factories' null-forgiving arguments rely on that order.
    /// </summary>
    private ISectionGeometryProvider? _sectionGeometryProvider = null;
    private StatusRelations? _statusRelations = null;

    public ElevationBridge(Construction construction)
    {
        _construction = construction ?? throw new ArgumentNullException(nameof(construction));
        _constructionElementConnector = new(_construction.RootGrid);
        _elevationDepthMapFactory = new(_construction.RootGrid);
        _statusRelationsFactory = new(_construction.RootGrid);
    }

    public IReadOnlyList<FenestrationElement> FenestrationElements => this._fenestrationElements;

    public void UpdateElevation(ConstructionEvaluation evaluation)
    {
        if (evaluation == null)
        {
            throw new ArgumentNullException(nameof(evaluation));
        }

        if (!evaluation.Updated)
        {
            return;
        }

        // On first use the provider is null, so the null-conditional comparison yields null, which
        // differs from any Guid and forces creation. After that, a root change rebuilds the
        // provider only when the data accessor container's identifier has changed.
        if (_sectionGeometryProvider == null || evaluation.UpdatedRootElement || evaluation.UpdatedRootPayload)
        {
            DataAccessorContainer dataAccessorContainer = _construction.ElevationGridPayload.SystemContainer.Suite.DataAccessorContainer;
            if (_sectionGeometryProvider?.UniqueIdentifier != dataAccessorContainer.UniqueIdentifier)
            {
                _sectionGeometryProvider = CreateSectionGeometryProvider(dataAccessorContainer);
            }
        }

        // Element additions or removals anywhere rebuild the relations from scratch. Payload-only
        // changes update the existing relations. Distance-only changes keep them as they are.
        if (_statusRelations == null || evaluation.UpdatedRootElement || evaluation.UpdatedChildElement)
        {
            _statusRelations = _statusRelationsFactory.CreateNew();
        }
        else if (evaluation.UpdatedRootPayload || evaluation.UpdatedChildPayload)
        {
            _statusRelations = _statusRelationsFactory.CreateUpdated(_statusRelations);
        }

        // Every old element is announced as Removed before new ones are built, so observers can
        // drop it even when nothing replaces it.
        foreach (FenestrationElement fenestrationElement in this._fenestrationElements)
        {
            this._observerManager.OnNext(new UpdateElement<FenestrationElement>(UpdateState.Removed, fenestrationElement));
        }

        this._fenestrationElements.Clear();

        // The sequence is lazy: the factories run during this loop. Each element is announced and
        // stored as it is produced, in the order CreateFenestrationElements yields it.
        foreach (FenestrationElement newFenestrationElement in this.CreateFenestrationElements())
        {
            this._observerManager.OnNext(new UpdateElement<FenestrationElement>(UpdateState.Added, newFenestrationElement));
            this._fenestrationElements.Add(newFenestrationElement);
        }

        // Signals observers that this update's notifications are complete.
        this._observerManager.OnCompleted();
    }

    private IEnumerable<FenestrationElement> CreateFenestrationElements()
    {
        // An empty root grid yields nothing at all, including no measure lines or sills.
        if (this._construction.RootGrid.Elements.Count == 0)
        {
            yield break;
        }

        // The depth map and the absolute field sizes are computed once here and shared by all ten
        // factories.
        ElevationDepthMap elevationDepthMap = this._elevationDepthMapFactory.CreateDepthMap();
        FieldAbsolutes fieldAbsolutes = this._construction.Size.CalculateAbsolutes();

        BaseProfileElementFactory baseProfileElementFactory = new BaseProfileElementFactory(this._construction, fieldAbsolutes, elevationDepthMap, this._statusRelations!, this._sectionGeometryProvider!);
        ProfileDistanceElementFactory distanceElementFactory = new ProfileDistanceElementFactory(this._construction, fieldAbsolutes, elevationDepthMap, this._statusRelations!, this._sectionGeometryProvider!);
        InsertionProfileElementFactory insertionProfileElementFactory = new InsertionProfileElementFactory(this._construction, fieldAbsolutes, elevationDepthMap, this._statusRelations!, this._sectionGeometryProvider!);
        SashProfileElementFactory sashProfileElementFactory = new SashProfileElementFactory(this._construction, fieldAbsolutes, elevationDepthMap, this._statusRelations!, this._sectionGeometryProvider!);
        SashSizeViolationElementFactory sashSizeViolationElementFactory = new SashSizeViolationElementFactory(this._construction, fieldAbsolutes, elevationDepthMap, this._statusRelations!, this._sectionGeometryProvider!);
        GlazingBeadProfileElementFactory glazingBeadProfileElementFactory = new GlazingBeadProfileElementFactory(this._construction, fieldAbsolutes, elevationDepthMap, this._statusRelations!, this._sectionGeometryProvider!);
        FillingElementFactory fillingElementFactory = new FillingElementFactory(this._construction, fieldAbsolutes, elevationDepthMap, this._statusRelations!, this._sectionGeometryProvider!);
        SymbolElementFactory symbolElementFactory = new SymbolElementFactory(this._construction, fieldAbsolutes, elevationDepthMap, this._statusRelations!, this._sectionGeometryProvider!);
        MeasureLineElementFactory measureLineElementFactory = new MeasureLineElementFactory(this._construction, fieldAbsolutes, elevationDepthMap, this._statusRelations!, this._sectionGeometryProvider!);
        SillElementFactory sillElementFactory = new SillElementFactory(this._construction, fieldAbsolutes, elevationDepthMap, this._statusRelations!, this._sectionGeometryProvider!);

        // Unique identifiers of edges and surfaces already covered by a group. An element found
        // here is not used to start another group.
        HashSet<Guid> processedGridElements = [];
        foreach (IReadableGridElement gridElement in this._construction.RootGrid.Elements)
        {
            // Elements that are neither Edge nor Surface match neither branch and are skipped.
            if (gridElement is Edge edge)
            {
                if (processedGridElements.Contains(edge.UniqueIdentifier))
                {
                    continue;
                }

                // The edge's line of edges, sorted by position, goes to the base profile factory
                // as one unit.
                var constructionElementsGrouped = this._constructionElementConnector.GetConnectedEdges(edge);

                foreach (var fenestrationElement in baseProfileElementFactory.CreateElements(constructionElementsGrouped))
                {
                    yield return fenestrationElement;
                }

                // Marking the whole line keeps later edges of the same line from producing the
                // same profiles again.
                processedGridElements.UnionWith(constructionElementsGrouped.Select(processedGridElement => processedGridElement.UniqueIdentifier));
            }

            else if (gridElement is Surface surface)
            {
                if (processedGridElements.Contains(surface.UniqueIdentifier))
                {
                    continue;
                }

                // Surfaces linked across profile edges form a group. Distance and insertion
                // elements are made once per group; the other five factories run once per surface
                // in the group.
                List<Surface> constructionElementsGrouped = this._constructionElementConnector.GetConnectedSurfaces(surface);

                foreach (FenestrationElement fenestrationElement in distanceElementFactory.CreateElements(constructionElementsGrouped))
                {
                    yield return fenestrationElement;
                }

                foreach (FenestrationElement fenestrationElement in insertionProfileElementFactory.CreateElements(constructionElementsGrouped))
                {
                    yield return fenestrationElement;
                }

                foreach (Surface constructionElementGrouped in constructionElementsGrouped)
                {
                    foreach (FenestrationElement fenestrationElement in sashProfileElementFactory.CreateElements(constructionElementGrouped))
                    {
                        yield return fenestrationElement;
                    }

                    foreach (FenestrationElement fenestrationElement in sashSizeViolationElementFactory.CreateElements(constructionElementGrouped))
                    {
                        yield return fenestrationElement;
                    }

                    foreach (FenestrationElement fenestrationElement in glazingBeadProfileElementFactory.CreateElements(constructionElementGrouped))
                    {
                        yield return fenestrationElement;
                    }

                    foreach (FenestrationElement fenestrationElement in fillingElementFactory.CreateElements(constructionElementGrouped))
                    {
                        yield return fenestrationElement;
                    }

                    foreach (FenestrationElement fenestrationElement in symbolElementFactory.CreateElements(constructionElementGrouped))
                    {
                        yield return fenestrationElement;
                    }
                }

                // Every member is marked, so none of them starts a group of its own later.
                processedGridElements.UnionWith(constructionElementsGrouped.Select(processedGridElement => processedGridElement.UniqueIdentifier));
            }
        }

        // These factories take no grid element, so they run once after the loop: axis measures
        // first, then profile measures, then sills with an empty configuration.
        foreach (FenestrationElement fenestrationElement in measureLineElementFactory.CreateElements(MeasureLineType.AxisMeasure))
        {
            yield return fenestrationElement;
        }

        foreach (FenestrationElement fenestrationElement in measureLineElementFactory.CreateElements(MeasureLineType.ProfileMeasure))
        {
            yield return fenestrationElement;
        }

        foreach (FenestrationElement fenestrationElement in sillElementFactory.CreateElements(SillElementConfiguration.Empty))
        {
            yield return fenestrationElement;
        }
    }

    private static ISectionGeometryProvider CreateSectionGeometryProvider(DataAccessorContainer dataAccessorContainer)
    {
        // The provider carries the container's identifier, which UpdateElevation compares to skip
        // needless rebuilds. The cache wrapper sits in front of the provider built from the
        // accessor.
        Guid uniqueIdentifier = dataAccessorContainer.UniqueIdentifier;
        IDataAccessor dataAccessor = dataAccessorContainer.DataAccessor;
        return new SectionGeometryProviderCache(new SectionGeometryProvider(uniqueIdentifier, dataAccessor));
    }

    public IDisposable Subscribe(IObserver<UpdateElement<FenestrationElement>> observer)
    {
        if (observer == null)
        {
            throw new ArgumentNullException(nameof(observer));
        }

        // The returned handle comes from the observer manager, which delivers the Removed, Added
        // and completion notifications sent by UpdateElevation.
        return this._observerManager.Subscribe(observer);
    }
}
