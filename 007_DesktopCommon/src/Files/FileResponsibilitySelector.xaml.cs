/*
 * Code-behind for a WPF user control; all it does is load its XAML markup.
 */
using System.Windows.Controls;

namespace Desktop.Common.Files
{
    public partial class FileResponsibilitySelector : UserControl
    {
        public FileResponsibilitySelector()
        {
            InitializeComponent();
        }
    }
}
