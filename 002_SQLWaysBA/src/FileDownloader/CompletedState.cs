namespace FileDownloader
{
    /// <summary>
    /// Represents the state of a download or upload when the Completed event fires
    /// </summary>
    public enum CompletedState
    {
        /// <summary>
        /// The upload or download succeeded
        /// </summary>
        Succeeded,

        /// <summary>
        /// The download or upload was cancelled by caller
        /// </summary>
        Canceled,

        /// <summary>
        /// The download or upload failed.
        /// </summary>
        Failed,
    }
}
