/*
 * Loads and saves the data behind offered articles and some related records.
 * OfferedArticleFieldDataManager and its two subclasses read field rows for the current offered
 * article through different database functions. They also create OfferedArticleFieldData objects,
 * which tie those rows to the offered_article_data table by the article's ID. PriceCorrection
 * saves itself as an insert, delete or update depending on its flags. ImportStandardRoom queues
 * extra zone and description inserts and sends them with its own row in one query when Save is
 * called.
 */
using System;
using Vulcan;
using VulcanRTFuncs;
using Vo.Library;
using Torvoza.Galtenix.ORM;
using Domain;
using Domain.Services.DynGUI;

namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	 public class OfferedArticleFieldData : DynamicDerivedFieldData
	{
		/// <summary>
		/// Uses the project's ArticleTypeWindowCache as the field cache; the other constructor
		/// takes a FieldCache the caller already has.
		/// </summary>
		public OfferedArticleFieldData(SQLQuery oQuery, Project oProject, DBItem oItem) : base(oQuery, oProject, oItem, oProject.ArticleTypeWindowCache)
		{

			return ;
		} // end constructor
        
        
		public OfferedArticleFieldData(Domain.DynGui.FieldCache oFC, Project oProject, DBItem oItem) : base(oFC, oProject, oItem)
		{

			return ;
		} // end constructor
        
        
		/// <summary>
		/// If _CheckItem rejects the item as an OFFEREDARTICLE, the method returns and leaves the
		/// id, table and derived settings as they were.
		/// </summary>
		public override void InitializeSettings(DBItem oItem)
		{

			if (!_CheckItem(oItem, new __Symbol("OFFEREDARTICLE")))
			{
				return ;
			}

			aIdParams       = new __Array(new __Usual[] { "offered_article_id" });
			// This cast depends on the _CheckItem test above having passed for the same item.
			aIdValues       = new __Array(new __Usual[] { ((OfferedArticle)oItem).ID });
			
			cDataTable      = "offered_article_data";
			lIsDerived      = true;

			return ;
		} // end method

		/// <summary>
		/// Overridden with an empty body, so calling Revert changes nothing on this object.
		/// </summary>
		public override void Revert()
		{

			return ;
		}

	}      

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	 public class OfferedArticleFieldDataLimitedManager : OfferedArticleFieldDataManager
	{
		public OfferedArticleFieldDataLimitedManager(Project oProject) : base(oProject)
		{

			return ;
		} // end constructor
        
        
		/// <summary>
		/// Differs from the base manager only in using the single-argument get_offered_article_data
		/// instead of get_offered_article_data2; oItem must be an OfferedArticle or the cast
		/// throws.
		/// </summary>
		public override __Array Get(string cFlagNo)
		{

			OfferedArticle oOfferedArticle = (OfferedArticle) this.oItem;
			
			__Array aResult;
			// NATURAL JOIN matches the function's rows to article_field on every column name they
			// share, and the ORDER BY sorts by flag, group, group element and field; cFlagNo is
			// passed unchanged to _Get.
			aResult = _Get(cFlagNo, "SELECT * FROM get_offered_article_data(?) d NATURAL JOIN article_field f ORDER BY flag_no, group_no, group_element_no, field_no", new __Array(new __Usual[] { oOfferedArticle.ID }));
			return aResult;
        
		} // end method

	}      

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	 public class OfferedArticleFieldDataManager : FieldDataManager
	{
		public OfferedArticleFieldDataManager(Project oProject) : base(oProject)
		{

			return ;
		} // end constructor
        
        
		/// <summary>
		/// Builds field data for the manager's current oItem and returns the result of _Append,
		/// which records it with this manager.
		/// </summary>
		public override DynamicFieldData Create(SQLQuery oQuery)
		{

			DynamicFieldData oData;
			
			oData = _Append( new OfferedArticleFieldData(oQuery, oProject, oItem) );
		
			return oData;
        
		} // end method
        
        
		public override DynamicFieldData Create(Domain.DynGui.FieldCache oFieldCache)
		{

			DynamicFieldData oData;
			
			oData = _Append( new OfferedArticleFieldData(oFieldCache, oProject, oItem) );
		
			return oData;
        
		} // end method
        
        
		public override __Array Get(string cFlagNo)
		{

			OfferedArticle oOfferedArticle = (OfferedArticle) this.oItem;
			
			__Array aResult;
			aResult = _Get(cFlagNo, "SELECT * FROM get_offered_article_data2(?) d NATURAL JOIN article_field f ORDER BY flag_no, group_no, group_element_no, field_no", new __Array(new __Usual[] { oOfferedArticle.ID }));
			return aResult;
		} // end method
        
		/// <summary>
		/// Returns true for this manager and for each subclass here, since none of them overrides
		/// it.
		/// </summary>
		public override bool MarkElements 
		{
			get
			{
				return true;
			}
		}

	}      

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	 public class ProductFieldDataManager : OfferedArticleFieldDataManager, IProductFieldDataManager 
	{
		public ProductFieldDataManager(Project oProject) : base(oProject)
		{

			return ;
		} // end constructor
        
        
		public override __Array Get(string cFlagNo)
		{

			OfferedArticle oOfferedArticle = (OfferedArticle) this.oItem;
			
			__Array aResult;
			// Passes three arguments in this order: the offered article's ID, its ArticleId and
			// its TenderId.
			aResult = _Get(cFlagNo, "SELECT * FROM get_offered_article_data(?,?,?) d NATURAL JOIN article_field f ORDER BY flag_no, group_no, group_element_no, field_no", new __Array(new __Usual[] { oOfferedArticle.ID, oOfferedArticle.ArticleId, oOfferedArticle.TenderId }));
			return aResult;
		} // end method
        
        
		/// <summary>
		/// Builds an OfferedArticle from a Product loaded by nID; the new item has no offer and
		/// gets an Article made from the product's ArticleId.
		/// </summary>
		public override void LoadById(int nID)
		{
			Product item;
			OfferedArticle newItem;
			item      = DbItemMapperBuilder.Create<Product>().GetItem(nID);
			newItem   = new OfferedArticle(nID, oProject, null, new Article(item.ArticleId, oProject));
			// TenderId is copied only when the product has one; otherwise newItem keeps the value
			// its constructor gave it.
			if (item.TenderId.HasValue)
			{
				newItem.TenderId = item.TenderId.Value;
			}
			// The item is editable exactly when the product is not read-only for the current user.
			newItem.Editable 	= !item.IsReadOnly(oProject.CurrentUser);
			Item 	= newItem;
		
			return ;
		} // end method
		
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	 public class PartOfOfferedArticle : OfferedArticle
	{
		/// <summary>
		/// nPartOfId is stored in nPartOf, and Load later replaces it with the row's part_of
		/// column.
		/// </summary>
		public PartOfOfferedArticle(int nId, Project oProject, Offer oOffer, Article oTenderArticle, int nPartOfId) : base(nId, oProject, oOffer, oTenderArticle)
		{

			this.nPartOf 	= nPartOfId;
		  
			return ;
		} // end constructor
        
        
		/// <summary>
		/// Returns true without reading the query, so no prices are loaded for this type.
		/// </summary>
		public override bool _LoadPrices(SQLQuery oQuery)
		{
			return true;
		}
        
        
		public override bool Load(SQLQuery oQuery)
		{
			// When the base load fails, part_of is not read and false is returned.
			if (!base.Load(oQuery))
			{
				return false;
			}
		
			nPartOf		= global::Library.Functions.FromDBToInt( oQuery.FieldGetByName( "part_of" ) );
		
			return true;
		}

	}      

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	 public class PriceCorrection : DBRecord
	{
		protected OfferedArticle oOfferedArticle;
		protected string cComment = "";
		protected string cCurrency = "";
		protected __VOFloat nValue;
		
		public virtual string Comment
		{
			get
			{
				return this.cComment;
			}
			set
			{
				if (!global::Library.Functions.StrEquals( value, this.cComment ))
				{
					this.cComment 	= value;
					lHasChanged 	= true;
				}
			}
		}
		
		public virtual string Currency
		{
			get
			{
				return this.cCurrency;
			}
			set
			{
				if (!global::Library.Functions.StrEquals( value, this.cCurrency ))
				{
					this.cCurrency 	= value;
					lHasChanged 	= true;
				}
			}
		}

		public PriceCorrection(OfferedArticle oOfferedArticle, int nId, Project oProject) : base(nId, oProject)
		{
			this.oOfferedArticle	= oOfferedArticle;
		
			return ;
		}
		
		public virtual __VOFloat Value
		{
			get
			{
				return this.nValue;
			}
			set
			{
				if (value != this.nValue)
				{
					nValue 	= value;
					lHasChanged 	= true;
				}
			}
		}
		
		public override bool Load(SQLQuery oQuery)
		{
			// Returns false for an empty query and leaves the fields unchanged.
			if (VulcanRTFuncs.Functions.Empty( new __Usual((object)oQuery) ))
			{
				return false;
			}
		
			cComment 		= global::Library.Functions.FromDBToString( oQuery.FieldGetByName( "comment" ) );
			nValue 			= global::Library.Functions.FromDBToFloat( oQuery.FieldGetByName( "value" ) );
			cCurrency 		= global::Library.Functions.FromDBToString( oQuery.FieldGetByName( "currency" ) );
			// The fields were just read from the database, so they are marked unchanged.
			lHasChanged		= false;
		
			return true;
		}
	
		/// <summary>
		/// Picks exactly one path in this order: new records get an ID and are inserted, deleted
		/// ones are removed, changed ones are updated, and otherwise true is returned with no query
		/// run.
		/// </summary>
		public override bool Save()
		{
			SQLQuery oQuery;
		
			if (lNew)
			{
				// A new ID is taken from price_correction_id_seq before the insert, so nID is set
				// even if the insert then fails.
				oQuery = new SQLQuery(oProject.Connection, "SELECT nextval(?)", new __Array(new __Usual[] { "price_correction_id_seq" }), false);
			
				if (!oQuery.Success)
				{
					oQuery.Close();
					return false;
				}
		
				// Reads the first column of the result, which is the value nextval returned.
				nID 			= global::Library.Functions.FromDBToInt( oQuery.FieldGet( 1 ) );
				oQuery.Close();
			
				oQuery = new SQLQuery(oProject.Connection, "INSERT INTO price_correction (id, offered_article_id, comment, value, currency) VALUES (?,?,?,?,?)", new __Array(new __Usual[] { this.nID, this.oOfferedArticle.ID, cComment, nValue, cCurrency }), new __Array(new __Usual[] { false, false, true, false, false }));
			
				// lNew is cleared only when the insert succeeded, so a failed insert is
				// retried as an INSERT on the next Save.
				lNew 			= !oQuery.Success;
			}
			else if (lDeleted)
			{
				oQuery = new SQLQuery(oProject.Connection, "DELETE FROM price_correction WHERE id = ?", new __Array(new __Usual[] { nID }), false);
			}
			else if (this.lHasChanged)
			{
				oQuery = new SQLQuery(oProject.Connection, "UPDATE price_correction SET comment=?, value=?, currency=? WHERE id=?", new __Array(new __Usual[] { cComment, nValue, cCurrency, this.ID }), new __Array(new __Usual[] { true, false, false, false }));
			}
			else
			{
				return true;
			}
		
			// This check covers the insert, delete and update paths alike; on failure lHasChanged
			// stays set, so the next Save tries the same path again.
			if (!oQuery.Success)
			{
				oQuery.Close();
				return false;
			}
		
			this.lHasChanged = false;
		
			oQuery.Close();
		
			return true;
		}
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)] 
	 public class ImportStandardRoom : StandardRoom
	{
		protected __Array aExtraParams;
		protected __Array aExtraReplace;
		protected string cExtraSaveQueries = "";
	  
		public ImportStandardRoom(int nID, Project oProject) : base(nID, oProject, false)
		{
			this.cExtraSaveQueries = "";
			aExtraParams       = new __Array(new __Usual[0]);
			aExtraReplace      = new __Array(new __Usual[0]);
			this.lNew = true;
			
			return ;
		}

		public override bool Save()
		{
			// Once a save has succeeded, lNew is false and later calls return true without
			// writing, even if more extra queries were queued afterwards.
			if (!this.lNew)
			{
				return true;
			}
						
			SQLQuery oSQLQuery;
			bool lResult;
			
			// The six room values come first and aExtraParams is merged after them, so the
			// parameters follow the order of the placeholders in the joined SQL text.
			oSQLQuery = new SQLQuery( oProject.Connection, "INSERT INTO standard_room (id, name, description, room_func_no, programmed_sqm, room_note) VALUES (?,?,?,?,?,?)" + cExtraSaveQueries, global::Library.Functions.ArrayMerge(new __Array(new __Usual[] { nID, cName, cDescription, cRoomFunctionNumber, nProgrammedSqm, cNote }), aExtraParams), global::Library.Functions.ArrayMerge(new __Array(new __Usual[] { false, true, true, true, false, true }), aExtraReplace) );
			lResult     = oSQLQuery.Success;
			oSQLQuery.Close();
			
			// lNew is cleared only when the insert succeeded, so a second Save call retries
			// a failed insert.
			this.lNew = !lResult;
			return lResult;
		}
		
		public override bool SetZone( string cType, string cName )
		{
			// Nothing is queued when either the type or the name is empty, and the call still
			// returns true.
			if (VulcanRTFuncs.Functions.Empty( cType ) || VulcanRTFuncs.Functions.Empty( cName ))
			{
				return true;
			}
			
			// nID is read when SetZone runs, not when Save runs, so the room ID should be final
			// before any zone is added.
			this.cExtraSaveQueries += "; "+ "INSERT INTO zone_std_room_map (room, zone_type, zone) VALUES (?,?,?)";
			global::Library.Functions.AAppend( aExtraParams, new __Array(new __Usual[] { nID, cType, cName }) );
			global::Library.Functions.AAppend( aExtraReplace, new __Array(new __Usual[] { false, false, false }) );
	        
			return true;
		}

		public override bool SetRoomDescription(string cType, string cVal)
		{
			// Only an empty value is skipped; an empty cType is still queued.
			if (VulcanRTFuncs.Functions.Empty(cVal))
			{
				return true;
			}
            
			// The table name comes from cRoomDescriptionTable and is placed into the SQL text
			// itself, while the value, name and room are sent as parameters.
			this.cExtraSaveQueries += "; " + String.Format("INSERT INTO {0} (value, name, room) VALUES (?,?,?)", cRoomDescriptionTable);
			global::Library.Functions.AAppend( aExtraParams, new __Array(new __Usual[] { cVal, cType, nID }) );
			global::Library.Functions.AAppend( aExtraReplace, new __Array(new __Usual[] { false, false, false }) );
			
			return true;
		}
		
	}
}
