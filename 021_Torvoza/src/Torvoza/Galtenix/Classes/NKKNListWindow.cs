/*
 * A list selector dialog for searching nkkn_group rows and choosing one. Search and ShowAll both
 * go through SearchHelp, which freezes repainting, runs the query, fills the list view and moves
 * the default push button. When the selection changes, its description appears in oDesc, and
 * oRefButton is enabled only if the row has a reference. ShowReference then loads the referenced
 * group and inserts it into the list. oProject must be set before any search, because every query
 * uses its connection.
 */
#pragma warning disable 1591

namespace Torvoza.Galtenix.Classes
{
	using System;
	
	using Vulcan;
	using Vulcan.VO;
	using Vulcan.Internal;
	using global::Torvoza.Galtenix;
	using VulcanRTFuncs;
	using VulcanVOSystemClasses;
	using VulcanVOGUIClasses;
	using VulcanVOWin32APILibrary;
	using static VulcanRTFuncs.Functions;
	using Languages;
	
public class NKKNListWindow : Vo.Library.ListSelectorDialog
{
	public NKKNListWindow(params Vulcan.__Usual[] args) : base(args) { }

	protected SingleLineEdit oSLE ; 
	protected FixedText oDesc ; 
	protected global::Torvoza.Galtenix.Classes.Project oProject ; 
	protected PushButton oRefButton ; 

    [ClipperCallingConvention("oEFC")]    
	public override __Usual EditFocusChange ( params __Usual[] a ){

		

		__Usual uRet;
		bool bDefault = true;
		__Usual oEFC = default;
		if ( a != null && a.Length > 0 ) {
			oEFC = a[ 0 ];
		}
		 

		// The base handler runs first, then the focus check.
		EditFocusChangeEvent oEvent = (EditFocusChangeEvent) __Usual.ToObject( oEFC );

		base.EditFocusChange ( oEFC );

		// While the search field has focus, the default push button becomes control 827.
		if ( ( oEvent.Control == oSLE ) && ( oEvent.GotFocus == bDefault ) ){
			global::Library.Functions.DialogWindow_ChangeDefaultPB( this, 827 );
		}

		uRet = __Usual._NIL;

		return uRet;

	}

    [ClipperCallingConvention("oListViewItemEvent")]    
	public override __Usual ListViewItemChanged ( params __Usual[] a ){

		__Usual		uRet;
		__Usual oListViewItemEvent = default;
		if ( a != null && a.Length > 0 ) {
			oListViewItemEvent = a[ 0 ];
		}

		string	cCode = "";


		ListViewItemEvent oEvent = (ListViewItemEvent) __Usual.ToObject( oListViewItemEvent );

		oDesc.TextValue = oEvent.ListViewItem.GetText( String2Symbol( "description" ) );

		// The reference is trimmed first. A blank reference or one of exactly "0" counts as none
		// and disables the reference button.
		cCode = AllTrim( (string) oEvent.ListViewItem.GetText( String2Symbol( "reference" ) ) );
		if ( (! Empty( cCode ) ) && ( cCode != "0" ) ){
			oRefButton.Enable();
		} else {
			oRefButton.Disable();
		}
			
		uRet = __Usual._NIL;

		return uRet;
	}


   [ClipperCallingConvention()]   
	public virtual void Search ( params __Usual[] a ){

		 

		if ( Empty( oSLE.TextValue ) ){
			global::Library.Functions.InformationBox( "", Languages.Language.GetLang( "LANG_MUST_HAVE_SEARCH_CONDITION" ), this );
		} else {
			// For example, the text ab becomes %ab%, which matches ab anywhere in name or code.
			// ILIKE ignores case.
			string cPattern = "%" + oSLE.TextValue + "%";
			SearchHelp ( "SELECT * FROM nkkn_group WHERE name ILIKE ? OR code ILIKE ?", new __Array( new __Usual[] { cPattern, cPattern } ) );
		}

		return;

	}

	public virtual __Array SelectedNKKN {  
		get {  
			
			__Array aRet;

			global::Vulcan.__Array aSelected;

			ListViewItem oItem = this .GetSelectedItem; 

			// Returns null when nothing is selected. Otherwise it returns an array of code, name
			// and description.
			if ( Empty( oItem ) ) { 
				aRet = null;
			} else {
				aSelected = new Vulcan.__Array( 
					new __Usual[]{
						oItem.GetText ( String2Symbol( "code" ) ), 
						oItem.GetText ( String2Symbol( "name" ) ), 
						oItem.GetText ( String2Symbol( "description" ) ) 
						} );

				aRet = aSelected;
			}
	
			return aRet;
		} 
	} //- SelectedNKKN ( )



    public virtual unsafe void SearchHelp ( String cQuery, __Array aParams ) { 
	 
		global::Library.Functions.ShowWaitCursor();
		
		// Repainting of the list view stays locked while it is filled. The lock is released with
		// null further down, whether or not the query succeeded.
		VulcanVOWin32APILibrary.Functions.LockWindowUpdate( oListView.Handle() );

		global::Torvoza.Galtenix.SQL.cSQLConnection oCon = oProject.Connection;

		Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(oCon , cQuery, aParams, false);
		
		if( oQuery.Success ){
			FillListView ( oQuery );
			// If there are hits, the default push button becomes 1. If there are none, a message
			// appears and focus returns to the search field.
			if ( oQuery.RowCount > 0 ){
				global::Library.Functions.DialogWindow_ChangeDefaultPB( this, 1 );
			} else {
				global::Library.Functions.InformationBox( "", Languages.Language.GetLang( "LANG_NO_SEARCH_HITS" ), (Window) __Usual.ToObject( this.Owner ) );
				oSLE.SetFocus();
			}
		}

		// The query is closed on both the success and the failure path.
		oQuery.Close();
		
		VulcanVOWin32APILibrary.Functions.LockWindowUpdate( null );
		global::Library.Functions.ShowNormalCursor();

	return; 
	} //SearchHelp()


   [ClipperCallingConvention()]   
	public virtual void ShowAll ( params __Usual[] a ){

		 

		// A null parameter array works here because the query has no placeholders.
		SearchHelp ( "SELECT * FROM nkkn_group", null );

		return;
	} //- ShowAll()

    [ClipperCallingConvention()]  
	public virtual void ShowReference ( params __Usual[] a ){

		__Usual uSelected;
		String cCode = "";
		ListViewItem oHelpItem, oItem;
		
		uSelected = oListView.GetSelectedItem (  );
		oItem = (ListViewItem) __Usual.ToObject( uSelected );
		if ( ! Empty( uSelected ) ){
			// The selected row's reference is looked up as a code in the same table.
			cCode = (string) oItem.GetText ( String2Symbol( "reference" ) );
			
			global::Torvoza.Galtenix.SQL.cSQLConnection oCon = oProject.Connection;
			String cSql = "SELECT * FROM nkkn_group WHERE code = ?";
			
			__Array oArray = new __Array ( new __Usual[] { cCode  } );
			Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(oCon , cSql, oArray , false);

			if( oQuery.Success ){
				oHelpItem = new ListViewItem (  );
				oHelpItem.SetText(	global::Library.Functions.FromDBToString ( oQuery.FieldGetByName("code") ), String2Symbol( "code" ) );
				oHelpItem.SetText(	global::Library.Functions.FromDBToString ( oQuery.FieldGetByName("name") ), String2Symbol( "name" ) );
				oHelpItem.SetText(	global::Library.Functions.FromDBToString ( oQuery.FieldGetByName("description") ), String2Symbol( "description" ) );
				oHelpItem.SetText(	global::Library.Functions.FromDBToString ( oQuery.FieldGetByName("reference") ), String2Symbol( "reference" ) );
	
				oHelpItem.Selected = true;
				oHelpItem.Focused = true;

				// The referenced group is inserted at the selected row's index. The list then
				// scrolls to index + 1 and takes focus, so the new row is shown selected.
				int nIndex = (int) oItem.ItemIndex;
				
				oListView.InsertItem( oHelpItem, nIndex );
				oListView.EnsureVisible( nIndex + 1, false );
				oListView.SetFocus();
			}

			oQuery.Close();
		}

		return;

	}

}
#pragma warning restore 1591
}
