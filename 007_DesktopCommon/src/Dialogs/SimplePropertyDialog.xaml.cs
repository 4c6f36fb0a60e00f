using Frontend.WPF.Dialogs;

namespace Desktop.Common.Dialogs
{
    /// <summary>
    /// A dialog window holding one property control (SimplePropertyDialogViewModel); the plug-ins'
    /// article property dialogs open it.
    /// </summary>
    public partial class SimplePropertyDialog : DialogWindow
    {
        public SimplePropertyDialog()
        {
            InitializeComponent();
        }
    }
}
