/*
 * Builds the selection row for one imported elevation. The constructor fills three combo lists
 * (category, hosting, shape) from the elevation and the environment settings, preselects defaults,
 * and wires every list's change event to one handler. That handler recomputes the warning text and
 * warning icon that the view binds to through ImageDescription and Image. The preview image is
 * built lazily from the elevation's preview SVG and cached after the first non-null result.
 */
namespace Telmelia.BIM.Revit.PluginHandler.ElementSelection;

using System;
using System.Linq;
using System.Windows.Media;
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.Dialogs.ElementSelection.ViewModels;
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.BIM.Shared.MVVM;

public sealed class ElementSelectionImportElement : ElementSelectionData
{
    #region members

    /// <summary>
    /// Each warning text is translated once per instance at construction, and GetWarningMessage
    /// joins them into dash-prefixed lines.
    /// </summary>
    private readonly string _positionNotRectangularInformation = TranslationSingleton.Instance.Tx("Diese Position ist nicht rechteckig und hat Einschränkungen in der Darstellung.", 1000, 530);

    private readonly string _detailedCutOnlyWithGlasTornOffInformation = TranslationSingleton.Instance.Tx("Der detaillierte Schnitt wird nur mit abgerissenem Glas dargestellt.", 1000 ,484);

    private readonly string _escapeDirectionSymbolsNotVisibleInformation = TranslationSingleton.Instance.Tx("Rettungszeichen werden nicht angezeigt." ,1000 ,506);

    private readonly string _wallCutAppliedThroughoutInformation = TranslationSingleton.Instance.Tx("Der Wandschnitt wird nur durchgängig angewendet.", 1000, 531);

    private readonly string _resultMightChangeInformation = TranslationSingleton.Instance.Tx("Das Ergebnis kann von den Erwartungen abweichen.", 1000, 532);
    private readonly string _rectangularToNotRectangular = TranslationSingleton.Instance.Tx("Die rechteckige Position wird als Freiform importiert und hat dadurch Einschränkungen in der Darstellung.", 1000 ,533);
    private readonly string _notRectangularToRectangular = TranslationSingleton.Instance.Tx("Die Position ist nicht rechteckig, wird jedoch aufgrund der gewählten Familienform als rechteckige Position gehandhabt.", 1000 ,534);
    private readonly string _checkForCorrectness = TranslationSingleton.Instance.Tx("Prüfen Sie die Korrektheit von Wandschnitt und detailliertem Schnitt.", 1000, 535);
    /// <summary>
    /// Cache for PreviewImage; it stays null until a preview has been rendered successfully.
    /// </summary>
    private System.Windows.Media.ImageSource _previewImage;
    private string _imageDescription;
    private ImageSource _image;

    #endregion

    /// <summary>
    /// Both arguments must be non-null. The elevation's classification must yield at least one
    /// compatible classification, otherwise First() throws.
    /// </summary>
    public ElementSelectionImportElement(EnvironmentSettings environmentSettings, ElevationModel elevation)
    {
        if (environmentSettings == null)
        {
            throw new ArgumentNullException(nameof(environmentSettings));
        }

        Elevation = elevation ?? throw new ArgumentNullException(nameof(elevation));
        var compatibleClassifications = elevation.ElementClassification.GetCompatibles();
        var compatibleElementClassification = elevation.ElementClassification.GetCompatible();

        // One category per compatible classification, each seeded with its own default sill height
        // from the settings.
        ElementCategory.Items.AddRange(compatibleClassifications.Select(classification => new ElementSelectionImportElementCategory(classification, GetSillHeight(classification, environmentSettings))));
        // Prefers the single compatible classification; when none of the items matches it, the
        // first item is used instead.
        ElementCategory.SelectedItem = ElementCategory.Items.FirstOrDefault(category => category.Classification == compatibleElementClassification) ?? ElementCategory.Items.First();
        // The handlers are attached after the initial selection. GetWarningMessage and
        // GetWarningImage read ElementShape.SelectedItem, which is only set further down.
        ElementCategory.OnSelectedItemChanged += OnCreateWarning;

        var wallHosting = new ComboItem<Autodesk.Revit.DB.FamilyHostingBehavior>(EnumTranslation.Get(Autodesk.Revit.DB.FamilyHostingBehavior.Wall), Autodesk.Revit.DB.FamilyHostingBehavior.Wall);
        var noHosting = new ComboItem<Autodesk.Revit.DB.FamilyHostingBehavior>(EnumTranslation.Get(Autodesk.Revit.DB.FamilyHostingBehavior.None), Autodesk.Revit.DB.FamilyHostingBehavior.None);
        ElementHosting.Items.Add(wallHosting);
        ElementHosting.Items.Add(noHosting);
        // Wall hosting is preselected only for wall work planes; any other work plane gets no
        // hosting.
        ElementHosting.SelectedItem = Elevation.ElevationWorkPlane == ElevationWorkPlane.Wall ? wallHosting : noHosting;
        ElementHosting.OnSelectedItemChanged += OnCreateWarning;

        var notRectangularShape = new ComboItem<ElevationShape>(EnumTranslation.Get(ElevationShape.NotRectangular), ElevationShape.NotRectangular);
        var rectangularShape = new ComboItem<ElevationShape>(EnumTranslation.Get(ElevationShape.Rectangular), ElevationShape.Rectangular);
        ElementShape.Items.Add(notRectangularShape);
        ElementShape.Items.Add(rectangularShape);
        // Rectangular is preselected only for a rectangular elevation on a wall. Any other
        // combination starts as non-rectangular, so no warning shows initially.
        ElementShape.SelectedItem = IsDefaultShape() ? rectangularShape : notRectangularShape;
        ElementShape.OnSelectedItemChanged += OnCreateWarning;

        // Computed explicitly because no change event has fired yet.
        ImageDescription = GetWarningMessage();
        Image = GetWarningImage();
    }

    /// <summary>
    /// Generic so that one method can serve change events of all three lists; the sender and the
    /// arguments are ignored.
    /// </summary>
    private void OnCreateWarning<T>(object sender, ObjectInterchangedArguments<T> e)
    {
        ImageDescription = GetWarningMessage();
        Image = GetWarningImage();
    }

    /// <summary>
    /// Doors and windows take their sill height from the settings; every other classification
    /// starts at 0.
    /// </summary>
    private static int GetSillHeight(ElementClassification classification, EnvironmentSettings environmentSettings)
    {
        return classification switch
               {
                       ElementClassification.Door => environmentSettings.SillHeightDoors,
                       ElementClassification.Window => environmentSettings.SillHeightWindows,
                       _ => 0
               };
    }

    #region properties

    #region application data

    public ElevationModel Elevation { get; }

    public string Name => Elevation.Name ?? string.Empty;

    /// <summary>
    /// Formatted with the current culture, so 1.5 becomes "1.50" or "1,50" depending on the decimal
    /// separator.
    /// </summary>
    public string Width => Elevation.Width.ToString("0.00");
    public string Height => Elevation.Height.ToString("0.00");
    public string Supplier => Elevation.Supplier ?? string.Empty;
    public string System => Elevation.System ?? string.Empty;

    #endregion

    #region UI data

    public ComboItemSource<ElementSelectionImportElementCategory> ElementCategory { get; } = new ();

    public ComboItemSource<ComboItem<Autodesk.Revit.DB.FamilyHostingBehavior>> ElementHosting { get; } = new ();

    public ComboItemSource<ComboItem<ElevationShape>> ElementShape { get; } = new ();

    /// <summary>
    /// Unlike Name, this can return null when the elevation has no name.
    /// </summary>
    public override string Caption => Elevation.Name;

    public override string Description => Elevation.System;

    /// <summary>
    /// A null result is not cached, so each read without a preview SVG repeats the lookup.
    /// </summary>
    public override ImageSource PreviewImage => _previewImage ?? (_previewImage = CreatePreviewImage());

    private System.Windows.Media.ImageSource CreatePreviewImage()
    {
        var previewSvgFile = Elevation.ElevationOutsideDrawings.PreviewSvg;

        if (previewSvgFile == null)
        {
            return null;
        }

        // The file is decoded as UTF-16 (Encoding.Unicode), not UTF-8.
        var svgDrawing = global::System.IO.File.ReadAllText(previewSvgFile.FileName, global::System.Text.Encoding.Unicode);
        return ConvertSvgToBitmap(svgDrawing);
    }

    /// <summary>
    /// Any parse or render failure is logged rather than thrown, so the caller always gets a
    /// bitmap. Only null input throws.
    /// </summary>
    private static System.Windows.Media.Imaging.BitmapSource ConvertSvgToBitmap(string svgDrawing)
    {
        if (svgDrawing == null)
        {
            throw new System.ArgumentNullException(nameof(svgDrawing));
        }

        System.Drawing.Bitmap systemDrawingBitmap = null;
        try
        {
            var svgDocument = Svg.SvgDocument.FromSvg<Svg.SvgDocument>(svgDrawing);
            systemDrawingBitmap = svgDocument.Draw();
        }
        catch(Exception exception)
        {
            Shared.Logging.LoggerSingleton.Instance.AddException(exception);
        }

        // A 1×1 placeholder replaces a failed render so the conversion below still has a source.
        systemDrawingBitmap ??= new System.Drawing.Bitmap(1, 1);

        // GetHbitmap creates a GDI bitmap that is deleted once the pixels are copied, and the
        // System.Drawing bitmap is disposed afterwards.
        using (systemDrawingBitmap)
        {
            return Shared.Windows.BitmapSourceFactory.Create(systemDrawingBitmap);
        }
    }

    public string ImageDescription
    {
        get => _imageDescription;
        set
        {
            _imageDescription = value;
            OnPropertyChanged(nameof(ImageDescription));
        }
    }

    /// <summary>
    /// Three outcomes depend only on the elevation and the selected shape. Rectangular on a wall
    /// but another shape selected gives the freeform list. Non-rectangular or off-wall with
    /// rectangular selected gives the shorter list. Otherwise the result is null for the default
    /// shape, else the non-rectangular list.
    /// </summary>
    private string GetWarningMessage()
    {
        var elevationShape = Elevation.ElevationShape;
        var selectedShape = ElementShape.SelectedItem.Tag;
        if (elevationShape == ElevationShape.Rectangular && Elevation.ElevationWorkPlane == ElevationWorkPlane.Wall && selectedShape != ElevationShape.Rectangular)
        {
            return $"- {this._rectangularToNotRectangular}" + Environment.NewLine +
                     $"- { _detailedCutOnlyWithGlasTornOffInformation}"  + Environment.NewLine +
                     $"- { _escapeDirectionSymbolsNotVisibleInformation}"  + Environment.NewLine +
                     $"- { _wallCutAppliedThroughoutInformation}"  + Environment.NewLine +
                     $"- {this._resultMightChangeInformation}";
        }

        // Compares against NotWall explicitly, so for a rectangular elevation only that work plane
        // value enters this branch.
        if (elevationShape != ElevationShape.Rectangular || Elevation.ElevationWorkPlane == ElevationWorkPlane.NotWall)
        {
            if (selectedShape == ElevationShape.Rectangular)
            {
                return $"- {this._notRectangularToRectangular}" + Environment.NewLine +
                       $"- {this._checkForCorrectness}" + Environment.NewLine +
                         $"- {this._resultMightChangeInformation}";
            }
        }

        // At this point a default-shape elevation must have Rectangular selected, since the first
        // branch caught every other selection; that combination needs no warning.
        if(IsDefaultShape())
        {
            return null;
        }

        return "- " + this._positionNotRectangularInformation + Environment.NewLine +
               $"- { _detailedCutOnlyWithGlasTornOffInformation}" + Environment.NewLine +
               "- " + this._escapeDirectionSymbolsNotVisibleInformation + Environment.NewLine +
               "- " + this._wallCutAppliedThroughoutInformation + Environment.NewLine +
               "- " + this._resultMightChangeInformation;
    }

    public ImageSource Image
    {
        get => _image;
        set
        {
            _image = value;
            OnPropertyChanged(nameof(Image));
        }
    }

    /// <summary>
    /// Warns when the selected shape differs from the elevation's shape or the elevation is not on
    /// its default. Example: rectangular, off-wall, rectangular selected still shows the icon.
    /// </summary>
    private ImageSource GetWarningImage()
    {
        if (Elevation.ElevationShape != ElementShape.SelectedItem.Tag || IsDefaultShape() == false)
        {
            return ImageHelper.WarningImage(ResponseSeverity.Warning);
        }

        return null;
    }

    private bool IsDefaultShape()
    {
        // Only a rectangular elevation on a wall work plane counts as default; this drives both
        // the preselected shape and the absence of warnings.
        return Elevation.ElevationShape == ElevationShape.Rectangular && Elevation.ElevationWorkPlane == ElevationWorkPlane.Wall;
    }

    #endregion

    #endregion
}
