/*
 * Draws a construction's elevation with SkiaSharp and keeps the drawing in step with two observed
 * sources: an ElevationBridge, which reports created or deleted fenestration elements, and a
 * StatusHandler, which reports selection and highlight. Bridge OnNext calls are only buffered per
 * element. The bridge's OnCompleted applies the buffer: it runs the render factories, updates the
 * render container and the per-element lookup, revalidates cross-section lines and status flags,
 * then repaints. Hit-testing methods convert mouse positions with the coordinate system built by
 * the most recent Render call. Changing a view option asks the bridge for an UpdateEverything
 * evaluation instead of rebuilding render elements directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Windows;
using Telmelia.BIM.Shared.DataModel;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel;
using Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;
using Telmelia.BIM.ELLELIA.ElevationModel.Status;
using Telmelia.BIM.ELLELIA.Renderer.Factory;
using Telmelia.BIM.ELLELIA.Renderer.Helper;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Telmelia.BIM.ELLELIA.Renderer.Rendering;
using SkiaSharp;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;

namespace Telmelia.BIM.ELLELIA.Renderer.Skia
{
    public sealed class ElevationRenderer : IDisposable, IObserver<UpdateElement<FenestrationElement>>, IObserver<StatusHandlerArguments>, ISkiaRenderable
    {
        /// <summary>
        /// Holds every element that gets drawn. This includes cross-section line render elements,
        /// which have no entry in _elevationRenderElements.
        /// </summary>
        private readonly RenderElementContainer _renderContainer = new RenderElementContainer();
        /// <summary>
        /// Render elements created for each fenestration element, keyed with
        /// UniqueIdentifiableComparer. Delete uses it to remove them, ValidateElementStatus uses it
        /// to set flags, and hit testing reads it.
        /// </summary>
        private readonly Dictionary<FenestrationElement, List<RenderElement>> _elevationRenderElements =
            new Dictionary<FenestrationElement, List<RenderElement>>(new UniqueIdentifiableComparer());

        /// <summary>
        /// Update states received through OnNext and not yet applied. A set per element means a
        /// repeated state for the same element is recorded once. It is emptied at the end of the
        /// bridge's OnCompleted.
        /// </summary>
        private readonly Dictionary<FenestrationElement, HashSet<UpdateState>> _elevationBridgeUpdates =
            new Dictionary<FenestrationElement, HashSet<UpdateState>>(new UniqueIdentifiableComparer());

        /// <summary>
        /// Shader cache handed to SkiaRenderCanvas on each paint. The values are disposed here when
        /// the suite changes and in Dispose.
        /// </summary>
        private readonly Dictionary<Guid, SKShader> _cachedShaders = new Dictionary<Guid, SKShader>();
        /// <summary>
        /// Picture cache shared with RestrictionRenderFactory. It is disposed together with the
        /// shader cache.
        /// </summary>
        private readonly Dictionary<Guid, SKPicture> _cachedPictures = new Dictionary<Guid, SKPicture>();

        private readonly ElevationBridge _elevationBridge;
        private IDisposable _controlUnsubscriber;
        private IDisposable _elevationBridgeUnsubscriber;
        private IDisposable _elevationBridgeStatusUnsubscriber;
        private IDisposable _statusUnsubscriber;

        private readonly Construction _construction;
        private readonly StatusHandler _statusHandler;

        /// <summary>
        /// Suite the caches were filled for. It stays null until the first batch completes.
        /// </summary>
        private DataAccessorContainerItem<Suite> _currentSuite;
        private readonly CrossSectionLineContainer _crossSectionLines;

        private bool _showDebugElements;
        private SectionPerspective _perspective;
        private SymbolView _symbolView;
        private bool _crossSectionLineView;
        private bool _showProfileDebugCutsExterior;
        private bool _showProfileDebugCutsInterior;

        public float Scale { get; set; } = 1f;

        public ElevationRenderer(Construction construction,
            StatusHandler statusHandler, ElevationBridge elevationBridge,
            CrossSectionLineContainer crossSectionLines)
        {
            _construction = construction ?? throw new ArgumentNullException(nameof(construction));
            _statusHandler = statusHandler ?? throw new ArgumentNullException(nameof(statusHandler));
            _elevationBridge = elevationBridge ?? throw new ArgumentNullException(nameof(elevationBridge));
            _crossSectionLines = crossSectionLines ?? throw new ArgumentNullException(nameof(crossSectionLines));

            _elevationBridgeUnsubscriber = _elevationBridge.Subscribe(this);

            Control = new SkiaControl()
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                Renderable = this
            };

            _statusUnsubscriber = _statusHandler.Subscribe(this);
        }

        public SkiaControl Control { get; }

        /// <summary>
        /// Rebuilt in every Render call and null before the first one. GetCrossSectionLines and
        /// GetElementsByDistanceToCenter dereference it, so they need at least one paint first.
        /// </summary>
        public RenderCoordinateSystem CoordinateSystem { get; private set; }

        /// <summary>
        /// Offset.Y is measured up from the bottom edge of the canvas; see Render.
        /// </summary>
        public Vector2 Offset { get; set; }

        public bool ShowSingleBoundingboxes
        {
            get => _renderContainer.ShowSingleBoundingboxes;
            set
            {
                _renderContainer.ShowSingleBoundingboxes = value;
                // Bounding box flags only affect drawing, so a repaint is enough and render
                // elements are not rebuilt.
                Control.RenderCanvas();
            }
        }

        public bool ShowCompleteBoundingbox
        {
            get => _renderContainer.ShowCompleteBoundingbox;
            set
            {
                _renderContainer.ShowCompleteBoundingbox = value;
                Control.RenderCanvas();
            }
        }

        public bool ShowDebugElements
        {
            get => _showDebugElements;
            // This setter and the view-option setters below change only the field, then trigger a
            // full reevaluation through SetValueRecreate.
            set => SetValueRecreate(value, ref _showDebugElements);
        }

        public SectionPerspective Perspective
        {
            get => _perspective;
            set => SetValueRecreate(value, ref _perspective);
        }

        public SymbolView SymbolView
        {
            get => _symbolView;
            set => SetValueRecreate(value, ref _symbolView);
        }

        public bool CrossSectionLineView
        {
            get => _crossSectionLineView;
            set => SetValueRecreate(value, ref _crossSectionLineView);
        }

        public bool ShowProfileDebugCutsExterior
        {
            get => _showProfileDebugCutsExterior;
            set => SetValueRecreate(value, ref _showProfileDebugCutsExterior);
        }

        public bool ShowProfileDebugCutsInterior
        {
            get => _showProfileDebugCutsInterior;
            set => SetValueRecreate(value, ref _showProfileDebugCutsInterior);
        }

        /// <summary>
        /// Returns early when the value is unchanged. For example, setting Perspective to its
        /// current value asks the bridge for nothing. Any other value is stored first, so factories
        /// created on the next update read it.
        /// </summary>
        private void SetValueRecreate<T>(T newValue, ref T originalValue) where T : struct
        {
            if (originalValue.Equals(newValue)) return;
            originalValue = newValue;
            _elevationBridge.UpdateElevation(ConstructionEvaluation.UpdateEverything);
        }

        /// <summary>
        /// Lines must be validated before their render elements are rebuilt, and both must happen
        /// before the repaint shows them.
        /// </summary>
        public void ApplyCrossSectionLines(bool keepInInsertionBounds)
        {
            ValidateCrossSectionLines(keepInInsertionBounds);
            RenderCrossSectionLines();
            Control.RenderCanvas();
        }

        private void ValidateCrossSectionLines(bool keepInInsertionBounds)
        {
            var renderElements = _renderContainer.Elements.OfType<FillingRenderElement>()
                .ToList();

            // With no filling render elements left, every cross-section line is discarded.
            if (renderElements.Count == 0)
            {
                _crossSectionLines.Items.Clear();
                return;
            }

            var manipulator =
                new CrossSectionLineManipulator(
                    _construction.Size.CalculateAbsolutes());

            // With no existing lines, new ones are seeded from the first filling render element
            // only. Otherwise each existing line is kept inside either the insertion bounds or the
            // elevation bounds.
            if (_crossSectionLines.Items.Count == 0)
            {
                _crossSectionLines.Items.AddRange(manipulator.CreateCrossSectionLines(renderElements[0], Perspective));
            }
            else
            {
                foreach (var crossSectionLine in _crossSectionLines.Items)
                {
                    if (keepInInsertionBounds)
                    {
                        manipulator.KeepCrossSectionLineInInsertionBounds(crossSectionLine, renderElements,
                            Perspective);
                    }
                    else
                    {
                        manipulator.KeepCrossSectionLineInElevationBounds(crossSectionLine, renderElements,
                            Perspective);
                    }
                }
            }
        }

        /// <summary>
        /// Each render element of a fenestration element gets the same two flags. Elements missing
        /// from a set get false, so flags left from an earlier status are cleared.
        /// </summary>
        private void ValidateElementStatus()
        {
            var selection = _statusHandler.Get(StatusType.Selection);
            var highlight = _statusHandler.Get(StatusType.Highlight);

            foreach (var elevationRenderElement in _elevationRenderElements)
            {
                var isSelected = selection.Contains(elevationRenderElement.Key);
                var isHighlighted = highlight.Contains(elevationRenderElement.Key);

                foreach (var renderElement in elevationRenderElement.Value)
                {
                    renderElement.Selected = isSelected;
                    renderElement.Highlighted = isHighlighted;
                }
            }
        }

        /// <summary>
        /// Searches a square with sides twice the radius, centred on the global mouse point. For
        /// example, radius 5 at (100, 40) gives the square (95, 35) to (105, 45). Lines linked to
        /// every intersecting render element are collected without removing duplicates.
        /// </summary>
        public IReadOnlyList<CrossSectionLine> GetCrossSectionLines(Vector2 mouseLocationLocal, int selectionRadius)
        {
            var mouseLocation = CoordinateSystem.LocalToGlobal(mouseLocationLocal);
            var searchRectangle = new Rectangle2(
                new Vector2(mouseLocation.X - selectionRadius, mouseLocation.Y - selectionRadius),
                new Vector2(mouseLocation.X + selectionRadius, mouseLocation.Y + selectionRadius));

            var foundCrossSectionLines = new List<CrossSectionLine>();

            foreach (var crossSectionRenderElement in _renderContainer.Elements.OfType<CrossSectionLineRenderElement>())
            {
                if (!crossSectionRenderElement.BoundingBox().IntersectsWith(searchRectangle)) continue;

                foundCrossSectionLines.AddRange(crossSectionRenderElement.LinkedData.OfType<CrossSectionLine>());
            }

            return foundCrossSectionLines;
        }

        /// <summary>
        /// Hits can repeat one element once per render element, but Except yields distinct items.
        /// Without multiSelection, the new selection is the hits that were not already selected, so
        /// clicking a selected element clears it. With multiSelection, the old selection is kept
        /// and hits are toggled.
        /// </summary>
        public bool SelectElements(Vector2 mouseLocationLocal, int selectionRadius, bool multiSelection)
        {
            var foundElements = GetElementsByDistanceToCenter(mouseLocationLocal, selectionRadius, true)
                .Select(element => element.Item2)
                .ToList();

            var selectionState = new List<FenestrationElement>();
            var alreadySelectedElements = _statusHandler.Get(StatusType.Selection);

            // remove or add additional elements
            if (multiSelection)
            {
                // Previously selected elements that the status handler relates to the hits are
                // dropped. This lets clicking one of them deselect it.
                var relatedElements = _statusHandler.CollectRelatedElements(foundElements);
                selectionState.AddRange(alreadySelectedElements.Except(relatedElements));
            }

            selectionState.AddRange(foundElements.Except(alreadySelectedElements));

            return _statusHandler.Set(selectionState, StatusType.Selection);
        }

        public bool HighlightElements(Vector2 mouseLocationLocal, int selectionRadius)
        {
            var foundElements = GetElementsByDistanceToCenter(mouseLocationLocal, selectionRadius, true)
                .Select(element => element.Item2)
                .ToList();

            // Replaces the whole highlight set with the elements hit under the mouse, which may be
            // empty. The status handler's result is returned unchanged.
            return _statusHandler.Set(foundElements, StatusType.Highlight);
        }

        /// <summary>
        /// Sorts all candidates by distance before filtering by type, so the result is the nearest
        /// element of type T. It is null when there is none.
        /// </summary>
        public T GetElementNearestToCenter<T>(Vector2 mouseLocationLocal, int selectionRadius, bool requireIntersection)
            where T : FenestrationElement
        {
            return GetElementsByDistanceToCenter(mouseLocationLocal, selectionRadius, requireIntersection)
                .OrderBy(kvp => kvp.Item1)
                .Select(kvp => kvp.Item2)
                .OfType<T>()
                .FirstOrDefault();
        }

        /// <summary>
        /// Adds one entry per render element, so a fenestration element can appear several times
        /// with different distances. When requireIntersection is false, every render element is
        /// included and the radius has no effect. For example, a box centre at (3, 4) with the
        /// mouse at (0, 0) gives a distance of 5.
        /// </summary>
        public List<(float, FenestrationElement)> GetElementsByDistanceToCenter(Vector2 mouseLocationLocal, int selectionRadius, bool requireIntersection)
        {
            var mouseLocation = CoordinateSystem.LocalToGlobal(mouseLocationLocal);
            var searchRectangle = new Rectangle2(
                new Vector2(mouseLocation.X - selectionRadius, mouseLocation.Y - selectionRadius),
                new Vector2(mouseLocation.X + selectionRadius, mouseLocation.Y + selectionRadius));

            var foundElements = new List<(float, FenestrationElement)>();

            foreach (var elevationRenderElement in _elevationRenderElements)
            {
                foreach (var renderElement in elevationRenderElement.Value)
                {
                    var renderElementBoundingBox = renderElement.BoundingBox();
                    if (requireIntersection && !renderElementBoundingBox.IntersectsWith(searchRectangle)) continue;

                    var middle = (renderElementBoundingBox.P0 + renderElementBoundingBox.P1) / 2;
                    var xRelativeTo = Math.Abs((middle.X) - mouseLocation.X);
                    var yRelativeTo = Math.Abs((middle.Y) - mouseLocation.Y);
                    var distance = (float)Math.Sqrt(Math.Pow(xRelativeTo, 2) + Math.Pow(yRelativeTo, 2));
                    foundElements.Add((distance, elevationRenderElement.Key));
                }
            }

            return foundElements;
        }

        private void RenderCrossSectionLines()
        {
            // Old line elements are removed before the early returns, so turning the view off or
            // deleting all lines clears them from the drawing.
            _renderContainer.Elements.RemoveWhere(renderElement => renderElement is CrossSectionLineRenderElement);
            
            if (!CrossSectionLineView) return;
            if (_crossSectionLines.Items.Count == 0) return;

            // The factory is built from the construction's absolute size, computed once for all
            // lines.
            var factory = new CrossSectionLineRenderFactory(_construction.Size.CalculateAbsolutes().GetSize());
            foreach (var crossSectionLine in _crossSectionLines.Items)
            {
                _renderContainer.Elements.UnionWith(factory.CreateRenderElements(crossSectionLine, Perspective));
            }
        }

        public Rectangle2 BoundingBox()
        {
            return _renderContainer.BoundingBox();
        }

        void ISkiaRenderable.Render(SKSurface surface)
        {
            if (surface == null) throw new ArgumentNullException(nameof(surface));

            // The vertical origin is the clip height minus Offset.Y. For example, a height of 600
            // with Offset.Y = 50 puts it at 550.
            CoordinateSystem = new RenderCoordinateSystem(Scale, Offset.X,
                surface.Canvas.LocalClipBounds.Height - Offset.Y);

            var renderCanvas = new SkiaRenderCanvas(surface, CoordinateSystem, _cachedShaders);
            _renderContainer.Draw(renderCanvas, _perspective);
        }

        #region StatusHandler counterpart of the observer pattern

        /// <summary>
        /// Status changes are applied only when the status handler completes.
        /// </summary>
        void IObserver<StatusHandlerArguments>.OnNext(StatusHandlerArguments value)
        {
        }

        void IObserver<StatusHandlerArguments>.OnError(Exception error)
        {
            // Errors from the status handler are rethrown here.
            throw error;
        }

        void IObserver<StatusHandlerArguments>.OnCompleted()
        {
            ValidateElementStatus();
            Control.RenderCanvas();
        }

        #endregion

        #region ElevationBridge counterpart of the observer pattern

        /// <summary>
        /// Only records the change. Render elements are built in OnCompleted, so several
        /// notifications cost one rebuild.
        /// </summary>
        void IObserver<UpdateElement<FenestrationElement>>.OnNext(UpdateElement<FenestrationElement> value)
        {
            if (!_elevationBridgeUpdates.TryGetValue(value.Element, out var updates))
            {
                _elevationBridgeUpdates[value.Element] = updates = new HashSet<UpdateState>();
            }

            updates.Add(value.State);
        }

        void IObserver<UpdateElement<FenestrationElement>>.OnError(Exception error)
        {
            // Errors from the bridge are rethrown here.
            throw error;
        }

        void IObserver<UpdateElement<FenestrationElement>>.OnCompleted()
        {
            var elevationGrid = _construction.ElevationGridPayload;
            // A change of suite makes both caches stale, so their entries are disposed and
            // removed. This happens before the empty-batch check, so it runs even when nothing
            // else changed.
            if (_currentSuite?.CombinedIdentifier != elevationGrid.SystemContainer.Suite.CombinedIdentifier)
            {
                _cachedShaders.Values.DisposeAll();
                _cachedShaders.Clear();

                _cachedPictures.Values.DisposeAll();
                _cachedPictures.Clear();

                _currentSuite = elevationGrid.SystemContainer.Suite;
            }

            // With nothing pending there is no rebuild and no repaint.
            if (_elevationBridgeUpdates.Count == 0) return;

            // Factories are created for each batch so they capture the current debug-cut options
            // and symbol view. Each one only handles elements for which SupportsRenderData returns
            // true.
            var renderFactories = new List<IRenderFactory<FenestrationElement>>
            {
                new ProfileRenderFactory(ShowProfileDebugCutsExterior, ShowProfileDebugCutsInterior),
                new FillingRenderFactory(),
                new SymbolRenderFactory(SymbolView),
                new MeasureLineRenderFactory(),
                new RestrictionRenderFactory(_cachedPictures),
                new ProfileDistanceRenderFactory()
            };

            var elevationStateChanged = false;
            foreach (var elevationBridgeUpdate in _elevationBridgeUpdates)
            {
                foreach (var updateState in elevationBridgeUpdate.Value)
                {
                    switch (updateState)
                    {
                        // Dictionary.Add throws if the element already has render elements, so an
                        // element must not be created twice without a Delete between.
                        case UpdateState.Create:
                            elevationStateChanged = true;

                            var createRenderElements = new List<RenderElement>();
                            foreach (var renderFactory in renderFactories.Where(renderFactory =>
                                         renderFactory.SupportsRenderData(elevationBridgeUpdate.Key)))
                            {
                                createRenderElements.AddRange(renderFactory.CreateRenderElements(
                                    elevationBridgeUpdate.Key,
                                    _perspective));
                            }

                            _renderContainer.Elements.UnionWith(createRenderElements);
                            _elevationRenderElements.Add(elevationBridgeUpdate.Key, createRenderElements);

                            break;
                        // The indexer throws KeyNotFoundException for an element that was never
                        // created.
                        case UpdateState.Delete:
                            elevationStateChanged = true;

                            foreach (var removeRenderElement in _elevationRenderElements[elevationBridgeUpdate.Key])
                            {
                                _renderContainer.Elements.Remove(removeRenderElement);
                            }

                            _elevationRenderElements.Remove(elevationBridgeUpdate.Key);

                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(updateState), updateState, null);
                    }
                }
            }

            // Pending updates are all cleared before the follow-up work, so nothing from this
            // batch is applied again on the next OnCompleted.
            _elevationBridgeUpdates.Clear();

            if (elevationStateChanged)
            {
                // Line validation uses the updated fillings and keeps lines within insertion
                // bounds. New render elements start without selection flags, so status is
                // reapplied before the lines are rendered.
                ValidateCrossSectionLines(true);
                ValidateElementStatus();

                RenderCrossSectionLines();
            }

            // Repaints even when only a suite change cleared the caches.
            Control.RenderCanvas();
        }

        /// <summary>
        /// Ends both subscriptions so no further notifications reach this instance. Then drops all
        /// render elements and disposes the cached Skia objects this renderer owns.
        /// </summary>
        public void Dispose()
        {
            _controlUnsubscriber?.Dispose();
            _controlUnsubscriber = null;
            _statusUnsubscriber?.Dispose();
            _statusUnsubscriber = null;
            _elevationBridgeStatusUnsubscriber?.Dispose();
            _elevationBridgeStatusUnsubscriber = null;
            _elevationBridgeUnsubscriber?.Dispose();
            _elevationBridgeUnsubscriber = null;

            _renderContainer.Elements.Clear();
            _cachedShaders.Values.DisposeAll();
            _cachedShaders.Clear();
            _cachedPictures.Values.DisposeAll();
            _cachedPictures.Clear();
        }

        #endregion
    }
}
