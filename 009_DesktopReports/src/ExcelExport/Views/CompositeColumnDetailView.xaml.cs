using Frontend.WPF.Dialogs;

namespace Desktop.Reports.ExcelExport.Views
{
    /// <summary>
    /// The composite column of an Excel export page (CompositeColumnDetailViewModel): its numbered
    /// source columns, the format template that joins them and an example of the result.
    /// </summary>
    public partial class CompositeColumnDetailView : DialogWindow
    {
        public CompositeColumnDetailView()
        {
            InitializeComponent();
            columnsButton.Content = Languages.Language.GetLang("LANG_COLUMNS");
            templateLabel.Text = Languages.Language.GetLang("LANG_TEMPLATE");
            exampleLabel.Text = Languages.Language.GetLang("LANG_EXAMPLES");
            okButton.Content = Languages.Language.GetLang("LANG_OK");
            cancelButton.Content = Languages.Language.GetLang("LANG_CANCEL");
        }
    }
}
