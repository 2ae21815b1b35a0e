/*
 * Holds four switches for which machinings (circle pockets, cuts, drillings and notches) profile
 * tessellation takes into account. Factories set all four on or all four off.
 */
namespace Telmelia.BIM.Gdx.Provider.Strategies.Tesselation
{
    public sealed class ProfileTesselationSettings
    {
        /// <summary>
        /// A plain new instance has all four switches false, the same as
        /// CreateConsiderNoMachiningsSettings.
        /// </summary>
        public bool ConsiderCirclePockets { get; set; }
        public bool ConsiderCuts { get; set; }
        public bool ConsiderDrillings { get; set; }
        public bool ConsiderNotches { get; set; }

        /// <summary>
        /// Each call returns a new mutable instance, so changing one flag on it does not affect
        /// other callers.
        /// </summary>
        public static ProfileTesselationSettings CreateConsiderMachiningsSettings()
        {
            return new ProfileTesselationSettings
            {
                ConsiderCirclePockets = true,
                ConsiderCuts = true,
                ConsiderDrillings = true,
                ConsiderNotches = true
            };
        }

        public static ProfileTesselationSettings CreateConsiderNoMachiningsSettings()
        {
            return new ProfileTesselationSettings
            {
                ConsiderCirclePockets = false,
                ConsiderCuts = false,
                ConsiderDrillings = false,
                ConsiderNotches = false
            };
        }
    }
}
