/*
 * Shows the occurrences of one DBItem as a list. The item is kept in oItem so that Load, Refresh
 * and the Item property all work on it. Deletion goes through _Delete, which checks tender rights,
 * asks for confirmation and removes the selected records one at a time, with a progress dialog
 * when there are several. Row icons come from the optional STATUSICONINDEX and OVERLAYICONINDEX
 * accessors on each record.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Languages;
namespace Galtenix.General.Windows.List
{
	[StructLayout( LayoutKind.Auto, CharSet = CharSet.Auto )]
	public class PurchaseOccurrenceWindow : DBRecordListWindow
	{

		protected DBItem oItem;

		[ ClipperCallingConvention( new string[] { "oListViewKeyEvent" } ) ]
		public override __Usual ListViewKeyDown( params __Usual[] a  )
		{
			__Usual oListViewKeyEvent = ( a != null && a.Length > 0 ) ? a[ 0 ] : default( __Usual );

            // F5 (key code 116) re-reads the current item, but only once an item is loaded, and it
            // returns NIL without calling the base handler. Ctrl+A (code 65 while virtual key 17,
            // Ctrl, reports pressed through a negative GetKeyState) selects all rows and still
            // falls through to the base handler.
            if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oListViewKeyEvent), "KeyCode") == 116 && !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
			{
				Refresh( );
				return ( __Usual._NIL );
			}

            if ( VulcanRTFuncs.Functions.IVarGet( __Usual.ToObject( oListViewKeyEvent ), "KeyCode" ) == 65 && VulcanVOWin32APILibrary.Functions.GetKeyState( 17 ) < 0 )
			{
				SelectAll( );
			}

			return ( base.ListViewKeyDown( oListViewKeyEvent ) );
		}

		public unsafe override void _Delete( string cExtraWarnMsg )
		{
			__Array aItems;
			DBRecord oItem;
			uint uiCount;
			uint i;
			string cMsg = "";
			
			// Users whose TenderRights value is above 1 cannot delete, and the method returns
			// without showing any message.
			if ( (int)oProject.User.TenderRights > 1 )
			{
				return ;
			}
			aItems = GetSelectedDBRecords( );
			uiCount = VulcanRTFuncs.Functions.ALen( aItems );
			if ( uiCount == (uint) 0 )
			{
				return ;
			}
			if ( uiCount == (uint) 1 )
			{
				oItem = (DBRecord) __Usual.ToObject( aItems.__GetElement( 0 ) );
                // An extra warning, if given, comes before the confirmation text with a blank line
                // between them. A record with an empty name gets the generic marked-element text
                // instead of its name.
                cMsg = ( VulcanRTFuncs.Functions.Empty( cExtraWarnMsg ) ) ? "" : cExtraWarnMsg + "\r\n" + "\r\n";
                cMsg += ( !VulcanRTFuncs.Functions.Empty( oItem.Name ) ) ? Languages.Language.GetLang("LANG_CONFIRM_DELETE") + " " + oItem.Name : Languages.Language.GetLang("LANG_CONFIRM_DELETE_MARKED_ELEMENT");
				if ( Library.Functions.YesNoBox( Languages.Language.GetLang("LANG_DELETE"), cMsg, this ) )
				{
					Remove( oItem );
                }
			}
			else if ( uiCount > (uint) 1 )
			{
                if (Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_DELETE"), (VulcanRTFuncs.Functions.Empty(cExtraWarnMsg) ? "" : cExtraWarnMsg + "\r\n" + "\r\n") + Languages.Language.GetLang("LANG_CONFIRM_DELETE_MARKED_ELEMENTS"), this))
				{
					Library.Functions.ShowWaitCursor( );
					ProgressBarDialog w = new ProgressBarDialog( __Usual.op_Implicit(this) );
					// The range runs from 0 to the count, and Position is set to the 1-based loop
					// index, so with 3 records the bar moves to 1, 2 and then 3.
					w.Range = new Range( 0, uiCount );
                    w.Caption = Languages.Language.GetLang("LANG_DELETING");
					w.Show( 3 );
					VulcanVOGUIClasses.Functions.ApplicationExec( 1 );
					// LockWindowUpdate stops the list view from redrawing during the removals.
					// Passing null afterwards releases it.
					VulcanVOWin32APILibrary.Functions.LockWindowUpdate( oListView.Handle( ) );
					for ( i = (uint) 1 ; (uint) i <= (uint) uiCount ; i =
						(uint) ( i + (uint) 1 ) )
					{
						// The loop counter is 1-based while the array index is 0-based, hence the
						// minus one.
						oItem = (DBRecord) __Usual.ToObject( aItems.__GetElement( (int) i - 1 ) );
						w.AppendProgress( oItem.Name );
						w.Position = (int) i;
						Remove( oItem );
					}
					VulcanVOWin32APILibrary.Functions.LockWindowUpdate( null );
					w.EndDialog( 1 );
					Library.Functions.ShowNormalCursor();
				}
			}
		}

        [ClipperCallingConvention(new string[] { })]
        public override void Delete( params __Usual[] a )
		{
			_Delete( "" );
		}

        public override DBItem Item
		{
			get
			{
				DBItem res = oItem;
				return ( res );
			}
		}

		public override int GetImageIndex( DBRecord oItem )
		{
			// An empty record, or one without the accessor, gets image index 0.
			return ( ( !VulcanRTFuncs.Functions.Empty( __Usual.op_Implicit(oItem) ) && VulcanRTFuncs.Functions.IsAccess( oItem, "STATUSICONINDEX" ) ) ? (int) VulcanRTFuncs.Functions.IVarGet( oItem, "STATUSICONINDEX" ) : 0 );
		}

		public override int GetOverlayImageIndex( DBRecord oItem )
		{
			return ( ( !VulcanRTFuncs.Functions.Empty( __Usual.op_Implicit(oItem) ) && VulcanRTFuncs.Functions.IsAccess( oItem, "OVERLAYICONINDEX" ) ) ? (int) VulcanRTFuncs.Functions.IVarGet( oItem, "OVERLAYICONINDEX" ) : 0 );
		}

		public override bool Load( DBItem oItem, bool lForceReload )
		{
			// Loading the same item again is skipped unless lForceReload is set. Refresh passes
			// true to get past this check.
			if ( !VulcanRTFuncs.Functions.Empty( __Usual.op_Implicit(this.oItem) ) && this.oItem == oItem && !lForceReload )
			{
				return ( true );
			}
			this.oItem = oItem;
			aItems = oItem.Occurrences;
			// Only level items change the caption, to the "articles in" text plus type and label.
			// Other items leave the caption as it was.
			if ( VulcanRTFuncs.Functions.IsInstanceOf( oItem, "LEVELITEM" ) )
			{
				LevelItem oLevelItem = (LevelItem) oItem;
				Caption = Languages.Language.GetLang("LANG_ARTICLES_IN") + oLevelItem.TypeText + ": " + oLevelItem.Label;
			}
			base.RefreshListView( );
			return ( true );
		}

        [ClipperCallingConvention(new string[] { })]
        public override void Refresh( params __Usual[] a )
		{
			Vulcan.VO.ListViewItem oListViewItem;
			int iItemIndex = 0;
			
            Library.Functions.ShowWaitCursor();
			if ( !VulcanRTFuncs.Functions.Empty( __Usual.op_Implicit(oItem) ) )
			{
				// The selected row index is captured before the reload and reselected afterwards.
				// An index of 0 is not reselected and focus is not set.
				oListViewItem = GetSelectedItem( );
				if ( !VulcanRTFuncs.Functions.Empty( oListViewItem ) )
				{
					iItemIndex = (int) ( oListViewItem.ItemIndex );
				}
				Load( oItem, true );
				base.RefreshListView( );
				if ( iItemIndex > 0 )
				{
					oListView.SelectItem( iItemIndex );
					oListView.SetFocus( );
				}
			}
            Library.Functions.ShowNormalCursor();
		}

        [ClipperCallingConvention(new string[] { })]
        public override void ReloadSelectedItem( params __Usual[] a )
		{
			DBRecord oAggregateItem = GetSelectedDBRecord( );
			if ( VulcanRTFuncs.Functions.Empty( __Usual.op_Implicit(oAggregateItem) ) )
			{
                return ;
			}
			// If reloading the record fails, the row is left as it is. Otherwise only that row is
			// redrawn, with NOFOCUS.
			if ( !oAggregateItem.Load( null ) )
			{
                return ;
			}
			_UpdateItem( oAggregateItem, new __Symbol( "NOFOCUS" ) );
		}
	}
}
