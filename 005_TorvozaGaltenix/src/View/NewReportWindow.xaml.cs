namespace Torvoza.Galtenix.View {
	using System.Windows;

	/// <summary>
	/// The dialog in which a custom PDF report is named, shared, placed and given its template (ReportViewWindow shows it
	/// modally with a NewReportViewModel, as NewExcelExportWindow for Excel exports).
	/// </summary>
	public partial class NewReportWindow : Window {
		public NewReportWindow() {
			InitializeComponent();
			Title = Languages.Language.GetLang("LANG_REPORTS");
			sharedCheckBox.Content = Languages.Language.GetLang("LANG_SHARED");
			internalRadioButton.Content = Languages.Language.GetLang("LANG_STANDARD");
			customRadioButton.Content = Languages.Language.GetLang("LANG_CUSTOM");
			okButton.Content = Languages.Language.GetLang("LANG_OK");
			cancelButton.Content = Languages.Language.GetLang("LANG_CANCEL");
		}
	}
}
