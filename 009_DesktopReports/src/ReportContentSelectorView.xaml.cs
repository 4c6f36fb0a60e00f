/*
 * Switches the reports module's right pane between the PDF and Excel detail view models it gets
 * from the container, following focus changes from the report tree and selections of report levels
 * that are not entities. Close must be called to detach both subscriptions and close both view
 * models.
 */
using System.Windows;
using System.Windows.Controls;
using Frontend.Infrastructure.DI;
using Frontend.Infrastructure.Notification;

namespace Desktop.Reports
{
    /// <summary>
    /// Right pane of the reports module (held nowhere; ReportsView names it): the page of what the
    /// trees put in focus - a PDF report's parameters, an Excel export, or the text of a level
    /// that is no report.
    /// </summary>
    public partial class ReportContentSelectorView : UserControl
    {
        private readonly PdfReportContentViewModel pdfContent;
        private readonly ExcelReportContentViewModel excelContent;
        private readonly IMessenger messenger;

        public ReportContentSelectorView()
        {
            InitializeComponent();
            pdfContent = Container.Instance.Get<PdfReportContentViewModel>();
            excelContent = Container.Instance.Get<ExcelReportContentViewModel>();
            messenger = Container.Instance.Get<IMessenger>();
            // Focus changes are read through the PDF view model's scope, and the same scope also
            // serves the Excel page.
            pdfContent.Scope.Focus.Changed += OnFocusChanged;
            messenger.SubscribeTo<NonEntityReportLevelSelectionChangedEvent>(OnLevelSelected);
        }

        public void Close()
        {
            pdfContent.Scope.Focus.Changed -= OnFocusChanged;
            messenger.UnsubscribeFrom<NonEntityReportLevelSelectionChangedEvent>(this);
            pdfContent.OnClose();
            excelContent.OnClose();
        }

        private void OnFocusChanged(FocusChangedEventArgs e)
        {
            // Only focus changes coming from the report tree count. For any other entity type the
            // page stays as it was.
            if (e.ViewModelType != typeof(ReportSelectionViewModel))
            {
                return;
            }
            if (e.EntityType == typeof(Domain.Report))
            {
                Show(pdfContent);
            }
            else if (e.EntityType == typeof(Domain.ExcelExport))
            {
                Show(excelContent);
            }
        }

        private void OnLevelSelected(NonEntityReportLevelSelectionChangedEvent e)
        {
            // A level page has no header, so the header is hidden first, and then the event object
            // itself becomes the page content.
            Show(null);
            Page.Content = e;
        }

        private void Show(ReportDetailsViewModelBase page)
        {
            Header.DataContext = page;
            // The header is bound to the same view model as the page, and it collapses when there
            // is none.
            Header.Visibility = page == null ? Visibility.Collapsed : Visibility.Visible;
            Page.Content = page;
        }
    }
}
