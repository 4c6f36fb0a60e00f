/*
 * Lists the purchase occurrences of a room or an offered article. It extends the base occurrence
 * list so that Load gets its rows from the overridable GetOccurrenceObjectsFromItem instead of
 * reading the item's occurrences directly. The menu actions each work on the selected record: one
 * opens the room quantity window, one a log view, and one a summary window. UpdateAggregated
 * reloads the selected row in the article window that was set through ArticleWin.
 */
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
	public class PurchaseOccurrenceInRoomWindow : PurchaseOccurrenceWindow
	{
		protected PurchaseArticleOccurrenceWindow oArticleWin;

		[ ClipperCallingConvention( new string[] { } ) ]
		public virtual void OpenRoomArticleQuantityWindow( params __Usual[] a )
		{
			PurchaseOccurrence haveOccurrence = (PurchaseOccurrence) GetSelectedDBRecord( );
			// The record and its room must both be non-empty. The room is loaded before the room
			// manager opens its quantity window, which receives this window and the occurrence's
			// list type.
			if ( !VulcanRTFuncs.Functions.Empty( __Usual.op_Implicit(haveOccurrence) ) && !VulcanRTFuncs.Functions.Empty( __Usual.op_Implicit(haveOccurrence.Room) ) )
			{
				haveOccurrence.Room.Load( null );
				RoomManager oRoomManager = (RoomManager) ( oProject.RoomManager );
				oRoomManager.OpenRoomArticleQuantityWindow( haveOccurrence.Room, this, haveOccurrence.ListType, false );
			}
		}

		public override __Array GetOccurrenceObjectsFromItem( DBItem oItem )
		{
			// Any item that is not a ROOM is treated as an OfferedArticle.
			if ( VulcanRTFuncs.Functions.IsInstanceOfUsual( __Usual.op_Implicit(oItem), "ROOM" ) )
			{
				Room oRoom = (Room) oItem;
				return ( oRoom.Occurrences );
			}
			else
			{
				OfferedArticle oOfferedArticle = (OfferedArticle) oItem;
				return ( oOfferedArticle.Occurrences );
			}
		}

		public virtual PurchaseArticleOccurrenceWindow ArticleWin
		{
			set
			{
				oArticleWin = value;
			}
		}

		[ ClipperCallingConvention( new string[] { } ) ]
		public override void Delete( params __Usual[] a )
		{
			base.Delete( );
			// Once the deletion leaves this list empty, the owner is asked to reload, but only
			// when it has a RELOAD method.
			if ( Empty )
			{
				if ( VulcanRTFuncs.Functions.IsMethod( __Usual.ToObject( Owner ), "RELOAD" ) )
				{
					VulcanRTFuncs.Functions.Send( Owner, new __Symbol( "RELOAD" ) );
				}
			}
		}

		/// <summary>
		/// Unlike the base Load, there is no early return for the same item, so every call rebuilds
		/// the list. A null item clears the rows and leaves this.oItem unchanged, so Item still
		/// returns the previous item.
		/// </summary>
		public override bool Load( DBItem oItem, bool lForceReload )
		{
			Library.Functions.ShowWaitCursor( );
			if ( oItem == null )
			{
				aItems = new __Array( );
				RefreshListView( );
                Library.Functions.ShowNormalCursor();
				return ( true );
			}
			this.oItem = oItem;

			aItems = GetOccurrenceObjectsFromItem( oItem );
			RefreshListView( );

            Library.Functions.ShowNormalCursor();
			return ( true );
		}

		[ ClipperCallingConvention( new string[] { } ) ]
		public virtual void ShowLog( params __Usual[] a )
		{
			PurchaseOccurrence oOccurrence = (PurchaseOccurrence) GetSelectedDBRecord( );
			if ( VulcanRTFuncs.Functions.Empty( __Usual.op_Implicit(oOccurrence) ) )
			{
				return ;
			} 
			LogViewWindowItemStarter logViewStarter = new LogViewWindowItemStarter();
			logViewStarter.Start( oProject, "ENUM_LOG_VIEW_TYPE_PURCHASE_OCCURRENCE", oOccurrence );
		}

		[ ClipperCallingConvention( new string[] { } ) ]
		public virtual void OpenPurchaseSummaryOccurrenceWindow( params __Usual[] a )
		{
			Occurrence oOccurrence = (Occurrence) GetSelectedDBRecord( );
			if ( !VulcanRTFuncs.Functions.Empty( __Usual.op_Implicit(oOccurrence) ) )
			{
				Library.Functions.ShowWaitCursor( );
                new PurchaseRoomSummaryOccurrenceWindowStarter().Start(oProject, oOccurrence);
                Library.Functions.ShowNormalCursor();
			}
		}

		/// <summary>
		/// ArticleWin must have been set first. The call refreshes the selected row of that article
		/// window, not of this one.
		/// </summary>
		[ ClipperCallingConvention( new string[] { } ) ]
		public virtual void UpdateAggregated( params __Usual[] a )
		{
			( (PurchaseOccurrenceWindow) oArticleWin ).ReloadSelectedItem();
		}
	}
}
