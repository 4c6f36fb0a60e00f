using Frontend.WPF.Dialogs;
using Frontend.WPF.View;

namespace Desktop.Common.Dialogs.DropDownSelection
{
    /// <summary>
    /// Dialog with one dropdown of options, OK and Cancel.
    /// </summary>
    public partial class DropDownSelectionDialogView : DialogWindow, IView
    {
        public DropDownSelectionDialogView()
        {
            InitializeComponent();
        }
    }
}
