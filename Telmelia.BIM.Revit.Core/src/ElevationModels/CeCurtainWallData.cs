/*
 * Adds fourteen settable string properties of curtain-wall ratings to the shared CeData values.
 * Nothing is validated or defaulted, so each property stays null until a caller sets it.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels
{
    public sealed class CeCurtainWallData : CeData
    {
        #region Properties

        public string Watertightness { get; set; }
        /// <summary>
        /// Wind load resistance is kept as four separate strings: the allowed and increased levels,
        /// each split into pressure and suction. None of them is parsed as a number.
        /// </summary>
        public string ResistanceToWindloadsAllowedPressure { get; set; }
        public string ResistanceToWindloadsAllowedSuction { get; set; }
        public string ResistanceToWindloadsIncreasedPressure { get; set; }
        public string ResistanceToWindloadsIncreasedSuction { get; set; }
        public string ImpactResistanceInside { get; set; }
        public string ImpactResistanceOutside { get; set; }
        public string ResistanceHorizontalLoads { get; set; }
        public string ResistanceThermalShock { get; set; }
        public string ResistanceToOwnWeight { get; set; }
        public string ResistanceToSeismicShock { get; set; }
        public string Equipotentiality { get; set; }
        public string WaterVapourPermeability { get; set; }
        public string BuildingAndThermalMovement { get; set; }
        #endregion
    }
}
