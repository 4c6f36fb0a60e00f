using System.Windows.Controls;
using Frontend.WPF.View;

namespace Desktop.Common.Files
{
	/// <summary>
	/// Interaction logic for FileProgressView.xaml
	/// </summary>
	public partial class FileProgressView : UserControl, IView
	{
		/// <summary>
		/// Empty view that only satisfies IView.
		/// </summary>
		public FileProgressView()
		{
			InitializeComponent();
		}
	}
}
