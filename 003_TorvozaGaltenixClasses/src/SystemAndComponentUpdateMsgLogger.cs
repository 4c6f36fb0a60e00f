/*
 * Message logger that counts updated systems and updated components separately. It reports their
 * sum as the affected rows.
 */
using System;
using Vulcan.Internal;
using VulcanRTFuncs;
using Vulcan.VO;
using Vulcan;
namespace Torvoza.Galtenix.Classes {

	public class SystemAndComponentUpdateMsgLogger : MsgLoggerShowsMessagesBase {
		protected int nUpdatedComponents;
		protected int nUpdatedSystems;
		protected string cShowMessage = "";
		public SystemAndComponentUpdateMsgLogger (  ) {
			this.nUpdatedComponents = 0;
			this.nUpdatedSystems = 0; }

		public SystemAndComponentUpdateMsgLogger ( string cShowMessage ) {
			this.cShowMessage = cShowMessage;
			this.nUpdatedComponents = 0;
			this.nUpdatedSystems = 0; }

		public override int AffectedRows {
			get {
				return nUpdatedComponents + nUpdatedSystems; }
		} // AffectedRows


		public virtual void IncreaseUpdatedSystems( int nValue ) {
			this.nUpdatedSystems += nValue; }

		public virtual void IncreaseUpdatedComponents( int nValue ) {
			this.nUpdatedComponents += nValue; }

		public override void ShowMessages( Window oOwner, string cCaption, string cGeneralMessage ) {
			if ( ( NoErrors > 0 ) || ( NoWarnings > 0 ) ) {
				ShowWarningDialog( oOwner, cCaption, cGeneralMessage ); }
			else {
				// Unless there are errors or warnings, cShowMessage is formatted with {0} as the
				// updated systems and {1} as the updated components. With the parameterless
				// constructor the message is empty, so the info box shows an empty string.
				new InfoBox( oOwner, cCaption, String.Format( cShowMessage, (object) nUpdatedSystems, (object) nUpdatedComponents ) ).Show(); }
			return; }
	} // SystemAndComponentUpdateMsgLogger
} // nameSpace
