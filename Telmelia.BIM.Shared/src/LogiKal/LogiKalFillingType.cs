/*
 * Filling kinds with explicit numbers, so reordering the members does not change any value. The
 * values run consecutively from 0 to 15, then form a separate block from 95 to 101.
 */
namespace Telmelia.BIM.Shared.LogiKal
{
    public enum LogiKalFillingType
    {
        None = 0,
        GlassWithoutGlazingWithoutBeads = 1,
        GlassWithoutGlazingWithBeads = 2,
        Panel = 3,
        IsolatedGlass = 4,
        DefaultGlass = 5,
        GlassManuallyCreated = 6, // Luflugläser
        PanelManuallyCreated = 7, // Paneele
        DoorFilling = 8,
        GlassObjekt = 9,
        PanelObject = 10,	// Paneel in einfacher Ausfuehrung
        Shutter = 11,
        ProjectGlass = 12,	// Projekt Glas
        GlassMacro = 13,
        ProjectGlassMacro = 14,	// Projekt Glas Makro mit Winkelstaendern
        ExternalDoorFilling = 15,
        /// <summary>
        /// The numbering jumps here from 15 to 95. Casting a number from 16 to 94 gives a value
        /// with no name.
        /// </summary>
        ElevationVentilator = 95,
        GlassVentilator = 96,
        GlassKink = 97,
        IsolatedGlassMono = 98,
        CurtainWallFilling = 99,	// Vorhangfassade (Doppelfassade)
        GlassPocketFiller = 100,	// Füllungstasche;
        IsolatedGlassFireProtected = 101 // Brandschutzglas
    }
}
