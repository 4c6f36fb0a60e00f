using Frontend.WPF.Dialogs;

namespace Desktop.Reports.ExcelExport.Views
{
    /// <summary>
    /// AddAttributesDataSourceCommand's dialog (SelectAttributeDataSourceViewModel): a sheet of the
    /// export, one of its data sources and the column the new attribute source is keyed on.
    /// </summary>
    public partial class AttributeDataSourceDialogView : DialogWindow
    {
        public AttributeDataSourceDialogView()
        {
            InitializeComponent();
            Title = Languages.Language.GetLang("LANG_SHEET");
            okButton.Content = Languages.Language.GetLang("LANG_OK");
            cancelButton.Content = Languages.Language.GetLang("LANG_CANCEL");
        }
    }
}
