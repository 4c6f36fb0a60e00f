/*
 * Each of the three Show overloads fills a different set of RequestReportDialog fields: the option
 * method name and value, the options string, or all of these plus the option method text. Fields
 * an overload does not set keep their defaults, so a subscriber cannot tell which overload sent a
 * message except by which fields are filled.
 */
using Desktop.Common.Events;
using Frontend.Infrastructure;
using static Frontend.Infrastructure.Notification.Messenger;
using Microsoft.CSharp.RuntimeBinder;

namespace Desktop.Common.Reports
{
	/// <summary>
	/// Asks for a report dialog by publishing a RequestReportDialog message instead of opening a
	/// window directly. A RuntimeBinderException raised while publishing is rethrown wrapped in a
	/// GaltenixException.
	/// </summary>
	public class ShowReportOptionWindow : IShowReportOptionWindow
	{
		public void Show(int reportId, string optionMethodName, string optionMethodValue)
		{
			try
			{
				#pragma warning disable 0618
				GlobalMessenger.Publish(new RequestReportDialog {ReportId = reportId, OptionMethodName = optionMethodName, OptionMethodValue = optionMethodValue});
				#pragma warning restore 0618
			}
			catch (RuntimeBinderException ex)
			{
				// The original RuntimeBinderException is kept as the inner exception.
				throw new GaltenixException("Calling into Vulcan report code not yet implemented", ex);
			}
		}

		/// <summary>
		/// Sends only the report id and the options string. The option method fields stay unset.
		/// </summary>
		public void Show(int reportId, string options)
		{
			try
			{
				#pragma warning disable 0618
				 GlobalMessenger.Publish(new RequestReportDialog { ReportId = reportId, Options = options });
				#pragma warning restore 0618

            }
			catch (RuntimeBinderException ex)
			{
				throw new GaltenixException("Calling into Vulcan report code not yet implemented", ex);
			}
		}

		/// <summary>
		/// The only overload that sets OptionMethodText.
		/// </summary>
		public void Show(int reportId, string options, string optionMethodName, string optionMethodText, string optionMethodValue)
		{
			try
			{
				#pragma warning disable 0618
				GlobalMessenger.Publish(new RequestReportDialog { ReportId = reportId, Options = options, OptionMethodName = optionMethodName, OptionMethodText = optionMethodText, OptionMethodValue = optionMethodValue});
				#pragma warning restore 0618
			}
			catch (RuntimeBinderException ex)
			{
				throw new GaltenixException("Calling into Vulcan report code not yet implemented", ex);
			}
		}
	}
}
