/*
 * Code-behind for a pane user control whose constructor only loads the XAML-defined content
 * through InitializeComponent and adds no logic.
 */
using System.Windows.Controls;
using AddIns.Frontend.WPF.Panel;

namespace Torvoza.Galtenix.ArchiCAD.ModelEquipment
{
	/// <summary>
	/// Interaction logic for LoginOrModelEquipmentPaneView.xaml
	/// </summary>
	public partial class LoginOrModelEquipmentPaneView : UserControl
	{
		public LoginOrModelEquipmentPaneView()
		{
			InitializeComponent();
		}
	}
}
