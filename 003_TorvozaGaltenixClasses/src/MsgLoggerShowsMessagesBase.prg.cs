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
	}


}
