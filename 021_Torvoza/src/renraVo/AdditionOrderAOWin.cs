/*
 * Lists an addition order's occurrences, accumulated per offered article, and lets the user add
 * occurrences to the order. AddOccurrence refuses while the order is locked. Otherwise it opens
 * the new-occurrence dialog with the article of the selected row preselected, and refreshes the
 * list when the dialog ends with OK.
 */
namespace renraVo
{
	using Vulcan;
	using Vulcan.VO;
	using Torvoza.Galtenix.Classes;
	using Vo.Library;
	using Vo.ProjectLibrary;
	using VOFunctions = Library.Functions;
	using Library;
	using Domain;
	
	public class AdditionOrderAOWin : OrderAOWin
	{
	
		public virtual void AddOccurrence( params __Usual[] a )
		{
			AdditionOrder oOrd = (AdditionOrder) this.oItem;
			// A locked order only gets an information box and no dialog opens.
			if( oOrd.Locked ) 
            {
				VOFunctions.InformationBox( Languages.Language.GetLang( "LANG_ORDER_IS_LOCKED" ), Languages.Language.GetLang( "LANG_ORDER_IS_LOCKED_DESC" ), this );
			}
            else 
            {
				AdditionOrder ao = (AdditionOrder)this.oItem;
				AdditionOrderOccurrenceAccumulated oSelOccw = (AdditionOrderOccurrenceAccumulated) this.GetSelectedDBRecord();
				OfferedArticle oArtw = default( OfferedArticle );
				// With no row selected, oArtw keeps its default value, so the dialog opens without
				// a preselected article.
				if( !VulcanRTFuncs.Functions.Empty( __Usual.op_Implicit(oSelOccw) ) ) 
                {
					oArtw = oSelOccw.OfferedArticle;
				}

				NewAdditionOrderOccurrenceDialog oNewOccw = new NewAdditionOrderOccurrenceDialog( __Usual.op_Implicit(this), Vulcan.__Usual.op_Implicit(this.oProject), __Usual.op_Implicit(ao), __Usual.op_Implicit(oArtw) );
				oNewOccw.Show( 3u );
                
				// The list is refreshed only when the dialog was closed with OK; cancelling leaves
				// it as it was.
				if( oNewOccw.Result == (__Usual) VulcanVOGUIClasses.Globals.IDOK ) 
                {
                    this.Refresh();
				}
			}
		}

		public AdditionOrderAOWin( __Usual oOwner,__Usual oProject,EquipmentListType oListType ) : base( oOwner, oProject, oListType )
		{
            //Lägger till context meny
            this.oListView.ContextMenu = new Vo.ProjectLibrary.ContextMenu( new Vulcan.__Array( new __Usual[] { (__Usual) 1206, (__Usual) 1151 } ), oProject, (__Usual) 4, (__Usual) ( (int) Domain.PermissionLevel.Edit ) );
		}
		
		/// <summary>
		/// Returnerar objektnamn. Visar offererad artikels anbudsnummer.
		/// </summary>
		public override __Usual GetListItemDesc( params __Usual[] a ) 
        {
			__Usual aRes = default( __Usual );
			// a[0] is expected to be an accumulated occurrence that has an offered article; the
			// row is described by that article, not by the occurrence.
			OrderOccurrenceAccumulated oOccW = (OrderOccurrenceAccumulated) __Usual.ToObject( a != null && a.Length > 0 ? a[ 0 ] : __Usual._NIL );
			OfferedArticle oArtW = (OfferedArticle) oOccW.OfferedArticle;
			__Usual cDefaultName = ( a != null && a.Length > 1 ? a[ 1 ] : __Usual._NIL );
			aRes = Vulcan.__Usual.op_Implicit(new DBRecordListItemDesc( oArtW.TenderArticleNumber, Vulcan.__Usual.op_Implicit(oArtW) ));
			return aRes
			;
		}

	}
}
