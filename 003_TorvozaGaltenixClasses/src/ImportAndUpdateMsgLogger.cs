/*
 * Message logger that counts imported rows and updated rows separately. It reports their sum as
 * the affected rows.
 */
using System;
using Vulcan.Internal;
using VulcanRTFuncs;
using Vulcan.VO;
using Vulcan;
namespace Torvoza.Galtenix.Classes {

	/// <summary>MsgLogger that is used when import can be either new imports or updates. </summary>
	public class ImportAndUpdateMsgLogger : MsgLoggerShowsMessagesBase {
		protected int nImportedRows;
		protected int nUpdatedRows;
		protected string cShowMessage = "";
		public ImportAndUpdateMsgLogger (  ) {
			this.nImportedRows = 0;
			this.nUpdatedRows = 0; }

		public ImportAndUpdateMsgLogger ( string cShowMessage ) {
			this.cShowMessage = cShowMessage;
			this.nImportedRows = 0;
			this.nUpdatedRows = 0; }

		public override int AffectedRows {
			get {
				return nImportedRows + nUpdatedRows; }
		} // AffectedRows


		public virtual void IncreaseImportedRows( int nVal ) {
			this.nImportedRows += nVal; }

		public virtual void IncreaseUpdatedRows( int nVal ) {
			this.nUpdatedRows += nVal; }

		/// <summary>
		/// Errors or warnings show the warning dialog. Otherwise cShowMessage is formatted with {0}
		/// as the imported count and {1} as the updated count. For example, "{0} imported, {1}
		/// updated" with 3 and 2 gives "3 imported, 2 updated".
		/// </summary>
		public override void ShowMessages( Window oOwner, string cCaption, string cGeneralMessage ) {
			if ( ( NoErrors > 0 ) || ( NoWarnings > 0 ) ) {
				ShowWarningDialog( oOwner, cCaption, cGeneralMessage ); }
			else {
				new InfoBox( oOwner, cCaption, String.Format( cShowMessage, (object) nImportedRows, (object) nUpdatedRows ) ).Show(); }
			return; }
	} // ImportAndUpdateMsgLogger
} // nameSpace
