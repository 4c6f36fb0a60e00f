/*
 * Code-behind for a WPF user control that only loads its XAML.
 */
using System.Windows.Controls;

namespace Torvoza.Galtenix.View
{
    public partial class WelcomeWindow : UserControl
    {
        public WelcomeWindow()
        {
            InitializeComponent();
        }
    }
}
