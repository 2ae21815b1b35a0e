/*
 * Wraps a database color for display in a color list. Each item carries a group label, a display
 * name and a color value, plus a preview image that is decoded on demand for foil colors that have
 * bitmap data. The static factories build the list for a suite. The first item is a default entry
 * with no database color, whose color comes from the suite material; one item per suite color
 * follows, grouped as foil or RAL. Any other color type throws.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.Framework.Translation;
using Color = System.Drawing.Color;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels
{
    public sealed class ColorItem : NotifyingObject
    {
        /// <summary>
        /// Cache for the decoded preview. It stays null until PreviewImage is read while a foil
        /// bitmap is present.
        /// </summary>
        private ImageSource? _previewImage;

        public ColorItem(ModelColor modelColor, string colorGroup)
        {
            // Only the default-color constructor may skip a caller-given group; it uses its fixed
            // group text instead.
            if (string.IsNullOrEmpty(colorGroup))
            {
                throw new ArgumentException("The group can't be empty or null", nameof(colorGroup));
            }

            Entry = modelColor ?? throw new ArgumentNullException();
            ColorGroup = colorGroup;
            // A preview exists only for a foil color whose bitmap has at least one byte. RAL
            // colors and empty foil bitmaps get none.
            HasPreviewImage = modelColor is FoilColor foilColor && foilColor.Bitmap.Length != 0;
            Color = modelColor.DatabaseColor.Color;
            DisplayableName = modelColor.DisplayableName;
        }

        /// <summary>
        /// Builds the no-color item. Entry is null, there is no preview, and the given color is
        /// what gets displayed.
        /// </summary>
        public ColorItem(Color defaultColor)
        {
            Entry = null;
            HasPreviewImage = false;
            
            DisplayableName = ColorDefaults.TextWithoutColor;
            Color =  defaultColor;
            ColorGroup =  ColorDefaults.TextDefaultColorGroup;
        }

        public string ColorGroup { get; }
        
        public string DisplayableName { get; }
        
        public ModelColor? Entry { get; }

        public ImageSource? PreviewImage
        {
            get
            {
                // Decodes at most once: later reads return the cached image. When HasPreviewImage
                // is false, this returns null.
                if (HasPreviewImage && _previewImage is null)
                {
                    if (Entry is FoilColor foilColor)
                    {
                        // The foil bytes are wrapped in a stream, and BitmapImage decodes them
                        // between BeginInit and EndInit.
                        var memoryStream = new MemoryStream(foilColor.Bitmap);

                        var bitmapImage = new BitmapImage();

                        bitmapImage.BeginInit();
                        bitmapImage.StreamSource = memoryStream;
                        bitmapImage.EndInit();

                        _previewImage = bitmapImage;
                    }
                }

                return _previewImage;
            }
        }

        public bool HasPreviewImage { get; }

        public Color Color { get; }

        public override string ToString()
        {
            return DisplayableName;
        }

        /// <summary>
        /// Because this is an iterator, the null check runs only when enumeration starts, not when
        /// the method is called.
        /// </summary>
        public static IEnumerable<ColorItem> CreateItemsFromSuite(Suite suite)
        {
            if (suite is null)
            {
                throw new ArgumentNullException(nameof(suite));
            }

            // The default item always comes first. For example, a suite with two colors yields
            // three items, with the no-color entry at index 0.
            yield return CreateItemFromSuite(suite, null);

            foreach (var modelColor in suite.Colors)
            {
                yield return CreateItemFromSuite(suite, modelColor);
            }
        }

        public static ColorItem CreateItemFromSuite(Suite suite, ModelColor? modelColor)
        {
            if (suite is null)
            {
                throw new ArgumentNullException(nameof(suite));
            }

            // A null color selects the default item, whose color is taken from the suite
            // definition's material.
            if (modelColor == null)
            {
                return new ColorItem(ColorDefaults.GetColorByMaterialOrDefault(suite.SuiteDefinition.Material));
            }

            string colorGroup;

            switch (modelColor)
            {
                case FoilColor:
                    colorGroup = GlobalTranslation.Instance.Tx("Folie", 900, 649);
                    break;

                // RAL colors get a fixed, untranslated group label, while foil colors get a
                // translated one.
                case RalColor:
                    colorGroup = "RAL";
                    break;

                default:
                    throw new ArgumentOutOfRangeException(
                        "Type of modelColor doesn't exist.");
            }

            return new ColorItem(modelColor, colorGroup);
        }
    }
}
