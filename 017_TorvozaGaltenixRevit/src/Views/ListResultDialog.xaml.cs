using System.Windows;

namespace Torvoza.Galtenix.Revit.Views
{
    /// <summary>
    /// A list shown for confirmation (the purge of unmatched occurrences): a message, the
    /// listed rows under two titled columns; OK confirms.
    /// </summary>
    public partial class ListResultDialog : Window
    {
        public ListResultDialog()
        {
            InitializeComponent();
        }

        private void OkClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
