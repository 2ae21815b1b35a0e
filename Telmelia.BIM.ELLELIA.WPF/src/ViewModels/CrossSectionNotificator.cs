/*
 * Records zoom values reported per alignment and lets observers subscribe to cross-section
 * notifications. ZoomChanged only records a value, and GetZoomFactor combines the two base-window
 * values into one factor. ChangeDimensions, RebuildAndZoom and Rebuild each push a single
 * CrossSectionArgumentType and then signal completion through the same ObserverManager that
 * Subscribe registers observers with.
 */
using System;
using System.Collections.Generic;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Enums;
using Telmelia.BIM.Shared.Observable;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;

public sealed class CrossSectionNotificator : IObservable<CrossSectionArgumentType>
{
    private readonly ObserverManager<CrossSectionArgumentType> _observerManager = new ObserverManager<CrossSectionArgumentType>();

    /// <summary>
    /// Latest zoom for each alignment; a later report for the same alignment replaces the earlier
    /// one, and only the two base-window entries are ever read.
    /// </summary>
    private readonly Dictionary<Alignment, double> _zoomByAlignment = new Dictionary<Alignment, double>();

    /// <summary>
    /// Returns the smaller of the inside and outside base-window zooms, for example outside 1.5 and
    /// inside 0.8 give 0.8. If either value is missing or fails DoubleHelper.IsValid, the result is
    /// NaN rather than the one value that is present.
    /// </summary>
    public double GetZoomFactor()
    {
        if (!_zoomByAlignment.TryGetValue(Alignment.BaseWindowOutside, out var zoomBaseWindowOutside) || !DoubleHelper.IsValid(zoomBaseWindowOutside))
        {
            return double.NaN;
        }

        if (!_zoomByAlignment.TryGetValue(Alignment.BaseWindowInside, out var zoomBaseWindowInside) || !DoubleHelper.IsValid(zoomBaseWindowInside))
        {
            return double.NaN;
        }

        return zoomBaseWindowInside < zoomBaseWindowOutside ? zoomBaseWindowInside : zoomBaseWindowOutside;
    }

    public void ZoomChanged(Alignment alignment, double zoom)
    {
        _zoomByAlignment[alignment] = zoom;
    }

    public void ChangeDimensions()
    {
        // Sends Zoom as the value for this method, followed by completion.
        _observerManager.OnNext(CrossSectionArgumentType.Zoom);
        _observerManager.OnCompleted();
    }

    public void RebuildAndZoom()
    {
        _observerManager.OnNext(CrossSectionArgumentType.RebuildAndZoom);
        _observerManager.OnCompleted();
    }

    public void Rebuild()
    {
        _observerManager.OnNext(CrossSectionArgumentType.Rebuild);
        _observerManager.OnCompleted();
    }

    /// <summary>
    /// Observers are registered with the same manager that the three notify methods publish
    /// through.
    /// </summary>
    public IDisposable Subscribe(IObserver<CrossSectionArgumentType> observer)
    {
        return _observerManager.Subscribe(observer);
    }
}
