using System.Windows.Controls;

namespace Desktop.Common.Files {
	/// <summary>
	/// Interaction logic for DocumentTabView.xaml
	/// </summary>
	public partial class DocumentTabView : UserControl
	{
		public DocumentTabView()
		{
			InitializeComponent();
		}
	}
}
