using System.Windows;
using Frontend.WPF.Dialogs;

namespace Desktop.Common.Dialogs
{
    /// <summary>
    /// Asks for a (multi-line) text; its view model (TextInputAndCheckBoxDialogViewModel) holds the texts and the result
    /// and closes the window.
    /// </summary>
    public partial class TextInputAndCheckBoxDialog : DialogWindow
    {
        public TextInputAndCheckBoxDialog(Window owner) : base(owner)
        {
            SetDataContext(typeof(TextInputAndCheckBoxDialogViewModel));
            InitializeComponent();
        }
    }
}
