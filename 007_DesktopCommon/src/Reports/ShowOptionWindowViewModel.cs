/*
 * Menu entry that opens the option window for one report, passing on the report id and options it
 * was created with.
 */
using System.Windows.Input;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Icons;
using Frontend.WPF.ViewModel;
using Languages;
using Domain;

namespace Desktop.Common.Reports
{
    public class ShowOptionWindowViewModel : ViewModelBase
    {
        private readonly IShowReportOptionWindow showOptionWindow;
        private readonly int reportId;
        private readonly string options;

        public ShowOptionWindowViewModel(IShowReportOptionWindow showOptionWindow, int reportId, string options)
        {
            this.showOptionWindow = showOptionWindow;
            this.reportId = reportId;
            this.options = options;

            // Enabled is always true, so the command can always execute.
            Command = new DelegateCommand(ShowOptionWindow, dummy => Enabled);
        }

        public bool Enabled => true;

        public System.Windows.Media.ImageSource Icon => IconManager.GetCommonImage("Settings32");

        /// <summary>
        /// Three dots are appended to the translated text, e.g. 'More options' shows as 'More
        /// options...'.
        /// </summary>
        public string Header => Language.GetLang("LANG_MORE_OPTIONS")+"...";

        public ICommand Command { get; private set; }

        public void ShowOptionWindow(object param)
        {
            showOptionWindow.Show(reportId, options);
        }
    }
}
