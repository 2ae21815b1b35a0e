using System;

namespace Telmelia.BIM.Revit.Core.Units
{
    /// <summary>
    /// Convert world-metric to Revit-imperial and vice versa.
    /// Units used:
    /// - Angles are measured in radians (internal).
    /// - Distances, Lengths and Sizes are measured in feet (internal).
    /// - Areas are measured in square feet (internal).
    /// - Volumes are measured in cubic feet(internal).
    /// </summary>
    public static class UnitConverter
    {
        #region Methods

        /// <summary>
        /// One foot is exactly 304.8 mm, so 2 ft gives 609.6 mm and 1000 mm gives about 3.2808 ft.
        /// </summary>
        public static double FeetToMillimeter(double value)
        {
            return value * 304.8;
        }

        public static double MillimeterToFeet(double value)
        {
            return value / 304.8;
        }

        /// <summary>
        /// The factor 10.764 is rounded, so converting back and forth can drift slightly; 10.764 sq
        /// ft gives 1 sq m.
        /// </summary>
        public static double SquareFeetToSquareMeter(double value)
        {
            return value / 10.764;
        }

        public static double SquareMeterToSquareFeet(double value)
        {
            return value * 10.764;
        }

        /// <summary>
        /// Pi radians equal 180 degrees; for example Math.PI / 2 gives 90 and 90 gives Math.PI / 2.
        /// </summary>
        public static double RadianToDegree(double value)
        {
            return (180.0 / Math.PI) * value;
        }

        public static double DegreeToRadian(double value)
        {
            return (Math.PI / 180.0) * value;
        }

        #endregion Methods
    }
}
