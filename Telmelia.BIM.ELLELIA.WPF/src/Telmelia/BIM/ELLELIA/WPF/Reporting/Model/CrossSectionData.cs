using Telmelia.Framework.Translation;
using System;
using System.Drawing;

namespace Telmelia.BIM.ELLELIA.WPF.Reporting.Model
{
    /// <summary>
    /// Schnittzeichnungen
    /// </summary>
    public sealed class CrossSectionData
    {
        /// <summary>
        /// Profinummer.
        /// </summary>
        public string Profile { get; }

        /// <summary>
        /// Beschreibung.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Ansichtsbreite.
        /// </summary>
        public string ViewWidth { get; }

        /// <summary>
        /// Bild.
        /// </summary>
        public Bitmap Bitmap { get; }

        /// <summary>
        /// Zeichnungsnummer
        /// </summary>
        public string DrawingNumber { get; }

        /// <summary>
        /// Profilnummer.
        /// </summary>
        public string ProfileText { get; } =
            GlobalTranslation.Instance.Tx("Profilnummer", tableId: 900, captionId: 621);

        /// <summary>
        /// Profilbeschreibung.
        /// </summary>
        public string DescriptionText { get; } =
            GlobalTranslation.Instance.Tx("Profilbeschreibung", tableId: 900, captionId: 622);

        /// <summary>
        /// Ansichtsbreite.
        /// </summary>
        public string ViewWidthText { get; } =
            GlobalTranslation.Instance.Tx("Ansichtsbreite", tableId: 900, captionId: 623);

        /// <summary>
        /// Flügelprofilnummer
        /// </summary>
        public string SashProfileNumberText { get; } =
            GlobalTranslation.Instance.Tx("Flügelprofilnummer", tableId: 900, captionId: 624);

        /// <summary>
        /// Zeichnungsnummer
        /// </summary>
        public string DrawingNumberText { get; } =
            GlobalTranslation.Instance.Tx("Zeichnungsnummer", tableId: 900, captionId: 813);

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="CrossSectionData"/>-Klasse.
        /// </summary>
        /// <param name="description">Beschreibung.</param>
        /// <param name="profile">Profinummer.</param>
        /// <param name="viewWidth">Ansichtsbreite.</param>
        /// <param name="bitmap">Die Zeichnung.</param>
        /// <param name="drawingNumber">Zeichnungsnummer</param>
        public CrossSectionData(string description, string profile, string viewWidth, Bitmap bitmap, string drawingNumber)
        {
            // The report binds these strings directly, so every field must be non-null; an empty
            // string is allowed and is how a missing value should be passed.
            Description = description ?? throw new ArgumentNullException(nameof(description));
            Profile = profile ?? throw new ArgumentNullException(nameof(profile));
            ViewWidth = viewWidth ?? throw new ArgumentNullException(nameof(viewWidth));
            // The model that holds this instance disposes the bitmap later, so the caller hands
            // over ownership and should not dispose it separately.
            Bitmap = bitmap ?? throw new ArgumentNullException(nameof(bitmap));
            // The drawing number is the section number shown on the elevation image, which lets
            // the reader match a cut to its marker.
            DrawingNumber = drawingNumber ?? throw new ArgumentNullException(nameof(drawingNumber));
        }
    }
}
