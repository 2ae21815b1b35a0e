/*
 * Abstract base for CeCurtainWallData and CeWindowDoorData holding the acoustic, thermal and
 * air-permeability values, as unvalidated strings that default to null.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels
{
    public abstract class CeData
    {
        #region Properties

        public string AirborneSoundInsulation { get; set; }
        public string AirborneSoundInsulationC { get; set; }
        public string AirborneSoundInsulationCtr { get; set; }

        public string ThermalTransmittance { get; set; }
        public string AirPermability { get; set; }
        #endregion
    }
}
