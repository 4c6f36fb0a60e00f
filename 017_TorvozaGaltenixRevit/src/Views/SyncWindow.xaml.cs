using System.Windows;

namespace Torvoza.Galtenix.Revit.Views
{
	/// <summary>
    /// Interaction logic for SyncWindow.xaml
    /// </summary>
	public partial class SyncWindow
	{
		/// <summary>
		/// Holds the room filter text box and the upload pictures check box.
		/// </summary>
		public SyncWindow()
		{
			this.InitializeComponent();
		}
	}
}
