#pragma warning disable
namespace Infrastructure.FileServices
{
    /// <summary>
    /// Reporting progress for file upload/download
    /// </summary>
    public interface IFileProgress
    {
        void ShowError();
        /// <summary>
        /// Implementations may throw here. NoFileProgress throws InvalidOperationException from
        /// both overloads, so callers should not count on returning normally.
        /// </summary>
        void ReportError(string message, string details);
        void ReportError(string message);

        /// <summary>
        /// Updates the progress
        /// </summary>
        /// <param name="progress">The new progress</param>
        void ProgressChanged(int progress);

        /// <summary>
        /// Sets the progress range
        /// </summary>
        /// <param name="range">The new range</param>
        void SetProgressRange(int range);
    }
}
