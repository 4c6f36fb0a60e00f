/*
 * A menu or toolbar entry that opens the report option window with a fixed report id, option
 * method name and value. Its command is always enabled.
 */
using System.Windows.Input;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;

namespace Desktop.Common.Reports
{
	public class ShowOptionWindowMethodParamsViewModel : ViewModelBase
	{
		private readonly IShowReportOptionWindow showOptionWindow;
		private readonly int reportId;
		private readonly string optionMethodName;
		private readonly string optionMethodValue;

		public ShowOptionWindowMethodParamsViewModel(IShowReportOptionWindow showOptionWindow, int reportId,
													 string optionMethodName, string optionMethodValue)
		{
			this.showOptionWindow = showOptionWindow;
			this.reportId = reportId;
			this.optionMethodName = optionMethodName;
			this.optionMethodValue = optionMethodValue;

			// The can-execute check reads Enabled, which always returns true, so the command never
			// disables itself.
			Command = new DelegateCommand(ShowOptionWindow, dummy => Enabled);
		}

		public bool Enabled
		{
			get { return true; }
		}

		public System.Windows.Media.ImageSource Icon
		{
			get { return Frontend.WPF.Icons.IconManager.GetCommonImage("Settings32"); }
		}

		public string Header
		{
			// The localized text for the LANG_MORE_OPTIONS key with "..." appended.
			get { return Languages.Language.GetLang("LANG_MORE_OPTIONS") + "..."; }
		}

		public ICommand Command { get; private set; }

		/// <summary>
		/// The command parameter is ignored, and the stored values captured in the constructor are
		/// passed on.
		/// </summary>
		public void ShowOptionWindow(object param)
		{
			showOptionWindow.Show(reportId, optionMethodName, optionMethodValue);
		}
	}
}
