namespace Desktop.Reports
{
  using Desktop.Common;
  using Desktop.Common.Events;
  using Desktop.Common.Reports;

  using static Frontend.Infrastructure.Notification.Messenger;

  /// <summary>
  /// Show report option window.
  /// </summary>
  public class ShowReportOptionWindow : IShowReportOptionWindow
  {
    /// <summary>
    /// Show report options window.
    /// </summary>
    /// <param name="reportId">The report id.</param>
    /// <param name="options">The options.</param>
    public void Show(int reportId, string options)
    {
      // The request is published on the global messenger; the dialog is opened by whoever handles
      // RequestReportDialog.
      GlobalMessenger.Publish(new RequestReportDialog(reportId, options));
    }
  }
}
