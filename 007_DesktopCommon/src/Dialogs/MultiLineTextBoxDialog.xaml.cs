/*
 * Window that shows a title, a summary and a block of text, all set once at construction.
 */
using Frontend.WPF.Dialogs;

namespace Desktop.Common.Dialogs
{
    public partial class MultiLineTextBoxDialog
    {
        public MultiLineTextBoxDialog(string title, string summary, string text)
        {
            // Must run first so that the named Summary and Text elements exist.
            InitializeComponent();
            Title = title;
            Summary.Text = summary;
            Text.Text = text;
        }
    }
}
