/*
 * Hosts the PDF report details dialog, which has two pages: the parameter page (ContentVm) and its
 * options page. NavigationCommand moves forward through GoNext, which saves the field bindings
 * first, and back through GoBack. The CurrentContent setter keeps the navigation caption and the
 * restore button's visibility in step. Generating is delegated to ContentVm's command. Restore
 * re-sets the current report selection, which makes the content view model rebuild its fields.
 */
using System.ComponentModel;
using System.Windows;
using Desktop.Common.Reports;
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.PropertyChanged;
using Frontend.WPF.ViewModel;
using Languages;

namespace Desktop.Reports
{
    public class PdfReportDetailsDialogViewModel : PropertyChangedImpl
    {
        private ViewModelBase currentContent;
        private string buttonTitle;
        private Report report;

        public PdfReportDetailsDialogViewModel(PdfReportContentViewModel contentVm)
        {
            ContentVm = contentVm;
            NavigationCommand = new DelegateCommand(OnNavigate);
            RestoreCommand = new DelegateCommand(OnRestore);
            CurrentContent = ContentVm;
            NavigationButtonTitle = Options;
        }

        public ViewModelBase CurrentContent
        {
            get { return currentContent; }
            set
            {
                currentContent = value;
                Notify(nameof(CurrentContent));
                Notify(() => IsShowRestoreButton);
                // Content that is neither page leaves the caption unchanged.
                if (currentContent == ContentVm)
                {
                    NavigationButtonTitle = Options;
                }
                else if (currentContent == ContentVm.PdfReportOptionViewModel)
                {
                    NavigationButtonTitle = Previous;
                }
            }
        }

        public PdfReportContentViewModel ContentVm { get; }

        public string Icon => "PdfIcon";

        public string Name => Report?.Name;
        public string Description => Report?.Description;

        public string NavigationButtonTitle
        {
            get { return buttonTitle; }
            set
            {
                buttonTitle = value;
                Notify(nameof(NavigationButtonTitle));
            }
        }

        public DelegateCommand GenerateReportCommand => ContentVm.GenerateReportCommand;

        public DelegateCommand NavigationCommand { get; }

        public DelegateCommand RestoreCommand { get; }
        /// <summary>
        /// The restore button is shown only while the parameter page is displayed.
        /// </summary>
        public bool IsShowRestoreButton => CurrentContent != null && CurrentContent == ContentVm;

        public string Status => ContentVm?.Status;

        /// <summary>
        /// Setting the report re-raises Name, Description and CurrentContent, because those
        /// bindings depend on it.
        /// </summary>
        public Report Report
        {
            get { return report; }
            set
            {
                report = value;
                Notify(nameof(Report));
                Notify(() => Name);
                Notify(() => Description);
                Notify(() => CurrentContent);
            }
        }

        private static string Options => Language.GetLang("LANG_MORE");

        private static string Previous => Language.GetLang("LANG_PREVIOUS");

        /// <summary>
        /// Does nothing when the current content is neither the parameter page nor its options
        /// page.
        /// </summary>
        private void OnNavigate(object args)
        {
            if (CurrentContent == ContentVm)
            {
                CurrentContent = ContentVm.GoNext();
            }
            else if (CurrentContent == ContentVm.PdfReportOptionViewModel)
            {
                CurrentContent = ContentVm.GoBack();
            }
        }

        private void OnRestore(object param)
        {
            if (IsShowRestoreButton)
            {
                // Selecting the report again rebuilds the parameter fields from the report's saved
                // values (a built-in report's defaults) and restores its print options.
                ContentVm.Scope.For<Report>().Selection.Set(ContentVm.Scope.For<Report>().Selection.Get());
            }
        }
    }
}
