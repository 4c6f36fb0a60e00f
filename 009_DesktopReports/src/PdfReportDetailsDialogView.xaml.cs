/*
 * Code-behind for the PDF report details dialog. Its generate click runs the view model's
 * GenerateReportCommand and passes true when either Shift key is held.
 */
using System.Windows;
using System.Windows.Input;
using Frontend.WPF.Dialogs;

namespace Desktop.Reports
{
    public partial class PdfReportDetailsDialogView : DialogWindow
    {
        public PdfReportDetailsDialogView()
        {
            InitializeComponent();
        }

        private void OnGenerateReportClick(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as PdfReportDetailsDialogViewModel;
            if (vm != null)
            {
                // The Shift state becomes the bool parameter that the content view model reads as
                // its latest flag.
                var latest = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
                vm.GenerateReportCommand.Execute(latest);
            }
        }
    }
}
