/*
 * Draws a grid of TileRows by TileColumns tile outlines on a canvas and lets the mouse pick a
 * tile. Every tile from the top-left corner to TileCurrent is outlined with the selection brush,
 * and the rest with the border brush. Mouse moves and presses map the pointer to a clamped column
 * and row and store them in TileCurrent. That property's change callback invalidates the visual,
 * so OnRender redraws. A press then runs Command with CommandParameter when it can execute.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telmelia.BIM.ELLELIA.Core.Math;

using Point = System.Windows.Point;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views
{
    public sealed partial class TileControlView : Canvas, ICommandSource
    {
        public TileControlView()
        {
            // Rounds this control's layout sizes and positions to whole pixels.
            UseLayoutRounding = true;
            InitializeComponent();
        }

        #region Rendering

        /// <summary>
        /// Every visual property uses RepaintCallback, so changing the current tile, a brush, a
        /// size or a grid count triggers a redraw. TileCurrent holds the column in X and the row in
        /// Y. Its default (0,0) selects only the top-left tile.
        /// </summary>
        public static readonly DependencyProperty TileCurrentProperty = DependencyProperty.RegisterAttached("TileCurrent", typeof(System.Drawing.Point), typeof(TileControlView), new FrameworkPropertyMetadata(
            System.Drawing.Point.Empty, RepaintCallback));

        public static readonly DependencyProperty TileBorderSizeProperty = DependencyProperty.RegisterAttached("TileBorderSize", typeof(int), typeof(TileControlView), new FrameworkPropertyMetadata(
            (int)2, RepaintCallback));

        public static readonly DependencyProperty TileBorderProperty = DependencyProperty.RegisterAttached("TileBorder", typeof(Brush), typeof(TileControlView), new FrameworkPropertyMetadata(
            new SolidColorBrush(Colors.Gray), RepaintCallback));

        public static readonly DependencyProperty TileSelectionBorderProperty = DependencyProperty.RegisterAttached("TileSelectionBorder", typeof(Brush), typeof(TileControlView), new FrameworkPropertyMetadata(
            new SolidColorBrush(Colors.OrangeRed), RepaintCallback));

        public static readonly DependencyProperty TileRowsProperty = DependencyProperty.RegisterAttached("TileRows", typeof(int), typeof(TileControlView), new FrameworkPropertyMetadata(
            (int)10, RepaintCallback));

        public static readonly DependencyProperty TileColumnsProperty = DependencyProperty.RegisterAttached("TileColumns", typeof(int), typeof(TileControlView), new FrameworkPropertyMetadata(
            (int)10, RepaintCallback));

        public static readonly DependencyProperty TileSpaceProperty = DependencyProperty.RegisterAttached("TileSpace", typeof(int), typeof(TileControlView), new FrameworkPropertyMetadata(
            (int)2, RepaintCallback));

        /// <summary>
        /// The properties are registered as attached, so they can be set on other elements; for
        /// those the cast yields null and nothing is invalidated.
        /// </summary>
        private static void RepaintCallback(DependencyObject sender, DependencyPropertyChangedEventArgs arguments)
        {
            (sender as TileControlView)?.InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            Render(drawingContext);
        }

        private void Render(DrawingContext drawingContext)
        {
            // This is the drawing pitch minus one gap. Example: ActualHeight 222, TileSpace 2 and
            // TileRows 10 give 220 / 10 - 2 = 20, and truncation drops any fraction.
            var tileHeight = Math.Truncate((ActualHeight - TileSpace) / TileRows - TileSpace);
            var tileWidth = Math.Truncate((ActualWidth - TileSpace) / TileColumns - TileSpace);

            var selectionGeometry = new StreamGeometry();
            var selectionContext = selectionGeometry.Open();

            var borderGeometry = new StreamGeometry();
            var borderContext = borderGeometry.Open();

            for (var i = 0; i <= TileRows - 1; i++)
            {
                for (var j = 0; j <= TileColumns - 1; j++)
                {
                    // Each tile starts one gap in, plus one gap and one tile per earlier cell, and
                    // is drawn one gap short of the tile size. With the numbers above, row 0 spans
                    // 2 to 20 and row 1 spans 24 to 42, which is a pitch of 22.
                    var rectangle = new Rectangle2(
                        new System.Numerics.Vector2((float)(TileSpace * (j + 1) + j * tileWidth), (float)(TileSpace * (i + 1) + i * tileHeight)),
                        new System.Numerics.Vector2((float)(TileSpace * (j + 1) + j * tileWidth + tileWidth - TileSpace),
                            (float)(TileSpace * (i + 1) + i * tileHeight + tileHeight - TileSpace)));

                    // The selection is the inclusive block from the top-left tile to TileCurrent.
                    // For TileCurrent (2,1), rows 0–1 and columns 0–2 are selected, which is six
                    // tiles.
                    if (i <= TileCurrent.Y && j <= TileCurrent.X)
                    {
                        RenderRectangle(selectionContext, rectangle);
                    }
                    else
                    {
                        RenderRectangle(borderContext, rectangle);
                    }
                }
            }

            // A StreamGeometryContext has to be closed before its geometry is drawn, so each
            // context is closed just before its DrawGeometry call.
            borderContext.Close();

            // The brush is also passed as fill, but every figure begins unfilled, so only outlines
            // of width TileBorderSize appear.
            drawingContext.DrawGeometry(TileBorder, new Pen(TileBorder, TileBorderSize), borderGeometry);

            selectionContext.Close();

            drawingContext.DrawGeometry(TileSelectionBorder, new Pen(TileSelectionBorder, TileBorderSize), selectionGeometry);
        }

        /// <summary>
        /// Adds one closed, unfilled figure with stroked edges from top-left through top-right and
        /// bottom-right to bottom-left. The closing edge back to top-left comes from isClosed.
        /// </summary>
        private void RenderRectangle(StreamGeometryContext context, Rectangle2 rectangle)
        {
            context.BeginFigure(new Point(rectangle.TopLeft.X, rectangle.TopLeft.Y), false, true);
            context.LineTo(new Point(rectangle.TopRight.X, rectangle.TopRight.Y), true, true);
            context.LineTo(new Point(rectangle.BottomRight.X, rectangle.BottomRight.Y), true, true);
            context.LineTo(new Point(rectangle.BottomLeft.X, rectangle.BottomLeft.Y), true, true);
        }

        public System.Drawing.Point TileCurrent
        {
            get => (System.Drawing.Point)GetValue(TileCurrentProperty);
            set => SetValue(TileCurrentProperty, value);
        }

        public int TileBorderSize
        {
            get => (int)GetValue(TileBorderSizeProperty);
            set => SetValue(TileBorderSizeProperty, value);
        }

        public Brush TileBorder
        {
            get => (Brush)GetValue(TileBorderProperty);
            set => SetValue(TileBorderProperty, value);
        }

        public Brush TileSelectionBorder
        {
            get => (Brush)GetValue(TileSelectionBorderProperty);
            set => SetValue(TileSelectionBorderProperty, value);
        }

        public int TileRows
        {
            get => (int)GetValue(TileRowsProperty);
            set => SetValue(TileRowsProperty, value);
        }

        public int TileColumns
        {
            get => (int)GetValue(TileColumnsProperty);
            set => SetValue(TileColumnsProperty, value);
        }

        public int TileSpace
        {
            get => (int)GetValue(TileSpaceProperty);
            set => SetValue(TileSpaceProperty, value);
        }

        /// <summary>
        /// Hovering updates TileCurrent, so the highlighted block follows the pointer live.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs arguments)
        {
            base.OnMouseMove(arguments);

            OnMouse(arguments);
        }

        /// <summary>
        /// The pressed tile is stored before the command runs, so TileCurrent is right even when no
        /// move preceded the press.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs arguments)
        {
            base.OnMouseDown(arguments);

            OnMouse(arguments);

            ExecuteCommand();
        }

        private void OnMouse(MouseEventArgs arguments)
        {
            // Unlike Render, the gap is not subtracted here, so this is the full per-tile pitch.
            // With the example numbers, 220 / 10 = 22, and a pointer at Y 50 gives row 2 (50 / 22,
            // truncated).
            var tileHeight = Math.Truncate((ActualHeight - TileSpace) / TileRows);
            var tileWidth = Math.Truncate((ActualWidth - TileSpace) / TileColumns);

            var position = arguments.GetPosition(this);

            var y = (int)(position.Y / tileHeight);
            var x = (int)(position.X / tileWidth);

            // Positions beyond the grid clamp to the nearest valid index; for example, Y 221 gives
            // 10, which clamps to row 9.
            y = y > TileRows - 1
                ? TileRows - 1
                : y < 0
                    ? 0
                    : y;

            x = x > TileColumns - 1 ? TileColumns - 1 : x < 0 ? 0 : x;

            var tileCurrent = new System.Drawing.Point(x, y);

            // Writing an unchanged tile is skipped, so a move within the same tile sets nothing.
            if (tileCurrent == TileCurrent)
            {
                return;
            }

            TileCurrent = tileCurrent;
        }

        #endregion

        #region Input

        /// <summary>
        /// Command, CommandParameter and CommandTarget make up the ICommandSource members, and a
        /// press runs Command through ExecuteCommand.
        /// </summary>
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(TileControlView), new UIPropertyMetadata(
            (PropertyChangedCallback)null));

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(TileControlView), new UIPropertyMetadata(
            (PropertyChangedCallback)null));

        public IInputElement CommandTarget
        {
            get => (IInputElement)GetValue(CommandTargetProperty);
            set => SetValue(CommandTargetProperty, value);
        }

        public static readonly DependencyProperty CommandTargetProperty = DependencyProperty.Register("CommandTarget", typeof(IInputElement), typeof(TileControlView), new UIPropertyMetadata(
            (PropertyChangedCallback)null));

        /// <summary>
        /// A null Command is ignored, and Execute runs only when CanExecute accepts the same
        /// parameter.
        /// </summary>
        private void ExecuteCommand()
        {
            var command = Command;

            if (command == null)
                return;

            var parameter = CommandParameter;

            if (command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }

        #endregion
    }
}
