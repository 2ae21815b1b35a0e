/*
 * Presents one elevation model as a row in the import selection dialog. It exposes the elevation's
 * name, size, supplier and system as display strings. It also offers two combo boxes: element
 * categories, each with a sill height taken from the settings, and wall or generic hosting. The
 * preview image is rendered on demand from the elevation's SVG file and then kept. A warning text
 * and icon appear only for elevations that are not the default shape.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.Extensions;
using Telmelia.BIM.Revit.Dialogs.ElementSelection.ViewModels;
using Telmelia.BIM.Revit.Dialogs.Settings.ViewModels;
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.Framework.Translation;
using Svg;

namespace Telmelia.BIM.Revit.PluginHandler.ElementSelection
{
	public sealed class ElementSelectionImportElement : ElementSelectionData
	{
		/// <summary>
		/// These four warnings are translated once per instance and are joined into
		/// ImageDescription for shapes that are not the default.
		/// </summary>
		private readonly string _positionNotRectangularInformation = GlobalTranslation.Instance.Tx("Diese Position ist nicht rechtwinklig und hat Einschränkungen in der Darstellung.", 1000, 483);
		private readonly string _detailedCutOnlyWithGlasTornOffInformation = GlobalTranslation.Instance.Tx("Der detaillierte Schnitt wird nur mit abgerissenem Glas dargestellt.", 1000, 484);
		private readonly string _escapeDirectionSymbolsNotVisibleInformation = GlobalTranslation.Instance.Tx("Rettungszeichen werden nicht angezeigt.", 1000, 506);
		private readonly string _wallCutAppliedThroughoutInformation = GlobalTranslation.Instance.Tx("Der Wandschnitt wird nur durchgängig angewendet. Das Ergebnis kann von den Erwartungen abweichen.", 1000, 486);

		/// <summary>
		/// These caches are filled on first read. A null result is never cached, so it is
		/// recomputed on every later read.
		/// </summary>
		private ImageSource _previewImage;
		private string _imageDescription;
		private ImageSource _image;

		public ComboViewModel<ElementSelectionImportElementCategory> ElementCategory
		{
			get;
		} = new ComboViewModel<ElementSelectionImportElementCategory>();

		public ComboViewModel<ElementSelectionImportElementHosting> ElementHosting
		{
			get;
		} = new ComboViewModel<ElementSelectionImportElementHosting>();

		/// <summary>
		/// Settings are used only to look up sill heights. The selected category is the elevation's
		/// default classification, or null when that classification is not among the valid ones.
		/// </summary>
		public ElementSelectionImportElement(EnvironmentSettings settings, ElevationModel elevation)
		{
			if (settings == null)
			{
				throw new ArgumentNullException(nameof(settings));
			}

			Elevation = elevation ?? throw new ArgumentNullException(nameof(elevation));

			ElementCategory.Items.AddRange(
				elevation.ValidElementClassifications.Select(classification =>
					new ElementSelectionImportElementCategory(classification, GetSillHeight(classification, settings.SillHeightSettings))));
			ElementCategory.SelectedItem =
				ElementCategory.Items.FirstOrDefault(category => category.Classification == elevation.DefaultElementClassification);

			// Wall is added first, so FirstOrDefault below makes wall hosting the default. Roof
			// hosting is not offered here.
			ElementHosting.Items.Add(new ElementSelectionImportElementHosting(FamilyHostingBehavior.Wall));
			ElementHosting.Items.Add(new ElementSelectionImportElementHosting(FamilyHostingBehavior.None));
			ElementHosting.SelectedItem = ElementHosting.Items.FirstOrDefault();
		}

		/// <summary>
		/// Doors and windows get their own sill heights from the settings; every other
		/// classification gets 0.
		/// </summary>
		private static int GetSillHeight(ElementClassification classification, SillHeightSettings sillHeightSettings)
		{
			switch (classification)
			{
				case ElementClassification.Door:
					return sillHeightSettings.SillHeightDoors;

				case ElementClassification.Window:
					return sillHeightSettings.SillHeightWindows;

				default:
					return 0;
			}
		}

		public ElevationModel Elevation
		{
			get;
		}

		public string Name => Elevation.Name ?? string.Empty;

		/// <summary>
		/// Width and Height are formatted with two decimals in the current culture, for example
		/// 1234.5 becomes "1234.50".
		/// </summary>
		public string Width => Elevation.Width.ToString("0.00");

		public string Height => Elevation.Height.ToString("0.00");

		public string Supplier => Elevation.Supplier ?? string.Empty;

		public string System => Elevation.System ?? string.Empty;

		/// <summary>
		/// Unlike Name and System, Caption and Description pass null through unchanged.
		/// </summary>
		public override string Caption => Elevation.Name;

		public override string Description => Elevation.System;

		/// <summary>
		/// When the elevation has no preview SVG, the getter returns null and caches nothing. The
		/// file is read as UTF-16 text.
		/// </summary>
		public override ImageSource PreviewImage
		{
			get
			{
				if (_previewImage != null)
				{
					return _previewImage;
				}

				var fileEntry = Elevation.ElevationOutsideDrawings.PreviewSvg;

				if (fileEntry == null)
				{
					return null;
				}

				var svgContent = File.ReadAllText(fileEntry.FileName, Encoding.Unicode);
				_previewImage = ConvertSvgToBitmap(svgContent);

				return _previewImage;
			}
		}

		/// <summary>
		/// Renders the SVG with the Svg library into a GDI+ bitmap and copies it into a WPF
		/// BitmapSource through an HBITMAP. GetHbitmap creates a GDI object that the caller must
		/// free, so the finally block deletes it even if the copy throws. The using statement
		/// disposes the GDI+ bitmap afterwards.
		/// </summary>
		private static BitmapSource ConvertSvgToBitmap(string svgDrawing)
		{
			if (svgDrawing == null)
			{
				throw new ArgumentNullException(nameof(svgDrawing));
			}

			var svgDocument = SvgDocument.FromSvg<SvgDocument>(svgDrawing);
			using (var bitmap = svgDocument.Draw())
			{
				var rect = new global::System.Windows.Int32Rect(0, 0, bitmap.Width, bitmap.Height);
				var sizeOptions = BitmapSizeOptions.FromWidthAndHeight(bitmap.Width, bitmap.Height);

				var hBitmap = bitmap.GetHbitmap();
				try
				{
					return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, rect, sizeOptions);
				}
				finally
				{
					Telmelia.BIM.Shared.NativeMethods.GdiNativeMethods.DeleteObject(hBitmap);
				}
			}
		}

		public string ImageDescription
		{
			get
			{
				if (_imageDescription != null)
				{
					return _imageDescription;
				}

				// For a non-default shape, all four warnings are listed on separate lines, each
				// prefixed with "- ".
				_imageDescription = Elevation.IsDefaultShape()
					? null
					: "- " + _positionNotRectangularInformation + Environment.NewLine +
					  "- " + _detailedCutOnlyWithGlasTornOffInformation + Environment.NewLine +
					  "- " + _escapeDirectionSymbolsNotVisibleInformation + Environment.NewLine +
					  "- " + _wallCutAppliedThroughoutInformation;

				return _imageDescription;
			}
		}

		/// <summary>
		/// Shows the yellow warning icon for non-default shapes, matching ImageDescription; default
		/// shapes get null.
		/// </summary>
		public ImageSource Image
		{
			get
			{
				return _image ?? (_image = Elevation.IsDefaultShape()
					? null
					: ImageHelper.YellowWarningImage());
			}
		}
	}
}
