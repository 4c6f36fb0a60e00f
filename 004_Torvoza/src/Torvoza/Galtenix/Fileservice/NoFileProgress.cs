/*
 * IFileProgress that ignores progress and range updates and raises any reported error as an
 * ApplicationException.
 */
using System;

namespace Torvoza.Galtenix.Fileservice {
    public class NoFileProgress : IFileProgress {
        public void ReportError(string message) {
            throw new ApplicationException(message);
        }

        public void ProgressChanged(int progress) {
        }

        public void SetProgressRange(int range) {
        }
    }
}
