using System;
using System.Collections.Generic;
using System.Drawing;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.Reporting.Model;

/// <summary>
/// Übersichtsmodel.
/// </summary>
public sealed class OverviewModel : IDisposable
{
    /// <summary>
    /// Guards against a second Dispose releasing the bitmaps twice.
    /// </summary>
    private bool _disposed;

    #region TextPartIds

    /// <summary>
    /// The captions are looked up on every read, so the report always shows the current UI language
    /// rather than the language at construction time.
    /// </summary>
    public string SuiteText => GlobalTranslation.Instance.Tx("Suite", tableId: 900, captionId: 625);

    public string SerieText => GlobalTranslation.Instance.Tx("Serie", tableId: 900, captionId: 626);
    public string ColorText => GlobalTranslation.Instance.Tx("Farbe", tableId: 900, captionId: 946);
    public string BaseColorText => GlobalTranslation.Instance.Tx("Grundfarbe", tableId: 900, captionId: 776);
    public string InsertionColorText => GlobalTranslation.Instance.Tx("Einsatzfarbe", tableId: 900, captionId: 777);
    public string FrameText => GlobalTranslation.Instance.Tx("Rahmen", tableId: 900, captionId: 628);
    public string AreaText => GlobalTranslation.Instance.Tx("Fläche", tableId: 900, captionId: 630);
    public string AreaLengthText => GlobalTranslation.Instance.Tx("Fläche/Länge", tableId: 900, captionId: 791);
    public string PsiUValueText => GlobalTranslation.Instance.Tx("U-Wert/Psi-Wert", tableId: 900, captionId: 792);
    public string TotalText => GlobalTranslation.Instance.Tx("Gesamt", tableId: 900, captionId: 632);
    public string PositionNameText => GlobalTranslation.Instance.Tx("Positionsname", tableId: 900, captionId: 634);
    public string DateText => GlobalTranslation.Instance.Tx("Datum", tableId: 900, captionId: 635);
    public string ElementTypeText => GlobalTranslation.Instance.Tx("Bereich", tableId: 900, captionId: 636);
    public string InteriorPerspectiveText => GlobalTranslation.Instance.Tx("Innenansicht", tableId: 900, captionId: 637);
    public string ExteriorPerspectiveText => GlobalTranslation.Instance.Tx("Außenansicht", tableId: 900, captionId: 638);
    public string ProfileText => GlobalTranslation.Instance.Tx("Profil", tableId: 900, captionId: 639);
    public string CrossSectionText => GlobalTranslation.Instance.Tx("Schnittzeichnung", tableId: 900, captionId: 640);
    public string PerspectiveText => GlobalTranslation.Instance.Tx("Ansicht", tableId: 900, captionId: 720);
    public string PositionsPresentationText => GlobalTranslation.Instance.Tx("Positionsdarstellung", tableId: 900, captionId: 721);
    public string AroundUValueText => GlobalTranslation.Instance.Tx("Ungefähr zu erwartender U-Wert", tableId: 900, captionId: 793);
    public string CommentText => GlobalTranslation.Instance.Tx("Kommentar", tableId: 900, captionId: 161);
    public string DescriptionText => GlobalTranslation.Instance.Tx("Kurzbeschreibung", tableId: 900, captionId: 127);

    #endregion

    /// <summary>
    /// Suite.
    /// </summary>
    public string Suite { get; set; }

    /// <summary>
    /// Serie.
    /// </summary>
    public string Serie { get; set; }

    /// <summary>
    /// Beschichtungsfarbe außen.
    /// </summary>
    public string ProfileColorOutside { get; set; }

    /// <summary>
    /// Oberflächenbehandlung außen.
    /// </summary>
    public string InsertionColorOutside { get; set; }

    /// <summary>
    /// Beschichtungsfarbe innen.
    /// </summary>
    public string ProfileColorInside { get; set; }

    /// <summary>
    /// Oberflächenbehandlung innen.
    /// </summary>
    public string InsertionColorInside { get; set; }

    /// <summary>
    /// Rahmen.
    /// </summary>
    public string Frame { get; set; }

    /// <summary>
    /// U-Wert.
    /// </summary>
    public string UwValue { get; set; }

    /// <summary>
    /// Kommentar.
    /// </summary>
    public string Comment { get; set; }

    /// <summary>
    /// Kurzbeschreibung.
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// Gesamtfläche.
    /// </summary>
    public string TotalArea { get; set; }

    /// <summary>
    /// Firmenname.
    /// </summary>
    public string BrandingManufacturer { get; set; }

    /// <summary>
    /// Firmen-Homepage.
    /// </summary>
    public string BrandingHomepageUrl { get; set; }

    /// <summary>
    /// Positionsname.
    /// </summary>
    public string PositionName { get; set; }

    /// <summary>
    /// Gerendertes Bild.
    /// </summary>
    public Bitmap PreviewImage { get; set; }

    /// <summary>
    /// Gerenderte Ansicht.
    /// </summary>
    public Bitmap ElevationImage { get; set; }

    /// <summary>
    /// Gruppen der Baukomponenten.
    /// </summary>
    public List<ElementEntryGroup> ElementEntryGroups { get; } = new List<ElementEntryGroup>();

    /// <summary>
    /// Schnittzeichnungs-Daten.
    /// </summary>
    public List<CrossSectionData> CrossSectionDatas { get; } = new List<CrossSectionData>();

    /// <summary>
    /// Exportiere Schnitte.
    /// </summary>
    public bool ExportCuts { get; set; }

    /// <summary>
    /// Position exportieren.
    /// </summary>
    public bool ExportPositionImage { get; set; }

    /// <summary>
    /// Innen- oder Außenansicht?
    /// </summary>
    public bool InteriorPerspective { get; set; }

    /// <summary>
    /// Soll der Wärmeübergang berechnet werden?
    /// </summary>
    public bool HeatTransferCalculation { get; set; }

    /// <summary>
    /// Kommentar vorhanden?
    /// </summary>
    public bool ShowComment { get; set; }

    /// <summary>
    /// Beschreibung vorhanden?
    /// </summary>
    public bool ShowDescription { get; set; }

    /// <summary>
    /// Soll die intakte Farbe angezeigt werden? (Einfarbig)
    /// </summary>
    public bool ShowCompleteColor { get; set; }

    /// <summary>
    /// Sollen die Ansichts-Farben angezeigt werden? (Zwei intakte Farben)
    /// </summary>
    public bool ShowPerspectiveColor { get; set; }

    /// <summary>
    /// Sollen die einzelne Farben angezeigt werden? (Zwei einzelne Farben)
    /// </summary>
    public bool ShowSeparatedColor { get; set; }

    /// <inheritdoc />
    public void Dispose()
    {
        // Dispose may be called more than once, for example by a using block and by an explicit
        // call; only the first call releases anything.
        if (_disposed)
        {
            return;
        }

        // The model owns every bitmap assigned to it, including the cross-section drawings, so
        // nothing may use them after Dispose.
        ElevationImage?.Dispose();
        PreviewImage?.Dispose();
        foreach (CrossSectionData crossSectionData in CrossSectionDatas)
        {
            // CrossSectionData rejects a null bitmap, so the null check only covers instances
            // created some other way.
            crossSectionData.Bitmap?.Dispose();
        }

        _disposed = true;
    }
}
