/*
 * Code-behind for a progress control that only loads its markup.
 */
using Frontend.WPF.View;
using System.Windows.Controls;

namespace SYVARO.Files.Views
{
    public partial class FileProgressView : UserControl, IView
    {
        public FileProgressView()
        {
            InitializeComponent();
        }
    }
}
