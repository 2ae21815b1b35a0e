/*
 * Chooses a default SymbolView for the user's region, falling back to HandleBasedEurope. The
 * parameterless overload passes the current UI culture to the other overload, which reads the
 * user's nation geo ID and looks it up in SymbolViewRegionDefaults.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Telmelia.BIM.Shared.NativeMethods;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;

public static class SymbolViewLocations
{
    #region Fields

    /// <summary>
    /// Keys are geo IDs as returned by GetUserGeoID or RegionInfo.GeoId; any ID absent here gets
    /// HandleBasedEurope.
    /// </summary>
    public static IReadOnlyDictionary<int, SymbolView> SymbolViewRegionDefaults { get; } = new Dictionary<int, SymbolView>
    {
        {94, SymbolView.HandleBasedEurope},
        {113, SymbolView.HingeBasedUk},
        {242, SymbolView.HingeBasedUk}
    };

    #endregion

    #region Methods

    public static SymbolView GetSymbolViewByRegion()
    {
        return GetSymbolViewByRegion(CultureInfo.CurrentUICulture);
    }

    public static SymbolView GetSymbolViewByRegion(CultureInfo cultureInfo)
    {
        if (cultureInfo == null) throw new ArgumentNullException(nameof(cultureInfo));

        // A neutral culture skips the lookup entirely, e.g. CultureInfo("en") gives
        // HandleBasedEurope with no native call; for a specific culture only the user's region is
        // consulted, not the culture's own.
        if (!cultureInfo.IsNeutralCulture)
        {
            int geoId;
            // Without kernel32 (Mono on Linux) the user's region comes from the current culture of the process.
            try { geoId = Kernel32NativeMethods.GetUserGeoID(Kernel32NativeMethods.GeoClass.Nation); }
            catch (Exception exception) when (exception is DllNotFoundException or EntryPointNotFoundException) { geoId = RegionInfo.CurrentRegion.GeoId; }
            // Only DllNotFoundException and EntryPointNotFoundException are caught above; any
            // other failure of the native call propagates. An ID with no entry falls through to
            // the default.
            if (SymbolViewRegionDefaults.TryGetValue(geoId, out var symbolView)) return symbolView;
        }

        return SymbolView.HandleBasedEurope;
    }

    #endregion
}
