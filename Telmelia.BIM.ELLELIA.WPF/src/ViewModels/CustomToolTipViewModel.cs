/*
 * Base view-model for a tooltip that closes itself once the cursor leaves the spot where it was
 * opened. Show records the cursor position, lets the subclass prepare content through BeforeShow,
 * places a zero-size rectangle and sets IsOpen. A repeating timer then polls the cursor every
 * AutoHideInterval milliseconds. When the cursor has moved, TimerTick calls Hide, which disposes
 * the timer and clears IsOpen and the placement.
 */
using System;
using System.Drawing;
using System.Numerics;
using System.Timers;
using System.Windows;
using Telmelia.BIM.Shared.Math;
using Telmelia.BIM.Shared.MVVM;
using Point = System.Drawing.Point;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;

public abstract class CustomToolTipViewModel : NotifyingObject
{
    private const int AutoHideInterval = 100;
    private const int AutoHideDistance = 10;

    private Timer _timer;
    private Vector2 _openedPosition;

    public ObservableObject<bool> IsOpen { get; } = new(false);

    public ObservableObject<Rect> PlacementRectangle { get; } = new(Rect.Empty);

    protected CustomToolTipViewModel()
    {}

    private static Vector2 GetMousePosition()
    {
        Point point = System.Windows.Forms.Cursor.Position;
        return new Vector2(point.X, point.Y);
    }

    private void TimerTick(object sender, EventArgs arguments)
    {
        Vector2 position = GetMousePosition();
        // Each axis is compared to the opening position with AlmostEqual and tolerance
        // AutoHideDistance, so the tooltip stays open only while both axes pass that check.
        bool isEqualX = position.X.AlmostEqual(_openedPosition.X, AutoHideDistance);
        bool isEqualY = position.Y.AlmostEqual(_openedPosition.Y, AutoHideDistance);

        if (isEqualX && isEqualY)
            return;

        // If the mouse moves away, hide the tooltip.
        Hide();
    }

    private void Hide()
    {
        _timer?.Dispose();
        _timer = null;

        IsOpen.Value = false;
        PlacementRectangle.Value = Rect.Empty;
    }


    protected abstract void BeforeShow();

    public void Show(Vector2 position)
    {
        // The auto-hide reference is the cursor position at this moment, not the position
        // argument, which only places the rectangle.
        _openedPosition = GetMousePosition();

        BeforeShow();

        // A repeated Show while the tooltip is open keeps the running timer and only moves the
        // reference point.
        if (_timer == null)
        {
            _timer = new Timer()
            {
                Enabled = true,
                AutoReset = true,
                Interval = AutoHideInterval
            };
            _timer.Elapsed += TimerTick;
        }

        PlacementRectangle.Value = new Rect(position.X, position.Y, 0, 0);
        IsOpen.Value = true;
    }
}
