/*
 * Shows cross-section cuts of a construction along one alignment on a Skia canvas, and lets the
 * user pan with the middle mouse button and zoom with the wheel. It subscribes to a shared
 * notificator. OnNext calls record pending work in the _drawingState flags, rebuild the render
 * elements and report this view's scale. OnCompleted then runs ExecuteAction, which centers by the
 * notificator's zoom factor, repaints and clears the flags. Width, Height and debug-drawing
 * changes are routed through the notificator instead of redrawing directly, so they come back
 * through the same observer path.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Telmelia.BIM.ELLELIA.Renderer.Skia;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Enums;
using Telmelia.BIM.Shared.Math;
using Telmelia.BIM.Shared.MVVM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Windows.Input;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels
{
    public sealed class CrossSectionViewModel : NotifyingObject, IObserver<CrossSectionArgumentType>, IDisposable
    {
        private SectionPerspective _perspectiveView;
        private readonly Construction _construction;
        private readonly CrossSectionBuilder _crossSectionBuilder;
        private readonly Alignment _alignment;
        private readonly CrossSectionLineContainer _crossSectionLines;
        private readonly CrossSectionNotificator _crossSectionNotificator;
        private IDisposable _crossSectionCalculatorUnsubscriber;
        private double _height;
        private double _width;
        private bool _drawDebugElements;

        private Vector2 _startPoint;
        /// <summary>
        /// Starts as Rebuild, not None, so the first OnCompleted after construction is not skipped
        /// and the canvas gets painted.
        /// </summary>
        private CrossSectionActions _drawingState = CrossSectionActions.Rebuild;
        private readonly SkiaRenderable _renderer = new SkiaRenderable(15f);

        public SkiaRenderable Renderer { get => _renderer; }

        public CrossSectionViewModel(Construction construction, Alignment alignment, CrossSectionLineContainer crossSectionLines, CrossSectionNotificator crossSectionNotificator)
        {
            _construction = construction ?? throw new ArgumentNullException(nameof(construction));
            _crossSectionBuilder = new CrossSectionBuilder(construction);
            _alignment = alignment;
            _crossSectionLines = crossSectionLines ?? throw new ArgumentNullException(nameof(crossSectionLines));
            _crossSectionNotificator = crossSectionNotificator ?? throw new ArgumentNullException(nameof(crossSectionNotificator));
            // The returned handle is kept so Dispose can end the subscription; from here on the
            // notificator may call OnNext and OnCompleted.
            _crossSectionCalculatorUnsubscriber = _crossSectionNotificator.Subscribe(this);

            Renderer.Control.MouseMove += MouseMoveEvent;
            Renderer.Control.MouseDown += MouseDownEvent;
            Renderer.Control.MouseUp += MouseUpEvent;
            Renderer.Control.MouseWheel += MouseWheelEvent;
            Renderer.Control.MouseLeave += MouseLeaveEvent;
        }

        public SectionPerspective PerspectiveView 
        { 
            get
            {
                return _perspectiveView;
            }
            set
            {
                // Setting the same perspective again skips both the flag change and the repaint.
                if (_perspectiveView == value)
                {
                    return;
                }
                _perspectiveView = value;
                // Only marks a rebuild as pending and repaints with the current elements; new
                // elements for the changed perspective are produced when a Rebuild notification
                // reaches OnNext.
                _drawingState = CrossSectionActions.Rebuild;
                Renderer.Control.RenderCanvas();
            }
        }

        public double Height
        {
            get 
            {
                return _height;
            }

            set
            {
                // Values within AlmostEqual's tolerance of the stored one are ignored, so no Zoom
                // flag, notificator call or property notification follows.
                if (_height.AlmostEqual(value))
                {
                    return;
                }
                _height = value;
                _drawingState = CrossSectionActions.Zoom;
                // No redraw happens here; the new size takes effect when the notificator's calls
                // come back through OnNext and OnCompleted.
                _crossSectionNotificator.ChangeDimensions();
                OnPropertyChanged(nameof(Height));
            }
        }

        public double Width
        {
            get
            {
                return _width;
            }

            set
            {
                if (_width.AlmostEqual(value))
                {
                    return;
                }
                _width = value;
                _drawingState = CrossSectionActions.Zoom;
                _crossSectionNotificator.ChangeDimensions();
                OnPropertyChanged(nameof(Width));
            }
        }

        private enum MouseMode
        {
            None,
            Drag,
        }

        private MouseMode _currentMouseMode;

        public void MouseDownEvent(object sender, MouseButtonEventArgs arguments)
        {
            // Marked handled for every button, not only the middle one, so the event goes no
            // further than this handler.
            arguments.Handled = true;

            if (arguments.ChangedButton != MouseButton.Middle)
            {
                return;
            }

            // A single middle click starts a drag from the current pointer position. A double
            // middle click re-centers by the shared zoom factor and repaints at once.
            switch (arguments.ClickCount)
            {
                case 1:
                    _currentMouseMode = MouseMode.Drag;
                    _startPoint = Renderer.Control.GetMouseLocation();
                    break;

                case 2:
                    _drawingState = CrossSectionActions.Zoom;
                    ExecuteAction();
                    break;
            }
        }

        public void MouseLeaveEvent(object sender, MouseEventArgs arguments)
        {
            _currentMouseMode = MouseMode.None;
        }

        public void MouseMoveEvent(object sender, MouseEventArgs arguments)
        {
            arguments.Handled = true;

            if (_currentMouseMode != MouseMode.Drag)
            {
                return;
            }

            var currentPos = Renderer.Control.GetMouseLocation();
            // Y is negated when applied to the offset, so a pointer move of (5, 10) adds (5, -10)
            // to Renderer.Offset.
            var move = currentPos - _startPoint;
            Renderer.Offset += new Vector2(move.X, -move.Y);
            // The start point moves with the pointer, so each event adds only the distance since
            // the previous event rather than since the button press.
            _startPoint = currentPos;
            Renderer.Control.RenderCanvas();
        }

        public void MouseUpEvent(object sender, MouseButtonEventArgs arguments)
        {
            arguments.Handled = true;
            _currentMouseMode = MouseMode.None;
        }

        public void MouseWheelEvent(object sender, MouseWheelEventArgs arguments)
        {
            // Wheel input is ignored while dragging and when the delta is zero.
            if (_currentMouseMode == MouseMode.Drag)
            {
                return;
            }

            if (arguments.Delta == 0)
            {
                return;
            }

            var centerPoint = Renderer.Control.GetMouseLocation();
            var scaleDirection = arguments.Delta > 0;

            // Zooms by a factor of 1.3 with the cursor position as the fixed point; a positive
            // delta passes true as the direction flag and a negative delta passes false.
            _renderer.Zoom(1.3f, centerPoint, scaleDirection);
            Renderer.Control.RenderCanvas();
        }

        public bool CompleteGlazing 
        {
            get
            {
                return _crossSectionBuilder.CompleteGlazing;
            }
            
            set
            {
                _crossSectionBuilder.CompleteGlazing = value;
                // Neither notifies nor repaints; the new setting is used by the next Rebuild call.
                _drawingState = CrossSectionActions.Rebuild;
            }
        }

        public void ApplyCrossSectionLines()
        {
            _drawingState = CrossSectionActions.Rebuild;
            // The rebuild and zoom are carried out when the notificator calls back into OnNext and
            // OnCompleted.
            _crossSectionNotificator.RebuildAndZoom();
        }

        public void SetDrawDebugElements(bool drawDebugElements)
        {
            _drawDebugElements = drawDebugElements;
            // No local flag is set here; the flag is set when the Rebuild notification arrives in
            // OnNext.
            _crossSectionNotificator.Rebuild();
        }


        /// <summary>
        /// With Rebuild|Zoom (3) pending, it centers by the notificator's zoom factor and then
        /// repaints. With only Rebuild (1), it just repaints. With None, it does nothing. The flags
        /// are cleared in every case.
        /// </summary>
        public void ExecuteAction()
        {
            if (_drawingState.HasFlag(CrossSectionActions.Zoom))
            {
                float scale = (float)_crossSectionNotificator.GetZoomFactor();
                _renderer.CenterDrawingByScale(scale);
            }

            if (_drawingState != CrossSectionActions.None)
            {
                Renderer.Control.RenderCanvas();
            }

            _drawingState = CrossSectionActions.None;
        }

        /// <summary>
        /// Replaces all render elements. For each cut line on this alignment, endpoints are derived
        /// from the construction's absolute size, blocks are cut by the builder, and each block
        /// element is cloned through the alignment/perspective transform. With no matching lines,
        /// the drawing becomes empty.
        /// </summary>
        private void Rebuild()
        {
            List<RenderElement> renderElements = new List<RenderElement>();
            var constructionSize = _construction.Size.CalculateAbsolutes().GetSize();
            Matrix3x2 matrix = CrossSectionBuilder.CreateTransformation(_alignment, _perspectiveView);
            // Only lines belonging to this view's alignment are cut.
            foreach (var sectionLine in _crossSectionLines.Items.Where(crossSectionLine => crossSectionLine.Alignment == _alignment))
            {
                sectionLine.GetSectionLineValues(constructionSize, out var startPoint, out var endPoint, 1);
                IEnumerable<Block> blocks = _crossSectionBuilder.BuildByCut(startPoint, endPoint);

                foreach (var blockElement in blocks.SelectMany((block) => block.Elements))
                {
                    BlockRenderElement blockRenderElement = new BlockRenderElement(blockElement.CloneTransformed(matrix), DepthSpan.Zero, 1, _drawDebugElements);
                    renderElements.Add(blockRenderElement);

                }
            }
            _renderer.SetRenderElements(renderElements);
        }

        void IObserver<CrossSectionArgumentType>.OnNext(CrossSectionArgumentType value)
        {
            // Each case ORs its flag into the pending state, so work from several notifications
            // accumulates until OnCompleted. RebuildAndZoom rebuilds before measuring scale, so
            // the reported scale reflects the new elements.
            switch (value)
            {
                case CrossSectionArgumentType.Zoom:
                    _drawingState |= CrossSectionActions.Zoom;
                    _crossSectionNotificator.ZoomChanged(_alignment, _renderer.CalculateScale());
                    break;

                case CrossSectionArgumentType.Rebuild:
                    _drawingState |= CrossSectionActions.Rebuild;
                    Rebuild();
                    break;

                case CrossSectionArgumentType.RebuildAndZoom:
                    _drawingState |= CrossSectionActions.Rebuild;
                    _drawingState |= CrossSectionActions.Zoom;
                    Rebuild();
                    _crossSectionNotificator.ZoomChanged(_alignment, _renderer.CalculateScale());
                    break;

                default:
                    // Any value outside the three handled ones throws.
                    throw new Exception(nameof(value));
            }
        }

        /// <summary>
        /// Errors from the notificator are ignored.
        /// </summary>
        void IObserver<CrossSectionArgumentType>.OnError(Exception error)
        {
        }

        void IObserver<CrossSectionArgumentType>.OnCompleted()
        {
            // Nothing pending means no centering and no repaint.
            if (_drawingState == CrossSectionActions.None)
            {
                return;
            }

            ExecuteAction();
        }

        public void Dispose()
        {
            _crossSectionCalculatorUnsubscriber?.Dispose();
            // Clearing the field makes a second Dispose call do nothing.
            _crossSectionCalculatorUnsubscriber = null;
        }

        /// <summary>
        /// Flags allow Rebuild and Zoom to be pending together as the value 3.
        /// </summary>
        [Flags]
        private enum CrossSectionActions
        {
            None = 0,
            Rebuild = 1,
            Zoom = 2,
        }
    }
}
