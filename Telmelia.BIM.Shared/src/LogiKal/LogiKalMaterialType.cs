/*
 * Material series kinds. SeriesAlu is fixed at 0 and the following members count up implicitly, so
 * SeriesTextExternal is 25.
 */
namespace Telmelia.BIM.Shared.LogiKal
{
    /// <summary>
    /// Materialserie Typen
    /// </summary>
    public enum LogiKalMaterialType
    {
        SeriesAlu = 0,
        SeriesFacade,
        SeriesSteel,
        SeriesHst,
        SeriesText,
        SeriesPlastic,
        Series3DImport,
        SeriesSkyCad,
        SeriesAluWood,
        SeriesMaterial,
        SeriesRollerShutter,
        SeriesFlyscreen,
        SeriesHstFlyScreen,
        SeriesPosScaffold,
        SeriesParapet,
        SeriesWinterGarden,
        SeriesSubstructure,
        SeriesShutter,
        SeriesHstShutter,
        SeriesFitting,
        SeriesSummary,
        SeriesAdditionalOptimization,
        SeriesGridLab,
        SeriesWindow,
        SeriesWood,
        SeriesTextExternal,
        /// <summary>
        /// Unknown is set to 255 rather than 0, so a default-initialised value reads as SeriesAlu,
        /// not Unknown.
        /// </summary>
        Unknown = 255
    }
}
