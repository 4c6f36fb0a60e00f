#pragma warning disable 1591

namespace Torvoza.Galtenix.Classes
{
	using System;
	
	using System.Linq;
	using Vulcan;
    using Vulcan.Internal;
	using global::Torvoza.Galtenix.SQL;
	using global::Desktop.Common.Dialogs;
	


/// <summary>
/// Supplies existing equipment for the current project: the item list, the item count, the change
/// log and the cached level and status names.
/// </summary>
public class ExistingArticleManager : OldManager
{
	protected __Usual aStatus;
	protected __Usual aLevels;

    [ClipperCallingConvention()]    
	public override __Array GetAll ( params __Usual[] a ){
		 
		__Array aResults;
		__Array aReturn = new __Array ();
		
		global::Torvoza.Galtenix.SQL.cSQLConnection oCon = oProject.Connection;
		// The image count is computed per row by a subquery, so each item knows its image count
		// without a second query. Rows come back ordered by article name.
		String cSql = "SELECT e.*, (SELECT count(*) FROM existing_article_image WHERE existing_article_id=e.id) as image_count, e.created, r.name AS room_name, r.room_func_no, r.arcitect_no, r.user_room_no, a.article_func_no, a.name AS to_article_name, a.price as to_article_price  "	+ "FROM article_existing_equipment e "
		+ "LEFT JOIN room r ON e.room_id=r.id "
		+ "LEFT JOIN article a USING (article_id)  "
		+ "WHERE project_id = ? "
		+ " ORDER BY article_name;";
		
		__Usual[] p = new __Usual[] { oProject.Number};

		Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(oCon , cSql  , new __Array( p ), false);
		
		
		// A failed query gives null, not an empty array, so callers must tell "error" apart from
		// "no items".
		if( ! oQuery.Success ){
			oQuery.Close();
			return null;
		}
		
		while( (oQuery.EOF == false) ){
			
			// Each item is built from the current row of the open query, so it must be built
			// before Skip moves the cursor.
			global::Torvoza.Galtenix.Classes.ExistingArticle oEA = new global::Torvoza.Galtenix.Classes.ExistingArticle(__Usual.op_Implicit(oProject), __Usual._NIL, __Usual.op_Implicit(oQuery));
			VulcanRTFuncs.Functions.AAdd( aReturn, __Usual.op_Implicit(oEA) );
			
			oQuery.Skip(1);
		 } 
		
		oQuery.Close();
		
		aResults = aReturn;


		return aResults;

	}

    [ClipperCallingConvention()]    
	public override int GetNoItems ( params __Usual[] a ){
		 
		 
		int nNo;
		

		Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(oProject.Connection , "SELECT count(*) FROM article_existing_equipment WHERE project_id=?" , new __Array(  new __Usual[] { oProject.Number }));
		
		if( ! oQuery.Success ){
			oQuery.Close();
			return 0;
		}
		
		// The count query always returns one row, so the first field is read without checking EOF.
		nNo = (int) oQuery.FieldGet(1);

		oQuery.Close();
		return nNo;

	}

	public override void ShowLog ( Torvoza.Galtenix.Classes.ExistingArticle oEA ){
		 

		 
		if( oEA == null ){
			return;
		}
		
		new Vo.ProjectLibrary.LogViewWindowItem( new __Usual[] { global::Library.Functions.GetWpfMainWindowHandler (), __Usual.op_Implicit(oProject), "ENUM_LOG_VIEW_TYPE_EXISTING_EQUIPMENT", __Usual.op_Implicit(oEA) }).Show( );
		
	}

	/// <summary>
	/// Loaded once per manager and cached. The array is assigned before the query runs, so after a
	/// failed load the next call finds it non-empty and will not retry.
	/// </summary>
	public override __Array Levels { 
		get { 
			if ( VulcanRTFuncs.Functions.Empty ( aLevels ) ){ 
				aLevels = new __Array ( new __Usual [0] ); 
		 
				// Names come back in the order of the "no" column, which sets the order in which
				// levels are shown.
				Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(oProject.Connection , "SELECT name FROM article_existing_equipment_level WHERE project_id=? ORDER BY no" , new Vulcan.__Array( new __Usual[] { oProject.Number }), false);

				if( ! oQuery.Success ){
					oQuery.Close();
					return null;
				}

				while( oQuery.EOF == false ){ 
					VulcanRTFuncs.Functions.AAdd( (__Array) aLevels, VulcanRTFuncs.Functions.AsString( oQuery.FieldGet(1) ) );
					oQuery.Skip(1);
				} 
				oQuery.Close();
				 
			} 
			return (__Array) aLevels;
		} 
	}

	public override __Array Status { 
		get { 
			if ( VulcanRTFuncs.Functions.Empty ( aStatus ) ){ 
				aStatus = new __Array ( new __Usual [0] ); 
		 

				// Statuses are not filtered by project and have no ORDER BY, so their order is
				// whatever the database returns.
				Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(oProject.Connection , "SELECT name FROM article_existing_equipment_status" , new Vulcan.__Array( new __Usual[0] ), false);

				if( ! oQuery.Success ){
					oQuery.Close();
					return null;
				}

				while( oQuery.EOF == false ){ 
					VulcanRTFuncs.Functions.AAdd( (__Array) aStatus, VulcanRTFuncs.Functions.AsString( oQuery.FieldGetByName("name") ) );
					oQuery.Skip(1);
				} 
				oQuery.Close();
				 
			} 
			return (__Array) aStatus;
		} 
	}

}

}
#pragma warning restore 1591
