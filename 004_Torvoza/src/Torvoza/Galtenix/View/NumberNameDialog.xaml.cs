using System.Windows;

namespace Torvoza.Galtenix.View
{
    /// <summary>
    /// Asks for the number and name of a new or edited room level. The view model (Number, Name,
    /// OKCommand, optional Title) decides when OK may run and closes the dialog itself; Cancel
    /// closes it with nothing changed.
    /// </summary>
    public partial class NumberNameDialog : Window
    {
        public NumberNameDialog()
        {
            this.InitializeComponent();
            this.NumberLabel.Text = Languages.Language.GetLang("LANG_NUMBER");
            this.NameLabel.Text = Languages.Language.GetLang("LANG_NAME");
            this.OkButton.Content = Languages.Language.GetLang("LANG_OK");
            this.CancelButton.Content = Languages.Language.GetLang("LANG_CANCEL");
        }
    }
}
