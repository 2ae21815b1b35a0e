/*
 * Holds the flat data bound to the overview report: translated labels, formatted values, display
 * flags, entry groups, cross sections and images. It owns the preview, elevation and cross-section
 * bitmaps, and Dispose releases them once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using static Telmelia.Framework.Translation.GlobalTranslation;

namespace Telmelia.BIM.ELLELIA.Exchange.Report.Model
{
    public sealed class OverviewModel: IDisposable
    {

        /// <summary>
        /// Each label getter calls the translator on every read, so it follows the language active
        /// when the report reads it, whereas CrossSectionData fixes its captions at construction.
        /// </summary>
        public string SuiteText { get { return Instance.Tx("Suite", 900, 625); } }

        public string SerieText { get { return Instance.Tx("Serie", 900, 626); } }

        public string ColorText { get { return Instance.Tx("Farbe", 900, 946); } }

        public string BaseColorText { get { return Instance.Tx("Grundfarbe", 900, 776); } }

        public string InsertionColorText { get { return Instance.Tx("Einsatzfarbe", 900, 777); } }

        public string FrameText { get { return Instance.Tx("Rahmen", 900, 628); } }

        public string AreaText { get { return Instance.Tx("Fläche", 900, 630); } }

        public string AreaLengthText { get { return Instance.Tx("Fläche/Länge", 900, 791); } }

        public string PsiUValueText { get { return Instance.Tx("U-Wert/Psi-Wert", 900, 792); } }

        public string TotalText { get { return Instance.Tx("Gesamt", 900, 632); } }

        public string PositionNameText { get { return Instance.Tx("Positionsname", 900, 634); } }

        public string DateText { get { return Instance.Tx("Datum", 900, 635); } }

        public string ElementTypeText { get { return Instance.Tx("Bereich", 900, 636); } }

        public string InteriorPerspectiveText { get { return Instance.Tx("Innenansicht", 900, 637); } }

        public string ExteriorPerspectiveText { get { return Instance.Tx("Außenansicht", 900, 638); } }

        public string ProfileText { get { return Instance.Tx("Profil", 900, 639); } }

        public string CrossSectionText { get { return Instance.Tx("Schnittzeichnung", 900, 640); } }

        public string PerspectiveText { get { return Instance.Tx("Ansicht", 900, 720); } }

        public string PositionsPresentationText { get { return Instance.Tx("Positionsdarstellung", 900, 721); } }

        public string AroundUValueText { get { return Instance.Tx("Ungefähr zu erwartender U-Wert", 900, 793); } }

        public string CommentText { get { return Instance.Tx("Kommentar", 900, 161); } }

        public string DescriptionText { get { return Instance.Tx("Kurzbeschreibung", 900, 127); } }

        /// <summary>
        /// These strings arrive from OverviewController already formatted, with units included.
        /// </summary>
        public string Suite { get; set; }

        public string Serie { get; set; }

        public string ProfileColorOutside { get; set; }

        public string InsertionColorOutside { get; set; }

        public string ProfileColorInside { get; set; }

        public string InsertionColorInside { get; set; }

        public string Frame { get; set; }

        public string UwValue { get; set; }

        public string Comment { get; set; }

        public string Description { get; set; }

        public string TotalArea { get; set; }

        public string BrandingManufacturer { get; set; }

        public string BrandingHomepageUrl { get; set; }

        public string PositionName { get; set; }

        public Bitmap PreviewImage { get; set; }

        public Bitmap ElevationImage { get; set; }

        /// <summary>
        /// The report layout reads these display switches, which the controller derives from its
        /// settings, the comment and description texts and the colour lock.
        /// </summary>
        public bool ExportCuts { get; set; }

        public bool ExportPositionImage { get; set; }

        public bool InteriorPerspective { get; set; }

        public bool HeatTransferCalculation { get; set; }

        public bool ShowComment { get; set; }

        public bool ShowDescription { get; set; }

        public bool ShowCompleteColor { get; set; }

        public bool ShowPerspectiveColor { get; set; }

        public bool ShowSeparatedColor { get; set; }

        /// <summary>
        /// Both lists are get-only and filled by the controller with AddRange.
        /// </summary>
        public List<ElementEntryGroup> ElementEntryGroups { get; } = new List<ElementEntryGroup>();

        public List<CrossSectionData> CrossSectionDatas { get; } = new List<CrossSectionData>();

        /// <summary>
        /// Makes Dispose idempotent, so a second call returns at once.
        /// </summary>
        private bool _disposed = false;

        public void Dispose()
        {
            if (this._disposed)
            {
                return;
            }

            // Null-conditional calls tolerate images that were never set. Entry groups hold no
            // bitmaps, so only these images and the cross-section bitmaps need releasing.
            this.ElevationImage?.Dispose();
            this.PreviewImage?.Dispose();

            foreach (var crossSectionData in this.CrossSectionDatas)
            {
                crossSectionData.Bitmap?.Dispose();
            }

            this._disposed = true;
        }
    }
}
