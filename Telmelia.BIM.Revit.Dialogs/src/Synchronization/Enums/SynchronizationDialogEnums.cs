namespace Telmelia.BIM.Revit.Dialogs.Synchronization.Enums
{
    /// <summary>
    /// Provides the style in which the element synchronization is visualized.
    /// </summary>
    public enum SynchronizationDialogStyle
    {
        /// <summary>
        /// Provides traditional master detail visualization.
        /// </summary>
        MasterDetail,

        /// <summary>
        /// Uses a single view with revealing aspects.
        /// </summary>
        SinglePage
    }

    /// <summary>
    /// Provides levels of warning based on error rates of synchronization result.
    /// </summary>
    public enum WarningLevel
    {
        /// <summary>
        /// Provides the lowest level of warning; most synchronizations will fall into this category.
        /// </summary>
        Green,

        /// <summary>
        /// A moderate level of warning; synchronizations with moderate synchronization error rates will end up
        /// in this level. 
        /// </summary>
        Yellow,

        /// <summary>
        /// The highest level of error rates; synchronizations with high synchronization error rates will be red.
        /// </summary>
        Red
    }
}
