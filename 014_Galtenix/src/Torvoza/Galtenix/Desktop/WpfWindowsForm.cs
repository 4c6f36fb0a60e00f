/*
 * Windows Forms form whose only control is an ElementHost that fills it and shows the given WPF
 * UserControl. The host is public so that WpfChildWindow can reach the control and refresh it.
 */
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Forms.Design;
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Desktop
{
    public class WpfWindowsForm : System.Windows.Forms.Form
    {

        public ElementHost oHost;

        public WpfWindowsForm(System.Windows.Controls.UserControl oUserControl)
        {
            this.oHost = new ElementHost();
            this.oHost.Dock = DockStyle.Fill;
            this.oHost.Child = oUserControl;
            this.Controls.Add(this.oHost);
        }
    }
}
