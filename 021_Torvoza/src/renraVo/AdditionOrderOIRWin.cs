/*
 * Shows the occurrences of one offered article within an addition order and adds new ones through
 * the same dialog used per order. Adding is blocked while the order is locked. After an OK the
 * list refreshes, and the owner is asked to reload if it has a RELOAD method. The constructor
 * installs a context menu with 1246 as its default item, and MenuInit enables item 1206.
 */
using OrderOIRWin = Torvoza.Galtenix.Midafen.OrderOIRWin;
namespace renraVo
{
	using Vulcan;
	using Vulcan.VO;
	using Torvoza.Galtenix.Classes;
	using Vo.ProjectLibrary;
	using VOFunctions = Library.Functions;
	
	using Library;
	using Domain;
	
	
	public class AdditionOrderOIRWin : OrderOIRWin
	{
		public virtual void AddOccurrence( params __Usual[] a )
		{
			if( oOrder.Locked )
			{ //Kollar inköpsordern är spärrad. Lägg till får ej göras.
				VOFunctions.InformationBox( Languages.Language.GetLang( "LANG_ORDER_IS_LOCKED" ), Languages.Language.GetLang( "LANG_ORDER_IS_LOCKED_DESC" ), this );
				return;
			}
			// The pane's current item is the article, so new occurrences are preselected with it.
			OfferedArticle oArt = (OfferedArticle) this.oItem;

			NewAdditionOrderOccurrenceDialog oNewOccw = new NewAdditionOrderOccurrenceDialog( __Usual.op_Implicit(this), Vulcan.__Usual.op_Implicit(this.oProject), Vulcan.__Usual.op_Implicit(this.oOrder), __Usual.op_Implicit(oArt) );
			oNewOccw.Show( 3u );
			if( oNewOccw.Result == (__Usual) VulcanVOGUIClasses.Globals.IDOK )
			{
				this.Refresh(  );
				// RELOAD is sent only when the owner defines that method; owners without it are
				// left untouched.
				if( VulcanRTFuncs.Functions.IsMethod( __Usual.ToObject( this.Owner ), "RELOAD" ) )
					VulcanRTFuncs.Functions.Send( this.Owner, (__Symbol) "RELOAD" );
			}
		}
		
		public AdditionOrderOIRWin( __Usual oOwner,__Usual oProject,EquipmentListType oListType ) : base( oOwner, oProject, Vulcan.__Usual.op_Implicit(oListType) )
		{

			Vo.ProjectLibrary.ContextMenu oCM = new Vo.ProjectLibrary.ContextMenu( new Vulcan.__Array( new __Usual[]
			{ (__Usual) 1246, (__Usual) 1151, (__Usual) 1203, (__Usual) 1206, (__Usual) 1238, (__Usual) 1142 } ), Vulcan.__Usual.op_Implicit(this.oProject), (__Usual) 4, (__Usual) ( (int) Domain.PermissionLevel.Edit ) );
			oCM.SetDefault
			(
			1246u
			);
			
			this.oListView.ContextMenu = (__Usual) oCM;
		}
		
		public override __Usual MenuInit( params __Usual[] a )
		{
			// Item 1206 is enabled after the base setup, so this pane's setting is the last one
			// applied.
			base.MenuInit( (__Usual) ( a != null && a.Length > 0 ? a[ 0 ] : __Usual._NIL ) );
			if( !VulcanRTFuncs.Functions.Empty( (__Usual) ( a != null && a.Length > 0 ? a[ 0 ] : __Usual._NIL ) ) )
			{
				
				_Menu oMenu = (_Menu) __Usual.ToObject( VulcanRTFuncs.Functions.IVarGet( __Usual.ToObject( a[ 0 ] ), "Menu" ) );
				if( !VulcanRTFuncs.Functions.Empty( oMenu ) )
                    oMenu.EnableItem( (__Usual) 1206 );

			}
			return __Usual._NIL;
		}

        /// <summary>
        /// Accepts any data without checking aRes.
        /// </summary>
        public override bool ValidataData(__Array aRes)
        {
            return true;
        }
	}
}
