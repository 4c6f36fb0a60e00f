/*
 * Code-behind for a file properties editing control that only loads its markup.
 */
using System.Windows.Controls;
using Frontend.WPF.View;

namespace SYVARO.Files.Views
{
    public partial class FilePropertiesEditView : UserControl, IView
    {
        public FilePropertiesEditView()
        {
            InitializeComponent();
        }
    }
}
