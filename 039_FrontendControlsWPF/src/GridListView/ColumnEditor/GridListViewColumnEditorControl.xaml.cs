using System.Windows;
using System.Windows.Controls;

namespace Frontend.Controls.WPF.GridListView
{
    /// <summary>
    /// The column editor's view (data context: GridListViewColumnEditorViewModel). In a window of
    /// its own, OK closes it with a positive result (the columns are edited in place).
    /// </summary>
    public partial class GridListViewColumnEditorControl : UserControl
    {
        public GridListViewColumnEditorControl()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            var window = Window.GetWindow(this);
            if (window != null)
            {
                window.DialogResult = true;
            }
        }
    }
}
