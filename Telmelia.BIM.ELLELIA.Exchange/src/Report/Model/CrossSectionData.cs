/*
 * Holds one cross-section drawing for the overview report: profile numbers, descriptions, view
 * width, drawing number and the rendered bitmap, each with a translated caption. The controller
 * creates one per numbered section, and OverviewModel.Dispose releases its bitmap.
 */
using System;
using System.Drawing;

namespace Telmelia.BIM.ELLELIA.Exchange.Report.Model
{
    public sealed class CrossSectionData
    {
        /// <summary>
        /// Caption properties are translated once, when the instance is created, so they follow the
        /// language active at that moment.
        /// </summary>
        public string ProfileText { get; } = Framework.Translation.GlobalTranslation.Instance.Tx("Profilnummer", 900, 621);

        public string Profile { get; }

        public string DescriptionText { get; } = Framework.Translation.GlobalTranslation.Instance.Tx("Profilbeschreibung", 900, 622);

        public string Description { get; }

        public string ViewWidthText { get; } = Framework.Translation.GlobalTranslation.Instance.Tx("Ansichtsbreite", 900, 623);

        public string ViewWidth { get; }

        public string SashProfileNumberText { get; } = Framework.Translation.GlobalTranslation.Instance.Tx("Flügelprofilnummer", 900, 624);

        public Bitmap Bitmap { get; }

        public string DrawingNumberText { get; } = Framework.Translation.GlobalTranslation.Instance.Tx("Zeichnungsnummer", 900, 813);

        public string DrawingNumber { get; }

        /// <summary>
        /// All five values are required, and null throws ArgumentNullException. Profile and
        /// description may hold several newline-separated lines.
        /// </summary>
        public CrossSectionData(string description, string profile, string viewWidth, Bitmap bitmap, string drawingNumber)
        {
            Description = description ?? throw new ArgumentNullException(nameof(description));
            Profile = profile ?? throw new ArgumentNullException(nameof(profile));
            ViewWidth = viewWidth ?? throw new ArgumentNullException(nameof(viewWidth));
            Bitmap = bitmap ?? throw new ArgumentNullException(nameof(bitmap));
            DrawingNumber = drawingNumber ?? throw new ArgumentNullException(nameof(drawingNumber));
        }
    }
}
