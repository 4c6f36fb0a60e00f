/*
 * Backs a report menu entry that opens the options window for one report. It shows a settings icon
 * and the localized LANG_MORE_OPTIONS header, and its Command passes the stored report id and
 * option string to IShowReportOptionWindow.Show.
 */
using System.Windows.Input;

using Frontend.Infrastructure.Commands;
using Frontend.WPF.Icons;
using Frontend.WPF.ViewModel;

using Torvoza.Galtenix.Language;
using System.Windows.Media;

namespace Desktop.Common.Reports
{
	public class ShowOptionWindowExtraOptionsViewModel : ViewModelBase
	{
		readonly IShowReportOptionWindow showOptionWindow;
		private readonly int reportId;
		private readonly string options;

		public ShowOptionWindowExtraOptionsViewModel(IShowReportOptionWindow showOptionWindow, int reportId, string options)
		{
			this.showOptionWindow = showOptionWindow;
			this.reportId = reportId;
			this.options = options;

			// CanExecute follows Enabled, which always returns true, so the command can always
			// run.
			this.Command = new DelegateCommand(this.ShowOptionWindow, a => this.Enabled);
		}

		public bool Enabled
		{
			get { return true; }
		}

		public ImageSource Icon
		{
			get { return IconManager.GetCommonImage("Settings32"); }
		}

		public string Header
		{
			get { return Language.GetLang("LANG_MORE_OPTIONS"); }
		}

		public ICommand Command { get; private set; }

		public void ShowOptionWindow(object param)
		{
			showOptionWindow.Show(reportId, options);
		}
	}
}
