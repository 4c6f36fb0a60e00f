using System.Windows;

namespace Torvoza.Galtenix.View
{
    /// <summary>
    /// Asks the user, after an unexpected error, what they were doing; the text goes into the error
    /// report (ReportDescription) that the caller files before the program ends.
    /// </summary>
    public partial class ErrorReportDialog : Window
    {
        public ErrorReportDialog()
        {
            this.InitializeComponent();
            this.Title = Languages.Language.GetLang("LANG_ERROR");
            this.HeaderText.Text = Languages.Language.GetLang("LANG_DESCRIPTION");
            this.SendButton.Content = Languages.Language.GetLang("LANG_OK");
            this.Loaded += (sender, args) => this.DescriptionBox.Focus();
        }

        /// <summary>The user's description, trimmed; empty when nothing was entered.</summary>
        public string ReportDescription => this.DescriptionBox.Text.Trim();

        private void SendButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
