namespace Telmelia.BIM.Revit.Core.Worker
{
    /// <summary>
    /// Represents the result of a worker process.
    /// </summary>
    public enum WorkResult
    {
        /// <summary>Successfully finished.</summary>
        Succeeded,

        /// <summary>The process was aborted by user or internal logic.</summary>
        Aborted,

        /// <summary>The process failed due to exception or severe issues.</summary>
        Failed
    }
}
