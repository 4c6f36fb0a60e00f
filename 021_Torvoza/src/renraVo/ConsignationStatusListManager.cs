/*
 * Applies commands to the records selected in a consignation list window. It can set a status from
 * a menu item or a Ctrl+digit key, open the detail dialog, or remove records from consignation by
 * clearing their RECEIVED flag. The project supplies the user's consignation rights. A hash map
 * from menu ids or digits to status strings drives both status paths, which go through SetStatus.
 * Each command checks that the rights are at or below the Edit level, reads the selection from the
 * window and refreshes the affected rows.
 */
namespace renraVo
{
	using System;
	using Vulcan;
	using Vulcan.VO;
	using Torvoza.Galtenix.Classes;
	using Vo.Library;
	using Vo.ProjectLibrary;
	using VOFunctions = Library.Functions;
	
	/// <summary>
	/// Hanterar kommandon för valda värden i ConsignationStatusList.
	/// 
	/// <para>Hanterar:</para>
	/// <para>- Kommando för att ta bort från ConsignationLista</para>
	/// 
	/// <para>- Kommando för att ändra status för valda föremål vilket sker via en vald meny</para>
	/// <para>- Via putaway tangenter</para>
	/// </summary>		
	public class ConsignationStatusListManager 
	{
		protected HashMap oStatusMenuIdMap;
		protected Project oProject;
		protected DBRecordListWindow oListWin;

		/// <summary>
		/// Arguments are positional: the project, the list window, then the status map.
		/// </summary>
		public ConsignationStatusListManager( params __Usual[] a )
		{
			this.oProject = (Torvoza.Galtenix.Classes.Project) __Usual.ToObject( a != null && a.Length > 0 ? a[ 0 ] : __Usual._NIL );
			this.oListWin = (Vo.ProjectLibrary.DBRecordListWindow) __Usual.ToObject( a != null && a.Length > 1 ? a[ 1 ] : __Usual._NIL );
			this.oStatusMenuIdMap = (Vo.Library.HashMap) __Usual.ToObject( a != null && a.Length > 2 ? a[ 2 ] : __Usual._NIL );
		}
		
		/// <summary>
		/// Ändrar status för valda föremål via vald meny
		/// </summary>
		public virtual bool MenuCommand( MenuCommandEvent oMCE ) 
        {
			if( VulcanRTFuncs.Functions.Empty( oMCE ) )
				return false;
            
			// Menu item ids are looked up as UInt32 keys; ids absent from the map are not handled
			// and return false.
			if( this.oStatusMenuIdMap.ContainsKey( System.Convert.ToUInt32( oMCE.ItemID ) ) ) 
            {
				return this.SetStatus( (string) this.oStatusMenuIdMap.Get( System.Convert.ToUInt32( oMCE.ItemID ) ) );
			}
			return false;
		}

		/// <summary>
		/// Öppnar detaljdialog för valda föremål
		/// </summary>
		public virtual bool Open( bool lForceMultipleEdit ) 
        {
			// Rights are compared as integers; any value above Edit may not open the dialog.
			if( (int) this.oProject.User.ConsignationRights > (int) AssetRights.Edit )
				return false;

			__Array aEQPs = this.oListWin.GetSelectedDBRecords();
			uint nLen = VulcanRTFuncs.Functions.ALen( aEQPs );
			if( nLen == 0u )
				return false;
            
			ConsignationEquipmentDetailDialog oWin=new ConsignationEquipmentDetailDialog(this.oListWin,__Usual.op_Implicit(this.oProject));

			// A single record is loaded directly, while several records or lForceMultipleEdit use
			// the multiple-edit load. For example, nLen 1 with lForceMultipleEdit true still calls
			// LoadMultiple.
			if( ( nLen == 1u && lForceMultipleEdit == false ) )
				oWin.Load( (DBRecord) __Usual.ToObject( aEQPs.__GetElement( 0 ) ), true );
			else
				oWin.LoadMultiple( aEQPs );

			oWin.Show((uint) WndShowFlags.OkCancel);
			
			if( oWin.Result == (__Usual)VulcanVOGUIClasses.Globals.IDOK ) 
            {
				// The loop index is 1-based while __GetElement takes a 0-based index, hence the
				// -1; every selected row is refreshed once the dialog returns OK.
				for( uint nIdx = 1u; nIdx <= nLen; nIdx++ )
					this.oListWin._UpdateItem( (DBRecord) __Usual.ToObject( aEQPs.__GetElement( System.Convert.ToInt32( nIdx ) - 1 ) ), (__Symbol) "UPDATE" );
				return true;
			}
			
			return false;
		}

		
		/// <summary>
		/// Hanterar kommandon kring att ta bort valt objekt från ConsignationLista
		/// </summary>
		public virtual bool RemoveFromConsignation( params __Usual[] a ) 
        {
			if( (int) this.oProject.User.ConsignationRights <= (int) AssetRights.Edit ) 
            {
				__Array aEQPs = this.oListWin.GetSelectedDBRecords();
				uint nLen = VulcanRTFuncs.Functions.ALen( aEQPs );
				if( nLen == 0u )
					return false;

				// Nothing changes unless the user confirms; answering No returns false.
				if (VOFunctions.YesNoBox(Languages.Language.GetLang("LANG_CONFIRM_CONTINUE"), Languages.Language.GetLang("LANG_REMOVE_FROM_CONSIGNATION_WARNING"), this.oListWin))
                {	
				    Library.Functions.ShowWaitCursor();
				    for( uint nIdx = 1u; nIdx <= nLen; nIdx++ ) 
                    {
					    DBItem oConEQP = (DBItem) __Usual.ToObject( aEQPs.__GetElement( System.Convert.ToInt32( nIdx ) - 1 ) );
                        // Removal only clears RECEIVED and saves, and the row is refreshed
                        // whatever SAVE returns.
                        VulcanRTFuncs.Functions.IVarPut(oConEQP,"RECEIVED", false);
					    VulcanRTFuncs.Functions.Send( __Usual.op_Implicit(oConEQP), (__Symbol) "SAVE" );

					    this.oListWin._UpdateItem( (DBRecord) oConEQP, (__Symbol) "UPDATE" );
				    }
				    Library.Functions.ShowNormalCursor();
				    return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Ändrar status för valda föremål.
		/// - Hanterar ctrl + 1..9 som genväg till status.
		/// </summary>
		public virtual bool OnKey( params __Usual[] a ) 
		{
			__Usual wKeyCode = ( a != null && a.Length > 0 ? a[ 0 ] : __Usual._NIL );
			if( (int) this.oProject.User.ConsignationRights <= (int) AssetRights.Edit ) 
            { 
			    //Snabbtangent ctrl + 1..9 för statusändring om status finns som nyckel.
			    if( VulcanVOWin32APILibrary.Functions.GetKeyState( 17 ) < 0 && ( wKeyCode >= (__Usual) 49 && wKeyCode <= (__Usual) 57 ) ) 
                {
				    // The key code becomes its digit: 51 gives "3" and then 3, which is looked up
				    // in the status map.
				    uint nStatus = (uint) VulcanRTFuncs.Functions.Val( VulcanRTFuncs.Functions.Chr( (uint) wKeyCode ) );
				    if( this.oStatusMenuIdMap.ContainsKey( nStatus ) ) 
                    {	
					    return this.SetStatus( (string) this.oStatusMenuIdMap.Get( nStatus ) );//Ändrar lagerstatus.
				    }
			    }
			    return false;
            }

			return false;
		}

		public virtual bool SetStatus( string cStatus )
		{

            if ((int)this.oProject.User.ConsignationRights <= (int)AssetRights.Edit)
            {
			    Library.Functions.ShowWaitCursor();
			    __Array aEQPs = this.oListWin.GetSelectedDBRecords();
			    uint nLen = VulcanRTFuncs.Functions.ALen( aEQPs );
			    for( uint nIdx = 1u; nIdx <= nLen; nIdx++ ) 
                {
				    DBItem oEQP = (DBItem) __Usual.ToObject( aEQPs.__GetElement( System.Convert.ToInt32( nIdx ) - 1 ) );
				    
                    VulcanRTFuncs.Functions.IVarPut( oEQP, "STATUS", cStatus );

				    // Only records that saved get their row refreshed.
				    if( ( (DBRecord) oEQP ).Save() ) 
                    {	
					    this.oListWin._UpdateItem( (DBRecord)oEQP, (__Symbol) "UPDATE" );
				    }
			    }
			    Library.Functions.ShowNormalCursor();
                // Returns true whenever at least one record was selected, even if some saves
                // failed.
                return nLen > 0u;
		    }
		    return false;
        }
	}
}
