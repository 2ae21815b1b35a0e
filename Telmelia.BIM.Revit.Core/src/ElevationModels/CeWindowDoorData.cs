/*
 * Adds the window and door rating values to CeData. Each is a settable string with no validation,
 * parsing or default, so any property left unset stays null. Wind load resistance is split into
 * three A, B and C pairs of a type string and a value string. Climate behaviour is split into four
 * separate properties.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels
{
    public sealed class CeWindowDoorData : CeData
    {
        #region Properties

        /// <summary>
        /// The class does not tie a Type to its matching Value, so either one can be set or left
        /// null on its own.
        /// </summary>
        public string WindLoadResistanceAType { get; set; }
        public string WindLoadResistanceAValue { get; set; }

        public string WindLoadResistanceBType { get; set; }
        public string WindLoadResistanceBValue { get; set; }

        public string WindLoadResistanceCType { get; set; }
        public string WindLoadResistanceCValue { get; set; }

        public string WaterThightnessNonShielded { get; set; }
        public string WaterThightnessShielded { get; set; }

        public string DangerousSubstances { get; set; }

        public string ImpactResistance { get; set; }
        public string LoadCapacitySafetyDevices { get; set; }
        public string ReleaseAbility { get; set; }
        public string SolarFactorEn410 { get; set; }

        /// <summary>
        /// The Roof-suffixed properties sit beside the others, and no flag records whether the
        /// element is a roof.
        /// </summary>
        public string SnowLoadResistanceRoof { get; set; }
        public string ExternalFirePerformanceRoof { get; set; }
        public string FireReactionRoof { get; set; }

        public string OperatingForces { get; set; }

        public string MechanicalStrength { get; set; }

        public string Ventilation { get; set; }

        public string BulletResistance { get; set; }
        public string ExplosionResistanceShockTube { get; set; }
        public string ExplosionResistanceRangeTest { get; set; }
        public string ResistanceRepeatedOpeningAndClosing { get; set; }

        /// <summary>
        /// The four ClimateBehaviour strings are independent, and the class imposes no relation
        /// between them.
        /// </summary>
        public string ClimateBehaviourAa { get; set; }
        public string ClimateBehaviourAb { get; set; }
        public string ClimateBehaviourBa { get; set; }
        public string ClimateBehaviourBb { get; set; }

        public string BurglarResistance { get; set; }
        public string SunProtection { get; set; }
        public string ReductionFactorDin4108 { get; set; }
        public string SolarFactorEn13363 { get; set; }
        public string LightTransmittanceEn13363 { get; set; }
        #endregion
    }
}
