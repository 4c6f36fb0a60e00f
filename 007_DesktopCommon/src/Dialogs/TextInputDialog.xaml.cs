using System.Windows;
using Frontend.WPF.Dialogs;

namespace Desktop.Common.Dialogs
{
    /// <summary>
    /// Asks for a (multi-line) text; its view model (TextInputDialogViewModel) holds the texts and the result
    /// and closes the window.
    /// </summary>
    public partial class TextInputDialog : DialogWindow
    {
        public TextInputDialog(Window owner) : base(owner)
        {
            SetDataContext(typeof(TextInputDialogViewModel));
            InitializeComponent();
        }
    }
}
