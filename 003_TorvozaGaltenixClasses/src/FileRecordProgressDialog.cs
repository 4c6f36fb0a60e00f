using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// The progress window of a file upload or download: one line of text over a bar that the
	/// FileServiceManager moves as the transfer goes on.
	/// </summary>
	public class FileRecordProgressDialog : Vo.Library.ProgressBarDialog
	{
		public FileRecordProgressDialog(__Usual oOwner, int nWidth, int nHeight)
		{
			Owner = oOwner;
			Size = new Dimension(nWidth, nHeight);
			oFT = new FixedText(this, 100, new Point(10, nHeight - 60), new Dimension(nWidth - 20, 20));
			oProgressBar = new ProgressBar(this, 101, new Point(10, nHeight - 90), new Dimension(nWidth - 20, 20));
		}
	}
}
