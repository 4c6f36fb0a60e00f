/*
 * Code-behind for the multi-checkbox dialog window; it only loads its XAML.
 */
using Frontend.WPF.Dialogs;
using Frontend.WPF.View;

namespace Desktop.Common.Dialogs.MultiCheckbox
{
    public partial class MultiCheckboxDialogView : DialogWindow, IView
    {
        public MultiCheckboxDialogView()
        {
            InitializeComponent();
        }
    }
}
