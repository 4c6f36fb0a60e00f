/*
 * Fallback progress sink used when none is supplied. Progress and ShowError are ignored, but both
 * ReportError overloads throw InvalidOperationException with the message and drop the details.
 */
using System;

namespace Frontend.Infrastructure.FileServices
{
    public class NoFileProgress : IFileProgress
    {
        public void ShowError()
        {
        }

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
        }

        public void SetProgressRange(int range)
        {
        }
    }
}
