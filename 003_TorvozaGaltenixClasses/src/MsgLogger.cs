/*
 * General message logger that counts affected rows in one total. It shows either a warning dialog
 * or a plain info box with the general message.
 */
using Vulcan.Internal;
using VulcanRTFuncs;
using Vulcan.VO;
using Library;
using Vulcan;
using static VulcanRTFuncs.Functions;
namespace Torvoza.Galtenix.Classes {
	// General message logger.
	public class MsgLogger : MsgLoggerShowsMessagesBase {
		protected int nAffectedRows;
		/// <summary>
		/// Any arguments passed in are ignored.
		/// </summary>
		[ClipperCallingConvention( new string[] { } )] public MsgLogger ( params __Usual[] aArgs ) {
			this.nAffectedRows = 0; }
		public override int AffectedRows {
			get {
				return nAffectedRows; }
		} // AffectedRows


		public override void IncreaseAffectedRows( int nVal ) {
			this.nAffectedRows += nVal; }

		public override void ShowMessages( Window oOwner, string cCaption, string cGeneralMessage ) {
			// Info messages alone are also enough to show the warning dialog instead of the info
			// box.
			if ( NoErrors > 0 || NoWarnings > 0 || !Empty( cInfoMsgs ) ) {
				ShowWarningDialog( oOwner, cCaption, cGeneralMessage ); }
			else {
				new InfoBox( oOwner, cCaption, cGeneralMessage ).Show(); }
			return; }
	} // MsgLogger
} // nameSpace
