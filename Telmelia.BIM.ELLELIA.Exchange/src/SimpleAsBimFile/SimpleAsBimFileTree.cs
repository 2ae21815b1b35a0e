/*
 * Derives the relative archive entry paths for the SimpleAsBim files. Two XML entries sit at the
 * root, while every drawing, model and cut file lives under a "Files" folder with '/' separators
 * whatever the host platform. All members are static and each path property rebuilds its string on
 * every access, so there is no shared state and no call order to keep. Most paths pair a fixed
 * base name with one of the extension constants through GetPathFilesFolder.
 */
using System.IO;

namespace Telmelia.BIM.ELLELIA.Exchange.SimpleAsBimFile
{
    /// <summary>
	/// A structured tree of files for simple as bim
	/// </summary>
	/// <remarks>
	/// Handles all file pathes.
	/// </remarks>
	public static class SimpleAsBimFileTree
	{
		/// <summary>
		/// Kept with a leading dot; every use trims that dot and inserts one again, so each path
		/// has exactly one dot before its extension.
		/// </summary>
		private const string DxfFileExtension = ".dxf";
		private const string XmlFileExtension = ".xml";
		private const string SvgFileExtension = ".svg";
		private const string ObjFileExtension = ".obj";
		private const string MtlFileExtension = ".mtl";

		/// <summary>
		/// Prefix folder for every path built by GetPathFilesFolder; the two root entries below do
		/// not get it.
		/// </summary>
		private const string SubFolderFilesName = "Files";

		public const string MetaInformationEntryName = "MetaInformation.xml";
		public const string SimpleAsBimEntryName = "SimpleAsBim.xml";

		/// <summary>
		/// Path.Combine with a single argument returns it unchanged, so this yields
		/// "MetaInformation.xml" at the archive root, the same string as MetaInformationEntryName;
		/// SimpleAsBimEntryPath works the same way.
		/// </summary>
		public static string MetaInformationEntryPath => Path.Combine($@"MetaInformation.{XmlFileExtension.TrimStart('.')}");

		public static string SimpleAsBimEntryPath => Path.Combine($@"SimpleAsBim.{XmlFileExtension.TrimStart('.')}");

		/// <summary>
		/// For example "Files/ConstructionXml.xml"; each remaining path property follows this
		/// pattern with its own base name and extension.
		/// </summary>
		public static string ConstructionXmlPath => GetPathFilesFolder("ConstructionXml", XmlFileExtension);

		public static string Construction3DXmlPath => GetPathFilesFolder("Construction3DXml", XmlFileExtension);

		public static string Plain2DFrontViewPath => GetPathFilesFolder("Plain2DFrontView", SvgFileExtension);

		public static string Plain2DBackViewPath => GetPathFilesFolder("Plain2DBackView", SvgFileExtension);

		public static string Colored2DFrontViewPath => GetPathFilesFolder("Colored2DFrontView", SvgFileExtension);

		public static string Colored2DBackViewPath => GetPathFilesFolder("Colored2DBackView", SvgFileExtension);

		public static string Elevation2DFrontDetailViewPath => GetPathFilesFolder("Elevation2DFrontDetailView", DxfFileExtension);

		public static string Elevation2DBackDetailViewPath => GetPathFilesFolder("Elevation2DBackDetailView", DxfFileExtension);

		public static string Elevation2DFrontSimpleViewPath => GetPathFilesFolder("Elevation2DFrontSimpleView", DxfFileExtension);

		public static string Elevation2DBackSimpleViewPath => GetPathFilesFolder("Elevation2DBackSimpleView", DxfFileExtension);


		/// <summary>
		/// Eight cut drawings, one for each combination of vertical or horizontal, exterior or
		/// interior, and complete or incomplete, all as DXF.
		/// </summary>
		public static string VerticalExteriorCutIncompletePath => GetPathFilesFolder("VerticalExteriorCutIncomplete", DxfFileExtension);

		public static string VerticalInteriorCutIncompletePath => GetPathFilesFolder("VerticalInteriorCutIncomplete", DxfFileExtension);

		public static string VerticalExteriorCutCompletePath => GetPathFilesFolder("VerticalExteriorCutComplete", DxfFileExtension);

		public static string VerticalInteriorCutCompletePath => GetPathFilesFolder("VerticalInteriorCutComplete", DxfFileExtension);

		public static string HorizontalExteriorCutIncompletePath => GetPathFilesFolder("HorizontalExteriorCutIncomplete", DxfFileExtension);

		public static string HorizontalInteriorCutIncompletePath => GetPathFilesFolder("HorizontalInteriorCutIncomplete", DxfFileExtension);

		public static string HorizontalExteriorCutCompletePath => GetPathFilesFolder("HorizontalExteriorCutComplete", DxfFileExtension);

		public static string HorizontalInteriorCutCompletePath => GetPathFilesFolder("HorizontalInteriorCutComplete", DxfFileExtension);

		/// <summary>
		/// Opening indicator drawings exist only for complete horizontal cuts, one per door or
		/// window and exterior or interior side.
		/// </summary>
		public static string DoorOpeningIndicatorHorizontalExteriorCutCompletePath => GetPathFilesFolder("DoorOpeningIndicatorHorizontalExteriorCutComplete", DxfFileExtension);

		public static string DoorOpeningIndicatorHorizontalInteriorCutCompletePath => GetPathFilesFolder("DoorOpeningIndicatorHorizontalInteriorCutComplete", DxfFileExtension);

		public static string WindowOpeningIndicatorHorizontalExteriorCutCompletePath => GetPathFilesFolder("WindowOpeningIndicatorHorizontalExteriorCutComplete", DxfFileExtension);

		public static string WindowOpeningIndicatorHorizontalInteriorCutCompletePath => GetPathFilesFolder("WindowOpeningIndicatorHorizontalInteriorCutComplete", DxfFileExtension);

		/// <summary>
		/// A base name rather than a path: ObjPath and MtlPath share it, so the two files become
		/// "Files/WavefrontComplete.obj" and "Files/WavefrontComplete.mtl" and differ only by
		/// extension.
		/// </summary>
		public static string WavefrontComplete => nameof(WavefrontComplete);

		public static string ObjPath => GetPathFilesFolder(WavefrontComplete, ObjFileExtension);

		public static string MtlPath => GetPathFilesFolder(WavefrontComplete, MtlFileExtension);

		/// <summary>
		/// Accepts the extension with or without a leading dot.
		/// </summary>
		private static string GetPathFilesFolder(string fileName, string extension)
		{
			// Builds, for example, "Files/ConstructionXml.xml", with '/' (the zip format's separator)
			// on every platform.
			return Path.Combine(SubFolderFilesName, $@"{fileName}.{extension.TrimStart('.')}").Replace('\\', '/');
		}
	}
}
