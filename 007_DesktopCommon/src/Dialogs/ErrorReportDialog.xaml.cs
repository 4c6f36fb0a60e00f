/*
 * Code-behind for a modal error report dialog. It shows the system error icon, focuses the text
 * box once loaded, and closes with DialogResult true on send or false on cancel. Callers read the
 * trimmed description afterwards.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows;
using Frontend.Infrastructure.Images;

namespace Desktop.Common.Dialogs
{
    [SuppressMessage("ReSharper", "UnusedMemberInSuper.Global")]
    public partial class ErrorReportDialog
    {
        public ErrorReportDialog(bool allowContinuation)
        {
            InitializeComponent();
            errorimage.Source = SystemIcons.Error.ToImageSource();
            // The mapping is inverted: when continuation is allowed, the bound element is
            // collapsed, and when it is not, the element is visible.
            AllowContinuationVisiblity = allowContinuation ? Visibility.Collapsed : Visibility.Visible;
            Loaded += (sender, args) => textbox.Focus();
        }

        public Visibility AllowContinuationVisiblity { get; }

        /// <summary>
        /// Trimming turns input made only of whitespace into an empty string.
        /// </summary>
        public string ReportDescription => textbox.Text.Trim();

        private void SendButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
