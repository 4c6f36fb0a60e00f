/*
 * Code-behind for the system browser view; loads its XAML layout.
 */
using Frontend.WPF.View;
using System.Windows.Controls;

namespace SYVARO.Systems.SystemBrowser
{
	public partial class SystemBrowserView : UserControl, IView
	{
		public SystemBrowserView()
		{
			InitializeComponent();
		}
	}
}
