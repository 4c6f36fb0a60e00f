/*
 * Hosts a supplied UserControl in its ContentControl and closes with a result from the OK and
 * Cancel handlers. Each handler sets the window's DialogResult and copies it onto a ViewModelBase
 * DataContext, so DialogWindow's closing logic reads back the same value.
 */
namespace Frontend.WPF.Dialogs
{
    using System.Windows;
    using System.Windows.Controls;
    using Frontend.WPF.ViewModel;

    /// <summary>
    /// Interaction logic for OKCancelDialog
    /// </summary>
    public partial class OKCancelDialog : DialogWindow
    {
        public OKCancelDialog(UserControl control)
        {
            InitializeComponent();
            ContentControl.Content = control;
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult throws InvalidOperationException unless the window was opened
            // with ShowDialog.
            DialogResult = true;
            var dialog = DataContext as ViewModelBase;
            if (dialog != null)
            {
                dialog.DialogResult = true;
            }
            Close();
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            var dialog = DataContext as ViewModelBase;
            if (dialog != null)
            {
                dialog.DialogResult = false;
            }
            Close();
        }
    }
}
