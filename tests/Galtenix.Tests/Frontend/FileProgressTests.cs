using System;
using Frontend.Infrastructure.FileServices;
using Xunit;

namespace Galtenix.Tests.Frontend
{
    // File transfers report to an IFileProgress; the upload and download managers fall back to
    // NoFileProgress when the caller hands none in.
    public class FileProgressTests
    {
        [Fact]
        public void Without_a_progress_sink_a_transfer_error_is_raised_with_its_message_and_progress_is_ignored()
        {
            global::Infrastructure.FileServices.IFileProgress progress = new NoFileProgress();

            progress.SetProgressRange(100);
            progress.ProgressChanged(50);
            progress.ShowError();

            var error = Assert.Throws<InvalidOperationException>(() => progress.ReportError("no connection", "timeout"));
            Assert.Equal("no connection", error.Message);
            Assert.Throws<InvalidOperationException>(() => progress.ReportError("disk full"));
        }
    }
}
