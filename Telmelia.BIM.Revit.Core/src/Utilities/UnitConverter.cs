using System;

namespace Telmelia.BIM.Revit.Core.Utilities
{
	/// <summary>
	/// Converts Imperial units to Metric system
	/// </summary>
	public static class UnitConverter
	{
		/// <summary>
		/// Feet to Millimeter.
		/// </summary>
		/// <returns>Converted Millimeter value.</returns>
		/// <param name="value">Feet value.</param>
		public static double FeetToMillimeter(double value) => value * 304.8;

		/// <summary>
		/// Millimeter to Feet.
		/// </summary>
		/// <returns>Converted Feet value.</returns>
		/// <param name="value">Millimeter value.</param>
		public static double MillimeterToFeet(double value) => value / 304.8;

		/// <summary>
		/// Square Feet to Square Meter.
		/// </summary>
		/// <returns>Converted SquareMeter value.</returns>
		/// <param name="value">SquareFeet value.</param>
		public static double SquareFeetToSquareMeter(double value) => value / 10.764;

		/// <summary>
		/// Square Meter to Square Feet.
		/// </summary>
		/// <returns>Converted SquareFeet value.</returns>
		/// <param name="value">SquareMeter value.</param>
		public static double SquareMeterToSquareFeet(double value) => value * 10.764;



		/// <summary>
		/// Radian to Degree.
		/// </summary>
		/// <returns>Converted Degree value.</returns>
		/// <param name="value">Radian value.</param>
		public static double RadianToDegree(double value) => 180.0 / Math.PI * value;

		/// <summary>
		/// Degree to Radian.
		/// </summary>
		/// <returns>Converted Radian value.</returns>
		/// <param name="value">Degree value.</param>
		public static double DegreeToRadian(double value) => Math.PI / 180.0 * value;

	}
}
