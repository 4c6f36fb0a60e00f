using System.Runtime.InteropServices;
using Vulcan.Internal;
using Vulcan.VO;

namespace Torvoza.Galtenix.Classes {
	/// <summary>
	/// Logger base whose subclasses can also display the messages they have collected in a window
	/// owned by oOwner.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public abstract class MsgLoggerShowsMessagesBase : MsgLoggerBase {

		public abstract void ShowMessages(Window oOwner, string cCaption, string cGeneralMessage);

		public MsgLoggerShowsMessagesBase() {
		}

		/// <summary>
		/// Shows the general message followed by the collected fatal errors, errors, warnings and
		/// notes, in a warning box owned by oOwner.
		/// </summary>
		protected virtual void ShowWarningDialog(Window oOwner, string cCaption, string cGeneralMessage) {
			string cText = cGeneralMessage;
			foreach (string cPart in new[] { cFatalMsgs, cErrMsgs, cWarnMsgs, cInfoMsgs }) {
				if (!string.IsNullOrEmpty(cPart)) {
					cText += "\r\n\r\n" + cPart;
				}
			}
			new WarningBox(oOwner, cCaption, cText).Show();
		}
	}


}
