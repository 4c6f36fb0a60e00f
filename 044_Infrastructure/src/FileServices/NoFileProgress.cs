/*
 * Stands in for a progress reporter when no feedback is needed. The display and progress calls do
 * nothing, while both ReportError overloads throw InvalidOperationException with the message, so
 * the error still reaches the caller.
 */
#pragma warning disable
using System;

namespace Infrastructure.FileServices
{
    public class NoFileProgress : IFileProgress
    {
        public void ShowError()
        {
            // Intentially left blank
        }


        /// <summary>
        /// The details text is not used; only the message goes into the exception.
        /// </summary>
        public void ReportError(string message, string details)
        {
            throw new InvalidOperationException(message);
        }

        public void ReportError(string message)
        {
            throw new InvalidOperationException(message);
        }

        public void ProgressChanged(int progress)
        {
            // Intentially left blank
        }

        public void SetProgressRange(int range)
        {
            // Intentially left blank
        }
    }
}
