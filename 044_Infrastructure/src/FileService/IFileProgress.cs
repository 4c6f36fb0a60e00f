/*
 * Callbacks through which uploads report errors, set a progress range and report progress.
 */
namespace Infrastructure.FileService
{
	public interface IFileProgress
	{
		void ShowError();

		void ReportError(string message, string details);

		void ReportError(string message);

		void ProgressChanged(int progress);

		void SetProgressRange(int range);
	}
}
