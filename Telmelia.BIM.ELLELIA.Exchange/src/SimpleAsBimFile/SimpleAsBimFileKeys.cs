namespace Telmelia.BIM.ELLELIA.Exchange.SimpleAsBimFile;

/// <summary>
///     SimpleAsBimFileKeys
/// </summary>
public static class SimpleAsBimFileKeys
{
    #region Reader / Writer

    /// <summary>
    ///     DxfFileExtension
    /// </summary>
    public const string DxfFileExtension = ".dxf";

    /// <summary>
    /// The file extensions include the leading dot.
    /// </summary>
    public const string XmlFileExtension = ".xml";

    public const string SvgFileExtension = ".svg";

    public const string ObjFileExtension = ".obj";

    public const string MtlFileExtension = ".mtl";

    #endregion

    #region XmlTypes

    /// <summary>
    /// Most values come from nameof, so renaming the constant changes the XML name.
    /// </summary>
    public const string X = nameof(X);

    public const string Y = nameof(Y);

    /// <summary>
    ///     Files
    /// </summary>
    public const string Files = nameof(Files);

    /// <summary>
    /// Construction3DXml and Construction3DFileContent have the same text, and so do
    /// ConstructionXml and ConstructionFileContent. Changing one without the other makes them
    /// diverge.
    /// </summary>
    public const string Construction3DXml = nameof(Construction3DXml);

    public const string ConstructionXml = nameof(ConstructionXml);

    /// <summary>
    ///     Name
    /// </summary>
    public const string Name = nameof(Name);

    /// <summary>
    ///     Cut
    /// </summary>
    public const string Cut = nameof(Cut);

    /// <summary>
    ///     Alignment
    /// </summary>
    public const string Alignment = nameof(Alignment);

    public const string CompleteGlazing = nameof(CompleteGlazing);
    public const string DoorOpeningIndicatorSymbolDrawings = nameof(DoorOpeningIndicatorSymbolDrawings);
    public const string WindowOpeningIndicatorSymbolDrawings = nameof(WindowOpeningIndicatorSymbolDrawings);

    /// <summary>
    ///     Available
    /// </summary>
    public const string Available = nameof(Available);

    /// <summary>
    ///     CadArrayContainer
    /// </summary>
    public const string CadArrayContainer = "CADArrayContainer";

    /// <summary>
    ///     CadArray
    /// </summary>
    public const string CadArray = "CADArray";

    /// <summary>
    ///     Entities
    /// </summary>
    public const string Entities = nameof(Entities);

    /// <summary>
    ///     MinX
    /// </summary>
    public const string MinX = nameof(MinX);

    public const string MinY = nameof(MinY);

    /// <summary>
    ///     MaxX
    /// </summary>
    public const string MaxX = nameof(MaxX);

    public const string MaxY = nameof(MaxY);

    /// <summary>
    ///     Line
    /// </summary>
    public const string Line = nameof(Line);

    public const string P0 = nameof(P0);
    public const string P1 = nameof(P1);

    /// <summary>
    ///     Angle
    /// </summary>
    public const string Angle = nameof(Angle);

    /// <summary>
    ///     Arc
    /// </summary>
    public const string Arc = nameof(Arc);

    /// <summary>
    ///     CuttingLine
    /// </summary>
    public const string CuttingLine = nameof(CuttingLine);

    /// <summary>
    ///     Coordinates
    /// </summary>
    public const string Coordinates = nameof(Coordinates);

    /// <summary>
    ///     VerticalInteriorCut
    /// </summary>
    public const string VerticalInteriorCut = nameof(VerticalInteriorCut);

    /// <summary>
    ///     VerticalExteriorCut
    /// </summary>
    public const string VerticalExteriorCut = nameof(VerticalExteriorCut);

    /// <summary>
    ///     HorizontalInteriorCut
    /// </summary>
    public const string HorizontalInteriorCut = nameof(HorizontalInteriorCut);

    /// <summary>
    ///     HorizontalExteriorCut
    /// </summary>
    public const string HorizontalExteriorCut = nameof(HorizontalExteriorCut);

    /// <summary>
    ///     Origin
    /// </summary>
    public const string Origin = nameof(Origin);

    /// <summary>
    ///     Point
    /// </summary>
    public const string Point = nameof(Point);

    /// <summary>
    ///     Construction3DFileContent
    /// </summary>
    public const string Construction3DFileContent = "Construction3DXml";

    /// <summary>
    ///     Elevation2DBackView
    /// </summary>
    public const string Elevation2DBackView = nameof(Elevation2DBackView);

    /// <summary>
    ///     Elevation2DFrontView
    /// </summary>
    public const string Elevation2DFrontView = nameof(Elevation2DFrontView);

    /// <summary>
    ///     DetailView
    /// </summary>
    public const string DetailView = nameof(DetailView);

    /// <summary>
    ///     SimpleView
    /// </summary>
    public const string SimpleView = nameof(SimpleView);

    /// <summary>
    ///     ConstructionFileContent
    /// </summary>
    public const string ConstructionFileContent = "ConstructionXml";

    /// <summary>
    ///     Plain2DFrontView
    /// </summary>
    public const string Plain2DFrontView = nameof(Plain2DFrontView);

    /// <summary>
    ///     Plain2DBackView
    /// </summary>
    public const string Plain2DBackView = nameof(Plain2DBackView);

    /// <summary>
    ///     Colored2DFrontView
    /// </summary>
    public const string Colored2DFrontView = nameof(Colored2DFrontView);

    /// <summary>
    ///     Colored2DBackView
    /// </summary>
    public const string Colored2DBackView = nameof(Colored2DBackView);

    /// <summary>
    ///     InteriorPerspective
    /// </summary>
    public const string InteriorPerspective = nameof(InteriorPerspective);

    /// <summary>
    ///     PreviewDrawing
    /// </summary>
    public const string PreviewDrawing = nameof(PreviewDrawing);

    /// <summary>
    ///     ModelSection
    /// </summary>
    public const string ModelSection = nameof(ModelSection);

    /// <summary>
    ///     DetailViews
    /// </summary>
    public const string DetailViews = nameof(DetailViews);

    /// <summary>
    ///     SimpleViews
    /// </summary>
    public const string SimpleViews = nameof(SimpleViews);

    /// <summary>
    ///     PreviewDrawings
    /// </summary>
    public const string PreviewDrawings = nameof(PreviewDrawings);

    #endregion

    #region SimpleAsBimFile Exporter

    /// <summary>
    ///     ElleliaExport
    /// </summary>
    public const string ElleliaExport = "ELLELIAExport";

    /// <summary>
    /// The root export element is ElleliaExport, with the text "ELLELIAExport", not SimpleAsBim.
    /// </summary>
    public const string SimpleAsBim = nameof(SimpleAsBim);

    public const string TimeStamp = nameof(TimeStamp);

    /// <summary>
    ///     SimpleAsBimFiles
    /// </summary>
    public const string SimpleAsBimFiles = nameof(SimpleAsBimFiles);

    public const string Wavefront = nameof(Wavefront);

    /// <summary>
    /// The Wavefront content elements are "ObjView" and "MtlView", not ObjContent and MtlContent.
    /// </summary>
    public const string ObjContent = "ObjView";

    public const string MtlContent = "MtlView";

    #endregion
}
