/*
 * Code-behind for the detail part of the new-file dialog that only loads its markup.
 */
using System.Windows.Controls;
using Frontend.WPF.View;

namespace SYVARO.Files.Views.New
{
    public partial class NewFileDialogDetailView : UserControl, IView
    {
        public NewFileDialogDetailView()
        {
            InitializeComponent();
        }
    }
}
