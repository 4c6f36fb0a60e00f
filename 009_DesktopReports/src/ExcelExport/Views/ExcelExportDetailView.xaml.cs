using System.Windows;
using System.Windows.Controls;
using Desktop.Reports.ExcelExport.ViewModels;
using Desktop.Reports.ReportViewModels;

namespace Desktop.Reports.ExcelExport.Views
{
    /// <summary>
    /// The Excel export's properties (ExcelExportDetailViewModel) in the edit and save-as dialogs:
    /// name, description, format, sharing, first sheet and start cell, template and the report
    /// folder it is filed under.
    /// </summary>
    public partial class ExcelExportDetailView : UserControl
    {
        public ExcelExportDetailView()
        {
            InitializeComponent();
            nameLabel.Text = Languages.Language.GetLang("LANG_NAME");
            descriptionLabel.Text = Languages.Language.GetLang("LANG_DESCRIPTION");
            typeLabel.Text = Languages.Language.GetLang("LANG_TYPE");
            sharedBox.Content = Languages.Language.GetLang("LANG_SHARED");
            sheetLabel.Text = Languages.Language.GetLang("LANG_SHEET");
            rowLabel.Text = Languages.Language.GetLang("LANG_ROW");
            templateLabel.Text = Languages.Language.GetLang("LANG_TEMPLATE");
            changeTemplateButton.Content = Languages.Language.GetLang("LANG_CHANGE");
            openTemplateButton.Content = Languages.Language.GetLang("LANG_OPEN");
            clearTemplateButton.Content = Languages.Language.GetLang("LANG_CLEAR");
        }

        private void OnSelectedReportLevelChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The view model takes only levels; nothing is chosen while the tree clears.
            if (DataContext is ExcelExportDetailViewModel viewModel && e.NewValue is ReportTreeItemViewModel level)
                viewModel.SelectedReportLevel = level;
        }
    }
}
