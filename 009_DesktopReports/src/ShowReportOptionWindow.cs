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

    /// <summary>
    /// Show report options window for an option that a method fills.
    /// </summary>
    /// <param name="reportId">The report id.</param>
    /// <param name="optionMethodName">The option method's name.</param>
    /// <param name="optionMethodValue">The option method's value.</param>
    public void Show(int reportId, string optionMethodName, string optionMethodValue)
    {
      GlobalMessenger.Publish(new RequestReportDialog(reportId, null) { OptionMethodName = optionMethodName, OptionMethodValue = optionMethodValue });
    }
  }
}
