/*
 * Code-behind that loads its XAML and marks Enter presses as handled, so they are not passed
 * further along the event route.
 */
using System.Windows.Input;

namespace Frontend.Controls.WPF.TreeView
{
    /// <summary>
    /// Interaction logic for ViewFirstSearchView.xaml
    /// </summary>
    public partial class ViewFirstSearchView
    {
        public ViewFirstSearchView()
        {
            InitializeComponent();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                e.Handled = true;
            }
        }
    }
}
