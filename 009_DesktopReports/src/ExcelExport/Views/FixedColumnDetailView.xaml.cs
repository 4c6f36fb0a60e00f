using Frontend.WPF.Dialogs;

namespace Desktop.Reports.ExcelExport.Views
{
    /// <summary>
    /// The fixed-value column of an Excel export page (FixedColumnDetailViewModel): the text every
    /// row gets in that column.
    /// </summary>
    public partial class FixedColumnDetailView : DialogWindow
    {
        public FixedColumnDetailView()
        {
            InitializeComponent();
            okButton.Content = Languages.Language.GetLang("LANG_OK");
            cancelButton.Content = Languages.Language.GetLang("LANG_CANCEL");
        }
    }
}
