using Vulcan.Internal;
using VulcanRTFuncs;
using Vulcan.VO;
using Library;
using Vulcan;
using static Library.Functions;
namespace Torvoza.Galtenix.Classes {
	/// <summary>MessageLogger that is used when imports can be either imports or updates. The error messages are assumed to be almost exactly the same. </summary>
	public class ImportOrUpdateMessageLogger : ImportAndUpdateMsgLogger {
		/// <summary>
		/// Chooses which single message and count to show. Defaults to false, so update counts are
		/// shown unless IsImporting is set.
		/// </summary>
		private bool lIsImporting;
		private string cImportMessage = "";
		private string cUpdateMessage = "";
		public ImportOrUpdateMessageLogger( string cImportMessage, string cUpdateMessage )
		{
			// Strings that can be outputted. Example "%1 rows imported while %1 rows updated." in which %1 is replaced by the variable.
			this.cImportMessage = cImportMessage;
			this.cUpdateMessage = cUpdateMessage;
		}

		public virtual bool IsImporting {
			set {
				this.lIsImporting = value;
			}
		}

		public override void ShowMessages( Window oOwner, string cCaption, string cGeneralMessage ) {
			// The base shows the warning dialog here.
			if ( ( NoErrors > 0 ) || ( NoWarnings > 0 ) ) {
				base.ShowMessages(  oOwner,  cCaption,  cGeneralMessage ); }
			else if ( ( lIsImporting ) ) {
				// Only the imported count is merged into the import message.
				new InfoBox( oOwner, cCaption, StringMerge( cImportMessage, nImportedRows ) ).Show(); }
			else {
				new InfoBox( oOwner, cCaption, StringMerge( cUpdateMessage, nUpdatedRows ) ).Show(); }
			return; }


	} // ImportOrUpdateMessageLogger
} // nameSpace
