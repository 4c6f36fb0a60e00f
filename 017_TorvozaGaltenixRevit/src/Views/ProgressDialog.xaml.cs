using System.Windows;

namespace Torvoza.Galtenix.Revit.Views
{
    /// <summary>
    /// The plug-in's modeless progress window (IFC upload, system import): the title, the
    /// current step's text and a running bar; the caller closes it when done.
    /// </summary>
    public partial class ProgressDialog : Window
    {
        public ProgressDialog(string title)
        {
            InitializeComponent();
            Title = title;
        }

        public void SetProgressText(string text)
        {
            ProgressText.Text = text;
        }
    }
}
