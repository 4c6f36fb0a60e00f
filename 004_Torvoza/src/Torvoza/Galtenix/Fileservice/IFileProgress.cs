/*
 * Callback contract receiving error messages, integer progress values and an integer progress
 * range.
 */
namespace Torvoza.Galtenix.Fileservice {
	public interface IFileProgress {
		void ReportError(string message);
		void ProgressChanged(int progress);
		void SetProgressRange(int range);
	}
}
