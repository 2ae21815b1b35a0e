/*
 * Turns mouse input on an elevation drawing into panning, zooming, selection, cross-section line
 * dragging, profile resizing, measure editing and tooltips, and keeps the renderer and the
 * horizontal and vertical cross-section views in step. OnMouseDown picks a gesture mode and caches
 * the cross-section lines or profile elements under the cursor. OnMouseMove then pans, drags the
 * cached items in step-size increments inside model transactions, or, when idle, updates cursor,
 * highlight and restriction tooltip. OnMouseUp finishes the gesture by committing a version-stack
 * entry if needed and refreshing the cross sections, then resets mode and caches. The renderer and
 * both cross-section views share one line container and one notificator.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Core.Settings;
using Telmelia.BIM.ELLELIA.Core.VersionControl;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ElevationModel;
using Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.Status;
using Telmelia.BIM.ELLELIA.Renderer;
using Telmelia.BIM.ELLELIA.Renderer.Skia;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Models;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Windows.MVVM;
using Telmelia.Framework.Translation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Windows.Input;
using Telmelia.BIM.Shared.Math;
using Font = System.Drawing.Font;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels
{
    public sealed class RendererViewModel : NotifyingObject, IDisposable
    {
        /// <summary>
        /// Gesture in progress: set on mouse down, promoted from Click to DragElement once a move
        /// passes the step threshold, and set back to None on mouse up and in some enter/leave
        /// cases.
        /// </summary>
        private enum MouseMode
        {
            None,
            DragCamera,
            DragElement,
            Click,
            GenerateSection
        }

        public ElevationRenderer Renderer { get; private set; }

        public SectionTooltipViewModel SectionTooltipViewData { get; } = new();

        public RestrictionToolTipViewModel RestrictionToolTipModel { get; } = new();

        public CrossSectionViewModel HorizontalCrossSection { get; private set; }
        public CrossSectionViewModel VerticalCrossSection { get; private set; }

        public CrossSectionNotificator CrossSectionNotificator { get; } = new();

        private readonly Construction _construction;
        private readonly StatusHandler _statusHandler;
        private readonly VersionStack<string> _versionStack;
        private readonly UserSettings _userSettings;
        private readonly bool _debugMode;

        /// <summary>
        /// Set once any resize step during a drag succeeds, so OnMouseUp knows to commit a
        /// version-stack entry.
        /// </summary>
        private bool _cachedWindowElementDragged;
        /// <summary>
        /// Local position at mouse down; the distance from here decides when a click turns into a
        /// drag.
        /// </summary>
        private Vector2 _mouseLocationLocalStart;
        /// <summary>
        /// Position at which the last move was applied; advanced only after a pan or a non-empty
        /// step, so small movements add up until they reach a full step.
        /// </summary>
        private Vector2 _mouseLocationLocalLast;
        private MouseMode _currentMouseMode;
        /// <summary>
        /// Filled on left press and cleared on mouse up; when lines are found, no profiles are
        /// collected, so one drag moves either lines or profiles.
        /// </summary>
        private readonly List<CrossSectionLine> _cachedSections = new();
        private readonly List<ProfileElement> _cachedProfiles = new();

        private double _height;
        private double _width;

        public bool IsIdling()
        {
            return _currentMouseMode == MouseMode.None;
        }

        public double Height
        {
            get => _height;
            set
            {
                _height = value;
                // Each size change refits the drawing to the new area; ZoomAndCenter returns early
                // while the bounding box is degenerate.
                ZoomAndCenter();
                OnPropertyChanged(nameof(Height));
            }
        }

        public double Width
        {
            get => _width;
            set
            {
                _width = value;
                ZoomAndCenter();
                OnPropertyChanged(nameof(Width));
            }
        }

        public RendererViewModel(Construction construction, StatusHandler statusHandler,
            ElevationModel.ElevationBridge elevationBridge,
            CrossSectionLineContainer crossSectionLines, VersionStack<string> versionStack,
            UserSettings userSettings, bool debugMode)
        {
            // Only these four arguments are null-checked; elevationBridge and crossSectionLines go
            // straight to the renderer.
            _construction = construction ?? throw new ArgumentNullException(nameof(construction));
            _statusHandler = statusHandler ?? throw new ArgumentNullException(nameof(statusHandler));
            _versionStack = versionStack ?? throw new ArgumentNullException(nameof(versionStack));
            _userSettings = userSettings ?? throw new ArgumentNullException(nameof(userSettings));
            _debugMode = debugMode;

            Renderer = new ElevationRenderer(construction, statusHandler, elevationBridge, crossSectionLines);
            Renderer.Control.MouseMove += OnMouseMove;
            Renderer.Control.MouseDown += OnMouseDown;
            Renderer.Control.MouseUp += OnMouseUp;
            Renderer.Control.MouseWheel += OnMouseWheel;
            Renderer.Control.MouseEnter += OnMouseEnter;
            Renderer.Control.MouseLeave += OnMouseLeave;

            // Both views get the same line container and notificator as the renderer, so a line
            // moved in the main view can be picked up by each.
            HorizontalCrossSection =
                new CrossSectionViewModel(construction, Alignment.Horizontal, crossSectionLines, CrossSectionNotificator);
            VerticalCrossSection =
                new CrossSectionViewModel(construction, Alignment.Vertical, crossSectionLines, CrossSectionNotificator);
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs arguments)
        {
            // Don't handle events from other sources (e.g. profileEditor)
            if (Mouse.Captured is not null)
                return;

            // Start and last position both begin here, and the mode is reset, so a press with
            // another button leaves the view idle.
            var mouseLocationLocal = Renderer.Control.GetMouseLocation();
            _mouseLocationLocalStart = mouseLocationLocal;
            _mouseLocationLocalLast = mouseLocationLocal;
            _currentMouseMode = MouseMode.None;
            switch (arguments.ChangedButton)
            {
                case MouseButton.Middle:
                    switch (arguments.ClickCount)
                    {
                        // A single middle click starts panning; a double click refits the whole
                        // drawing instead.
                        case 1:
                            _currentMouseMode = MouseMode.DragCamera;
                            break;
                        case 2:
                            ZoomAndCenter();
                            break;
                    }

                    break;
                case MouseButton.Left:
                    _currentMouseMode = MouseMode.Click;
                    // Capturing the control keeps move and up events coming even when the pointer
                    // leaves it during a drag.
                    Mouse.Capture(Renderer.Control);

                    // Lines within 10 of the cursor are grabbed, matching the hover tolerance used
                    // in OnMouseMove.
                    _cachedSections.AddRange(Renderer.GetCrossSectionLines(mouseLocationLocal, 10));

                    // Flexible order of cross section line is NOT important during a transformation
                    if (_cachedSections.Count == 0)
                        _cachedProfiles.AddRange(Renderer
                            .GetElementsByDistanceToCenter(mouseLocationLocal, 0, true)
                            .Select(kvp => kvp.Item2)
                            .OfType<ProfileElement>());

                    break;
                case MouseButton.Right:
                    // A right press only records the mode; the section tooltip appears on release.
                    _currentMouseMode = MouseMode.GenerateSection;
                    break;
            }
        }

        /// <summary>
        /// Builds the tooltip model from the construction's data accessor, the profile, both cursor
        /// positions, the current perspective and the debug flag, then shows it at the local cursor
        /// position.
        /// </summary>
        private void ShowSectionDataByEdge(ProfileElement profileElement, Vector2 mouseLocationLocal,
            Vector2 mouseLocationGlobal)
        {
            var database = _construction.ElevationGridPayload.SystemContainer.Suite.DataAccessorContainer.DataAccessor;
            SectionTooltipViewData.Model = new SectionTooltipModel(database, profileElement, mouseLocationLocal,
                mouseLocationGlobal, Renderer.Perspective, _debugMode);
            SectionTooltipViewData.Show(mouseLocationLocal);
        }

        /// <summary>
        /// Right-click search radius for the nearest profile whose section data is shown.
        /// </summary>
        private const int _MinimalElementDistanceToDiplaySectionData = 50;

        // Distance given as 0: No range calculation = display all items inside one pixel
        private const int _MinimalElementDistanceToSelect = 0;

        // Distance given as 0: No range calculation = display all items inside one pixel
        private const int _MinimalElementDistanceToHighlight = 0;

        // Distance 10 is necessary to grab a cross section line even when the view is far away
        private const int _MinimalCrossSectionLineDistanceToDrag = 10;

        private void OnMouseUp(object sender, MouseButtonEventArgs arguments)
        {
            // Capture is released first so it never outlives the gesture, even for modes that do
            // nothing here.
            Mouse.Capture(null);

            var mousePositionLocal = Renderer.Control.GetMouseLocation();
            var mousePositionGlobal = Renderer.CoordinateSystem.LocalToGlobal(mousePositionLocal);
            switch (_currentMouseMode)
            {
                case MouseMode.GenerateSection:
                    var profileElement = Renderer.GetElementNearestToCenter<ProfileElement>(
                        mousePositionLocal,
                        _MinimalElementDistanceToDiplaySectionData,
                        true);
                    // Profiles without section locations give no tooltip.
                    if (profileElement != null && profileElement.SectionLocations.Count > 0)
                    {
                        ShowSectionDataByEdge(profileElement, mousePositionLocal, mousePositionGlobal);
                    }

                    break;
                case MouseMode.Click:
                    // Update selected elements, all others will be deselected
                    var controlDown = KeyHelper.ControlDown;

                    // Ctrl is passed on to the selection; only without Ctrl is a measure line
                    // under the cursor checked as well.
                    Renderer.SelectElements(mousePositionLocal, _MinimalElementDistanceToSelect, controlDown);

                    if (!controlDown)
                    {
                        var measureLineElement = Renderer.GetElementNearestToCenter<MeasureLineElement>(
                            mousePositionLocal,
                            _MinimalElementDistanceToSelect,
                            true);
                        // When the measure dialog is confirmed, the view is refitted, all cross
                        // sections are refreshed and rebuilt, and one undo entry is committed; a
                        // cancelled dialog changes nothing.
                        if (measureLineElement != null && UpdateMeasure(_construction, measureLineElement))
                        {
                            ZoomAndCenter();
                            UpdateCrossSectionLines();
                            CrossSectionNotificator.RebuildAndZoom();

                            // The lambda defers the translated label until the version stack asks
                            // for it.
                            _versionStack.Commit(new(() => GlobalTranslation.Instance.Tx("Positionsgröße geändert", 900, 483)));
                        }
                    }

                    break;
                case MouseMode.DragElement:
                    // A drag in which every resize step was rejected leaves no undo entry.
                    if (_cachedWindowElementDragged)
                    {
                        _versionStack.Commit(new(() => GlobalTranslation.Instance.Tx("Positionsgröße geändert", 900, 483)));
                    }

                    // During the drag only the renderer got the moved lines, so the cross-section
                    // views are brought up to date here, once per gesture.
                    if (_cachedSections.Count > 0 || _cachedProfiles.Count > 0)
                    {
                        UpdateCrossSectionLines();
                        CrossSectionNotificator.RebuildAndZoom();
                    }

                    break;
                case MouseMode.DragCamera:
                default:
                    break;
            }

            // Mode and caches are reset for every mode so the next press starts clean.
            _currentMouseMode = MouseMode.None;
            _cachedProfiles.Clear();
            _cachedWindowElementDragged = false;
            _cachedSections.Clear();
        }

        private void OnMouseEnter(object sender, MouseEventArgs arguments)
        {
            // With the left button still down, a drag that left the control continues; otherwise
            // any gesture left over from an earlier press is dropped.
            if (arguments.MouseDevice.LeftButton == MouseButtonState.Pressed)
                return;

            _currentMouseMode = MouseMode.None;
            _cachedProfiles.Clear();
            _cachedWindowElementDragged = false;
            _cachedSections.Clear();
        }

        private void OnMouseLeave(object sender, MouseEventArgs arguments)
        {
            // Lines being dragged are finalised at the point the pointer leaves, as OnMouseUp
            // would do, and the gesture ends there.
            if (_cachedSections.Count > 0)
            {
                UpdateCrossSectionLines();
                _cachedSections.Clear();

                _currentMouseMode = MouseMode.None;
                CrossSectionNotificator.RebuildAndZoom();
            }

            // Clears the resize cursor set while hovering and resets the status to an empty
            // element list.
            Mouse.OverrideCursor = null;

            _statusHandler.Set(Array.Empty<FenestrationElement>(), StatusType.Constant);
        }

        /// <summary>
        /// This method must be called whenever elements are moved, modified or created
        /// </summary>
        public void UpdateCrossSectionLines()
        {
            // The drag path in OnMouseMove calls the renderer with false and leaves both
            // cross-section views untouched; this method brings all three up to date.
            Renderer.ApplyCrossSectionLines(true);
            HorizontalCrossSection.ApplyCrossSectionLines();
            VerticalCrossSection.ApplyCrossSectionLines();
        }

        /// <summary>
        /// Opens the measuring dialog for the line's start and end origins and returns false if it
        /// is not confirmed. On confirm, each dictionary maps a field index to its new distance:
        /// for example {2: 800} passes the index array [2] and a lambda returning 800 for index 2.
        /// Both axes are updated inside one scoped transaction that is committed before returning
        /// true, which tells the caller to refit and record an undo step.
        /// </summary>
        private static bool UpdateMeasure(Construction construction, MeasureLineElement measureLineElement)
        {
            // Measure screen position, update model on success
            var measuringEditor = new MeasuringEditor(construction.Size);
            var startPoint = measureLineElement.StartLocation.Origin;
            var endPoint = measureLineElement.EndLocation.Origin;
            if (!measuringEditor.TryShowDialog(startPoint,
                    endPoint,
                    out var updateDistancesX,
                    out var updateDistancesY))
            {
                return false;
            }

            using var _ = construction.TransactionHandler.CreateScoped("UpdateMeasure");
            construction.Size[FieldDirection.X].UpdateFields(
                (index, _) => updateDistancesX[index],
                updateDistancesX.Keys.ToArray());
            construction.Size[FieldDirection.Y].UpdateFields(
                (index, _) => updateDistancesY[index],
                updateDistancesY.Keys.ToArray());

            construction.TransactionHandler.Commit();
            return true;
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs arguments)
        {
            // Zoom not allowed while an element is dragged
            if (_currentMouseMode == MouseMode.DragElement || arguments.Delta == 0)
                return;

            var mouseLocationLocal = Renderer.Control.GetMouseLocation();
            var zoomIn = arguments.Delta > 0;
            Zoom(mouseLocationLocal.X, mouseLocationLocal.Y, zoomIn);
        }

        public void Zoom(float relativePositionX, float relativePositionY, bool zoomIn)
        {
            // Control coordinates run top-down while the renderer's y axis runs bottom-up, so y is
            // flipped against the control height.
            var zoomPosition = new Vector2(relativePositionX, (float)Renderer.Control.ActualHeight - relativePositionY);

            // Scale before
            var scaleBefore = (zoomPosition - Renderer.Offset) / Renderer.Scale;

            // Zoom in/out
            if (zoomIn)
                Renderer.Scale *= 1.15f;
            else
                Renderer.Scale /= 1.15f;

            // Recomputing the offset keeps that world point under the cursor: cursor (100,100),
            // offset 0, scale 1 gives world (100,100); after zooming in to 1.15 the offset becomes
            // (100,100) - (115,115) = (-15,-15).
            Renderer.Offset = zoomPosition - scaleBefore * Renderer.Scale;
            Renderer.Control.RenderCanvas();
        }

        private void OnMouseMove(object sender, MouseEventArgs arguments)
        {
            // Step size = 1mm if shift is pressed or a cross section line is dragged, else use the user defined value
            var stepSize = KeyHelper.ShiftDown || _cachedSections.Count > 0
                ? 1
                : _userSettings.GeneralSettings.StepSizeInMillimeter;

            var mouseLocationGlobalStart = Renderer.CoordinateSystem.LocalToGlobal(_mouseLocationLocalStart);
            var mouseLocationGlobalLast = Renderer.CoordinateSystem.LocalToGlobal(_mouseLocationLocalLast);

            var mouseLocationLocal = Renderer.Control.GetMouseLocation();
            var mouseLocationGlobal = Renderer.CoordinateSystem.LocalToGlobal(mouseLocationLocal);

            // True once the cursor has moved more than one step from the press point; below that a
            // left press still counts as a click.
            var forceMove =
                !(mouseLocationGlobal - mouseLocationGlobalStart).AlmostEqual(Vector2.Zero, stepSize);
            // The override is cleared on every move and set again only while idling over a
            // cross-section line.
            Mouse.OverrideCursor = null;

            switch (_currentMouseMode)
            {
                case MouseMode.DragCamera:
                    var mouseMoveDistance = mouseLocationLocal - _mouseLocationLocalLast;
                    _mouseLocationLocalLast =
                        Renderer.CoordinateSystem.GlobalToLocal(mouseLocationGlobal);

                    // Y is negated because the renderer's y axis points up, as in Zoom.
                    Renderer.Offset += new Vector2(mouseMoveDistance.X, -mouseMoveDistance.Y);
                    Renderer.Control.RenderCanvas();
                    break;
                // A click past the threshold becomes a drag; from then on the mode stays
                // DragElement, so later moves skip the threshold and mouse up treats it as a drag.
                case MouseMode.Click when forceMove:
                case MouseMode.DragElement:
                    _currentMouseMode = MouseMode.DragElement;

                    // Returns the whole-step distance from the last applied position and may
                    // adjust mouseLocationGlobal through the ref argument; the inverted
                    // perspective mirrors it to match the flipped drawing.
                    var deltaMove =
                        MouseDistanceCalculator.CalculateTravelDistance(mouseLocationGlobalLast, ref mouseLocationGlobal,
                            stepSize);
                    if (Renderer.Perspective == SectionPerspective.Inverted)
                        deltaMove = GeometricalFunctions.MirrorAlongYAxis(deltaMove);

                    if (deltaMove != Point.Empty)
                    {
                        _mouseLocationLocalLast =
                            Renderer.CoordinateSystem.GlobalToLocal(mouseLocationGlobal);

                        if (_cachedSections.Count > 0)
                        {
                            // Lines are moved in place and only the renderer is refreshed; the
                            // cross-section views catch up on mouse up.
                            foreach (var crossSectionKvp in _cachedSections)
                                crossSectionKvp.Transform(deltaMove);

                            Renderer.ApplyCrossSectionLines(false);
                        }
                        else if (_cachedProfiles.Count > 0)
                        {
                            // True when each section of the cached profiles has a fixed unit on at
                            // least one side; All over an empty sequence is also true.
                            var hasOnlyFixedElements = _cachedProfiles.SelectMany(profileElement =>
                                profileElement.SectionLocations.Select(edge => edge.SectionInstance)).All(section =>
                                section.Side1.Sashtype == DatabaseSashType.FixedUnit ||
                                section.Side2.Sashtype == DatabaseSashType.FixedUnit);

                            var controlDown = KeyHelper.ControlDown;
                            // Fixed-only profiles resize with reverse adaption, or without
                            // adaption when Ctrl is held; other profiles resize without adaption,
                            // or with adaption when Ctrl is held.
                            var elementResizeType =
                                (ElevationResizeType)(hasOnlyFixedElements
                                    ? (controlDown
                                        ? ElevationResizeType.CreateWithoutAdaption
                                        : ElevationResizeType.CreateWithReverseAdaption)
                                    : (controlDown
                                        ? ElevationResizeType.CreateWithAdaption
                                        : ElevationResizeType.CreateWithoutAdaption));

                            // Each step is its own transaction: committed when TryResize succeeds,
                            // discarded otherwise, so a rejected step leaves the model unchanged.
                            using var _ = _construction.TransactionHandler.CreateScoped("UpdateMeasure");
                            var constructionHandler = new ElevationResizeController(_construction);
                            if (constructionHandler.TryResize(_cachedProfiles, deltaMove, elementResizeType,
                                    out var mouseDistance))
                            {
                                if (Renderer.Perspective == SectionPerspective.Inverted)
                                    mouseDistance = GeometricalFunctions.MirrorAlongYAxis(mouseDistance);

                                // The reported distance, mirrored for the inverted perspective, is
                                // scaled to screen units and added to the view offset.
                                Renderer.Offset += mouseDistance * Renderer.Scale;
                                _cachedWindowElementDragged = true;
                                _construction.TransactionHandler.Commit();
                            }
                            else
                            {
                                _construction.TransactionHandler.Discard();
                            }
                        }
                    }

                    break;

                // Idling
                case MouseMode.None:
                    // Change mouse cursor only if hovering above a section line
                    var crossSectionLinesUnderMouse = Renderer.GetCrossSectionLines(
                        mouseLocationLocal,
                        _MinimalCrossSectionLineDistanceToDrag);

                    // A horizontal line is moved up and down, hence SizeNS; a vertical one
                    // sideways, hence SizeWE; both under the cursor give SizeAll.
                    var hoveringOverHorizontalSection = crossSectionLinesUnderMouse.Any(
                        crossSectionLine => crossSectionLine.Alignment == Alignment.Horizontal);
                    var hoveringOverVerticalSection = crossSectionLinesUnderMouse.Any(
                        crossSectionLine => crossSectionLine.Alignment == Alignment.Vertical);

                    if (hoveringOverHorizontalSection && hoveringOverVerticalSection)
                        Mouse.OverrideCursor = Cursors.SizeAll;
                    else if (hoveringOverHorizontalSection)
                        Mouse.OverrideCursor = Cursors.SizeNS;
                    else if (hoveringOverVerticalSection)
                        Mouse.OverrideCursor = Cursors.SizeWE;

                    Renderer.HighlightElements(mouseLocationLocal, _MinimalElementDistanceToHighlight);

                    ShowRestrictionToolTip(mouseLocationLocal);
                    break;
            }
        }

        /// <summary>
        /// Shows the message of the first restriction-violation element at the cursor; when there
        /// is none, the tooltip is left as it is.
        /// </summary>
        private void ShowRestrictionToolTip(Vector2 mouseLocationLocal)
        {
            var restrictionViolationElement = Renderer
                .GetElementsByDistanceToCenter(mouseLocationLocal, _MinimalElementDistanceToHighlight, true)
                .Select(rkv => rkv.Item2)
                .OfType<RestrictionViolationElement>().FirstOrDefault();
            if (restrictionViolationElement == null)
                return;

            RestrictionToolTipModel.Description.Value = restrictionViolationElement.CreateMessage();
            RestrictionToolTipModel.Show(mouseLocationLocal);
        }

        /// <summary>
        /// Fits the bounding box into the view with a 15-pixel margin per side. The smaller ratio
        /// becomes the scale and the other axis is centred: a 1030 x 1030 view and a 2000 x 1000
        /// box give zoomX 0.5 and zoomY 1.0, so zoom is 0.5 and translationY = (1030 - 500) / 2 =
        /// 265. A degenerate box or an invalid ratio leaves the view unchanged.
        /// </summary>
        public void ZoomAndCenter()
        {
            var boundingBox = Renderer.BoundingBox();
            if (boundingBox.Height.AlmostZero() || boundingBox.Width.AlmostZero())
                return;

            var zoomX = ((float)Width - 2 * 15) / boundingBox.Width;
            var zoomY = ((float)Height - 2 * 15) / boundingBox.Height;
            if (!DoubleHelper.IsValid(zoomX) || !DoubleHelper.IsValid(zoomY))
                return;

            var zoom = 1.0f;
            float translationX = 0;
            float translationY = 0;
            // Equal ratios fit both axes at once, so no centring offset is needed.
            if (zoomX.AlmostEqual(zoomY))
                zoom = zoomX;

            if (zoomX > zoomY)
            {
                translationX = ((float)Width - boundingBox.Width * zoomY) / 2;
                zoom = zoomY;
            }
            else if (zoomY > zoomX)
            {
                translationY = ((float)Height - boundingBox.Height * zoomX) / 2;
                zoom = zoomX;
            }

            // The offset puts the box's lower-left corner P0 at (15 + translationX, 15 +
            // translationY); with P0 at the origin the example above gives offset (15, 280).
            var originTranslation = new Vector2(translationX, translationY);
            var translationCorrection = new Vector2(15, 15);

            var lowerLeftCornerOfBoundingBox = boundingBox.P0;
            var moveToOrigin = originTranslation -
                               (lowerLeftCornerOfBoundingBox * zoom - translationCorrection);
            Renderer.Offset = moveToOrigin;
            Renderer.Scale = zoom;
            Renderer.Control.RenderCanvas();
        }

        /// <summary>
        /// Both views get the flag before a single rebuild through the notificator.
        /// </summary>
        public void SetCompleteGlazing(bool completeGlazing)
        {
            HorizontalCrossSection.CompleteGlazing = completeGlazing;
            VerticalCrossSection.CompleteGlazing = completeGlazing;

            CrossSectionNotificator.RebuildAndZoom();
        }

        public void SetCrossSectionLine(bool crossSectionLine)
        {
            // Only the renderer's flag changes; the cross-section views are not touched.
            Renderer.CrossSectionLineView = crossSectionLine;
        }

        /// <summary>
        /// The renderer and both views get the same perspective; the views are rebuilt, then the
        /// main drawing is refitted.
        /// </summary>
        public void SetSectionPerspective(SectionPerspective sectionPerspective)
        {
            Renderer.Perspective = sectionPerspective;

            HorizontalCrossSection.PerspectiveView = sectionPerspective;
            VerticalCrossSection.PerspectiveView = sectionPerspective;

            CrossSectionNotificator.RebuildAndZoom();
            ZoomAndCenter();
        }

        public void Dispose()
        {
            // Each member is nulled after disposal, so a second call finds nulls and does nothing.
            Renderer?.Dispose();
            Renderer = null;

            HorizontalCrossSection?.Dispose();
            HorizontalCrossSection = null;

            VerticalCrossSection?.Dispose();
            VerticalCrossSection = null;
        }
    }
}
