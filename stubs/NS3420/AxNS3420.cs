// Stand-in for the NS3420 ActiveX browser (AxInterop.NS3420Lib), a licensed Windows component that
// can't be had here: a plain stand-in. It shows no NS3420 database; it keeps what the program sets
// (licence text, database path, active code) and, having no database, names no code item.
using System.ComponentModel;
using System.Windows.Forms;

namespace AxNS3420Lib
{
	public class AxNS3420 : Control, ISupportInitialize
	{
		public string License { get; set; }

		public string Database { get; set; }

		public string ActiveCode { get; set; }

		public AxHost.State OcxState { get; set; }

		/// <summary>The XML of the active code's item: none without an NS3420 database.</summary>
		public string GetActiveCodeItem()
		{
			return string.Empty;
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}
}
