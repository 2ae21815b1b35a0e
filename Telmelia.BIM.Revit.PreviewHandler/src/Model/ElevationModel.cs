using System.Drawing;

namespace Telmelia.BIM.Revit.PreviewHandler.Model
{
	/// <summary>
	/// One elevation of a project as the preview shows it; values missing from the export stay null.
	/// </summary>
	public sealed class ElevationModel
	{
		public ElevationModel(string projectName, string elevationName, double? uValue, double? width, double? height, double? weight, string supplier, string system, Bitmap bitmap)
		{
			ProjectName = projectName;
			ElevationName = elevationName;
			UValue = uValue;
			Width = width;
			Height = height;
			Weight = weight;
			Supplier = supplier;
			System = system;
			Bitmap = bitmap;
		}

		public string ProjectName { get; }

		public string ElevationName { get; }

		public double? UValue { get; }

		public double? Width { get; }

		public double? Height { get; }

		public double? Weight { get; }

		public string Supplier { get; }

		public string System { get; }

		/// <summary>
		/// The position drawing rendered from the elevation's SVG, or null when the export names none.
		/// </summary>
		public Bitmap Bitmap { get; }
	}
}
