namespace Telmelia.BIM.Revit.Dialogs.ProgressIndicator
{
    /// <summary>
    /// Provides colors to be used in connection with a <see cref="ProgressIndicatorDialog"/>.
    /// </summary>
    public enum ProgressColors
    {
        /// <summary>
        /// Succeeded; provides success color.
        /// </summary>
        Succeeded,

        /// <summary>
        /// Aborted; provides abort color.
        /// </summary>
        Aborted,

        /// <summary>
        /// Failed; provides failure color.
        /// </summary>
        Failed
    }
}
