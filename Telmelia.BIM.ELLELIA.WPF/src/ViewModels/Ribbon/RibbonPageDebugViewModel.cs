using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Ribbon
{
    /// <summary>
    /// Debug ribbon page; its caption is a fixed string that is never passed through the
    /// translation service.
    /// </summary>
    public sealed class RibbonPageDebugViewModel : RibbonPageViewModel
    {
        /// <summary>
        /// Beschriftung im DX-Ribbon
        /// </summary>
        public override TranslatedText Caption { get; } =
            TranslatedText.FromString("DEBUG");

        /// <summary>
        /// Auf Fehler im aktuell geöffneten Konstruktionsmodell prüfen
        /// </summary>
        public RelayCommand CheckConstruction { get; } = new();

        /// <summary>
        /// Konstruktions-Xml des aktuell geöffneten Modells anzeigen
        /// </summary>
        public RelayCommand ShowConstructionXml { get; } = new();

        /// <summary>
        /// Versionsstapel des aktuell geöffneten Modells anzeigen
        /// </summary>
        public RelayCommand ShowVersionStackCurrent { get; } = new();

        /// <summary>
        /// 3D-Xml aus aktuell geöffneter Bestellung generieren und anzeigen
        /// </summary>
        public RelayCommand Show3DXmlGenerated { get; } = new();

        /// <summary>
        /// 3D-Xml aus aktuell geöffneter Bestellung generieren, vereinfachen und anzeigen
        /// </summary>
        public RelayCommand Show3DXmlSimplified { get; } = new();

        /// <summary>
        /// Logviewer öffnen und Logdatei anzeigen
        /// </summary>
        public RelayCommand ShowLogViewer { get; } = new();

        /// <summary>
        /// Querschnittsviewer öffnen
        /// </summary>
        public RelayCommand OpenSectionViewer { get; } = new();

        /// <summary>
        /// Datenbankcaches löschen
        /// </summary>
        public RelayCommand ClearDatabaseCaches { get; } = new();

        /// <summary>
        /// Zeichenfläche der Elevationansicht neu zeichnen
        /// </summary>
        public RelayCommand RedrawElevationRenderer { get; } = new();

        /// <summary>
        /// Benchmark für Zeichenfläche der Elevationansicht durchführen
        /// </summary>
        public RelayCommand BenchmarkElevationRenderer { get; } = new();

        /// <summary>
        /// Gibt an, ob Debugelments der ElevationView gezeichnet werden sollen
        /// </summary>
        public ObservableObject<bool> DrawElevationDebugElements { get; } = new(false);

        /// <summary>
        /// Gibt an, ob Debugelments der SectionView gezeichnet werden sollen
        /// </summary>
        public ObservableObject<bool> DrawSectionDebugElements { get; } = new(false);

        /// <summary>
        /// Gibt an, ob die maximale BoundingBox angezeigt werden soll
        /// </summary>
        public ObservableObject<bool> ShowCompleteBoundingboxEnabled { get; } = new(false);

        /// <summary>
        /// Gibt an, ob die BoundingBoxen (eher MinMax) der einzelnen Elemente angezeigt werden sollen
        /// </summary>
        public ObservableObject<bool> ShowSingleBoundingboxesEnabled { get; } = new(false);

        /// <summary>
        /// Gibt an, ob die Profile an den Schnittpunkten zum Debuggen angezeigt werden sollen
        /// </summary>
        public ObservableObject<bool> ShowProfileDebugCutsExterior { get; } = new(false);

        /// <summary>
        /// Gibt an, ob die Profile an den Schnittpunkten zum Debuggen angezeigt werden sollen
        /// </summary>
        public ObservableObject<bool> ShowProfileDebugCutsInterior { get; } = new(false);

        /// <summary>
        /// GeoGebra im Interpretermodus anzeigen
        /// </summary>
        public RelayCommand ShowGeogebra { get; } = new();

        /// <summary>
        /// Command slot with no behaviour of its own; what it does is bound from outside this
        /// class.
        /// </summary>
        public RelayCommand ShowDebug3DGenerated { get; } = new();

        public RelayCommand ShowDebug3DSimplified { get; } = new();

        /// <summary>
        /// The generated and simplified variants appear as separate command pairs, so both model
        /// forms can be exported independently.
        /// </summary>
        public RelayCommand CreateObjMtlGenerated { get; } = new();

        public RelayCommand CreateObjMtlSimplified { get; } = new();

        /// <summary>
        /// Konstruktionsmodell auf Validität prüfen
        /// </summary>
        public RelayCommand ValidateConstructionXml { get; } = new();

        /// <summary>
        /// Only forwards the perspective view data to the base page; every command and switch is
        /// ready from its initializer.
        /// </summary>
        public RibbonPageDebugViewModel(PerspectiveViewModel perspectiveViewData)
            : base(perspectiveViewData)
        {

        }

        /// <summary>
        /// Left empty on purpose so that suite content never hides or shows any debug control.
        /// </summary>
        public override void SetRibbonMode(Database.Model.SuiteContent suiteContent)
        {
        }
    }
}
