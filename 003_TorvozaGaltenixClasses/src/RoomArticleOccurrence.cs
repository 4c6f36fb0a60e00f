/*
 * Represents one article placed in a room on an equipment list. It is loaded from one joined query
 * row and written back to the database. Load reads the row, decides editability, the sub-article,
 * standard-room and derived flags and a comma-joined status text, then LoadPurchase sets a
 * purchase stage index. Save and SaveSkipOccurrenceData both go through DoSave, which picks an
 * insert, delete or update against either the occurrence or the article_room_quantity table from
 * the flags Load set, and can also save the per-occurrence field data. HasChanged, StatusColor and
 * ArticleNumber read these flags for display, and GetSubOrderString walks parent occurrences in a
 * supplied array to build a sort key.
 */
using System.Linq;
using Vulcan.VO;
using Domain;
using Library;
using Torvoza.Galtenix.SQL;
using Torvoza.Galtenix.Library;
using System.Runtime.InteropServices;
using Vo.Library;

using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout( LayoutKind.Auto, CharSet=CharSet.Auto ) ]
	public class RoomArticleOccurrence : AbstractRoomArticleOccurrence
	{
	private bool lIsDerived;
	private bool lCanSwapArticleOnSub;
	private int nEquipmentListTypeCode;
	private int nParentOccurrenceId;
	/// <summary>
	/// Set through the ExistingQuantity setter, which marks the item changed; ExistingEquipment
	/// only queries when this is above zero and lExistingQuantityIsReal is set.
	/// </summary>
	protected int nExistingQuantity;
	protected int nNetQuantity;
	/// <summary>
	/// Set by Load when real_existing_quantity is above zero; gates the ExistingEquipment lookup.
	/// </summary>
	protected bool lExistingQuantityIsReal;
	/// <summary>
	/// True only when Load's rights checks all pass, and cleared again when the row has no
	/// quantity_id; part of the Grey rule in StatusColor.
	/// </summary>
	protected bool lOccurrenceDataIsEditable;
	protected int nOfferedArticleID;
	protected OfferedArticle oOfferedArticle;
	/// <summary>
	/// Created lazily by the OccurrenceFieldDataManager getter.
	/// </summary>
	private ArticleOccurrenceFieldDataManager oOccurrenceFieldDataManager;
	/// <summary>
	/// Filled from ps_id in Load or from the RETURNING clause of the insert; it keys updates of the
	/// occurrence table and is what ParentOccurrenceMatcher compares against.
	/// </summary>
	public int nOccurrenceID;
	/// <summary>
	/// A value above zero marks a swapped article: Load adds a "replaces" status and StatusColor
	/// shows Orange.
	/// </summary>
	public int nOriginalArticleID;
		public override bool HasChanged { get
		{
			// True when the base flag is set; otherwise asks the field data manager, if one exists
			// or can be created, whether any field data changed. Reading the property may
			// therefore create the manager. The setter only touches the base flag, so it does not
			// reset the field data state.
			return  !base.HasChanged ? ( !VulcanRTFuncs.Functions.Empty( new __Usual((object)OccurrenceFieldDataManager) ) ? this.OccurrenceFieldDataManager.HasAnyFieldDataChanged() : false ) : true ;}
		set
		{
			base.HasChanged = value;
		}
		}

		public override string ArticleNumber { get
		{
			// With an article, an offered article that has an AlternativeToNo gives
			// "number.alternative". Otherwise a sub-article is indented by four spaces per "#" in
			// OrderString (two "#" gives eight spaces), and other articles give the plain number.
			// Without an article, the offered article's number or "" is returned.
			return  !VulcanRTFuncs.Functions.Empty( new __Usual((object)this.Article) ) ? ( !VulcanRTFuncs.Functions.Empty( new __Usual((object)oOfferedArticle) ) ? ( !VulcanRTFuncs.Functions.Empty( (__Usual)oOfferedArticle.AlternativeToNo ) ? this.Article.ArticleNumber + "." + oOfferedArticle.AlternativeToNo : ( this.SubArticle ? VulcanRTFuncs.Functions.PadL( __Usual.op_Implicit((object)""), 4 * (int)VulcanRTFuncs.Functions.Occurs( "#", this.OrderString ) ) + this.Article.ArticleNumber : this.Article.ArticleNumber ) ) : ( this.SubArticle ? VulcanRTFuncs.Functions.PadL( __Usual.op_Implicit((object)""), 4 * (int)VulcanRTFuncs.Functions.Occurs( "#", this.OrderString ) ) + this.Article.ArticleNumber : this.Article.ArticleNumber ) ) : ( !VulcanRTFuncs.Functions.Empty( new __Usual((object)oOfferedArticle) ) ? oOfferedArticle.ArticleNumber : "" ) ;
		}
		}

		public virtual int EquipmenListTypeCode
		{get
		{
			return nEquipmentListTypeCode;
		}
		set
		{
			nEquipmentListTypeCode = value;
		}
		}

		public virtual bool ExistingQuantityIsReal
		{get
		{
			return lExistingQuantityIsReal;
		}
		set
		{
			lExistingQuantityIsReal = value;
		}
		}

		public virtual OfferedArticle OfferedArticle
		{get
		{
			return oOfferedArticle;
		}
		set
		{
			oOfferedArticle = value;
		}
		}

		public virtual bool CanSwapArticleOnSub
		{get
		{
			return lCanSwapArticleOnSub;
		}
		set
		{
			lCanSwapArticleOnSub = value;
		}
		}

		public virtual bool IsDerived
		{get
		{
			return lIsDerived;
		}
		set
		{
			lIsDerived = value;
		}
		}

		public virtual ArticleOccurrenceFieldDataManager OccurrenceFieldDataManager { get
		{
			// The manager is built only once oItem is set, using its project, and is then bound to
			// this occurrence. While oItem is empty this returns an empty value, which is why
			// callers test it with Empty.
			if ( VulcanRTFuncs.Functions.Empty( new __Usual((object)oOccurrenceFieldDataManager) ) ? !VulcanRTFuncs.Functions.Empty( new __Usual((object)oItem) ) : false )
			{
				this.oOccurrenceFieldDataManager = new ArticleOccurrenceFieldDataManager( (Project)this.oItem.Project );
				this.oOccurrenceFieldDataManager.Item = (DBItem)(object)this;
			}
			return oOccurrenceFieldDataManager;
		}
		}

		public virtual int ParentOccurrenceId
		{get
		{
			return nParentOccurrenceId;
		}
		set
		{
			nParentOccurrenceId = value;
		}
		}
		
		/// <summary>
		/// Builds a key from the trimmed article number plus the occurrence id, appending "#" and
		/// the key passed up from a child. AllTrim strips the indentation that ArticleNumber adds
		/// for sub-articles. A sub-article finds its parent in a and recurses, so the root comes
		/// first: child B with id 7 under parent A with id 3 gives "A3#B7". On the way, each item
		/// in the chain copies FromStandardRoom and IsDerived from its direct parent.
		/// </summary>
		public virtual string GetSubOrderString( string cInput, __Array a )
		{
            int pid = ParentOccurrenceId;
			string cOrder = VulcanRTFuncs.Functions.AllTrim( this.ArticleNumber ) + this.OccurrenceID.ToString();
			if ( !VulcanRTFuncs.Functions.Empty( (__Usual) cInput ) )
			{
				cOrder = cOrder + "#" + cInput;
			}
			if ( this.SubArticle )
			{
				// AScan returns a 1-based position, or 0 when no element matches; hence the nRow-1
				// when reading the element.
				int nRow = (int)VulcanRTFuncs.Functions.AScan(new __Usual[]{new __Usual((object)a), (__Usual)(Vulcan.Codeblock) new ParentOccurrenceMatcher( pid ) });
				if (nRow>0)
				{
					RoomArticleOccurrence oItemSub = (RoomArticleOccurrence) Vulcan.__Usual.ToObject(a.__GetElement(nRow-1));
					this.FromStandardRoom = oItemSub.FromStandardRoom;
					this.IsDerived = oItemSub.IsDerived;
					return oItemSub.GetSubOrderString( cOrder, a );
				}
			}
			return cOrder;
		}
		public virtual int OccurrenceID { get
		{
			return nOccurrenceID;
		}
		}

		public virtual int OriginalArticleID { get
		{
			return nOriginalArticleID;
		}
		}

		protected __Array aExistingEquipment = new Vulcan.__Array();
		/// <summary>
		/// The existing quantity starts at zero and not real, so ExistingEquipment returns null
		/// until Load sets them.
		/// </summary>
		public RoomArticleOccurrence( DBItem oItem, DBItem oOccursIn, Domain.EquipmentListType oListType, Project oProject) : base( oItem, oOccursIn, oListType , oProject)
		{
			nExistingQuantity = 0;
			lExistingQuantityIsReal = false;
		}
		public override OccurrenceStatusColor StatusColor { get
		{
			// Grey when the item is not editable, unchanged, not swappable and its occurrence data
			// is not editable. Otherwise Red when new, deleted or changed. Otherwise Orange when
			// derived or swapped (original article id above zero). Black in all other cases.
			return  (  ( !Editable ? (  !HasChanged ? (  !CanSwapArticleOnSub ? !lOccurrenceDataIsEditable : false ) : false ) : false ) ? OccurrenceStatusColor.Grey : ( ( IsNew ? true : IsDeleted || HasChanged ) ? OccurrenceStatusColor.Red : ( (IsDerived ? true : nOriginalArticleID > 0) ? OccurrenceStatusColor.Orange : OccurrenceStatusColor.Black ) ) ) ;
		}

		}

		public virtual bool IsOccurrenceDataEditable { get
		{
			return lOccurrenceDataIsEditable;
		}

		}

		public virtual __Array ExistingEquipment { get
		{
			 // Rows are fetched once for this quantity id, room and article and kept in
			 // aExistingEquipment; later calls return that array. A failed query returns null and
			 // leaves the array empty, so the next call tries again.
			 if ( lExistingQuantityIsReal ? nExistingQuantity>0 : false )
			{
				if ( VulcanRTFuncs.Functions.Empty( new __Usual((object)aExistingEquipment) ) )
				{
					Torvoza.Galtenix.SQL.cSQLConnection connection = oProject.Connection;
					SQLQuery oQuery = new SQLQuery( connection, "SELECT e.*, (SELECT count(*) FROM existing_article_image WHERE existing_article_id=e.id) as image_count, r.name AS room_name, r.room_func_no, r.arcitect_no, r.user_room_no, a.article_func_no, a.name AS to_article_name, a.price as to_article_price  FROM article_existing_equipment e LEFT OUTER JOIN room r ON e.room_id=r.id LEFT OUTER JOIN article a USING (article_id) WHERE quantity_id=? AND room_id=? AND article_id=?", new __Array( new __Usual[]{(__Usual)(int)this.nID, (__Usual)(int)((DBRecord)this.Room).ID, (__Usual)(int)((DBRecord)this.Article).ID}), (__Usual)false );
					if ( ! oQuery.Success )
					{
						oQuery.Close();
						return (__Array)null;
					}
					for (  ;  ! oQuery.EOF;  )
					{
						VulcanRTFuncs.Functions.AAdd( aExistingEquipment, new __Usual((object)new ExistingArticle( new __Usual[]{ new __Usual((object)this.oProject), Vulcan.__Usual._NIL, new __Usual((object)oQuery) } )) );
						oQuery.Skip(1);
					}
				}
				return aExistingEquipment;
			}
			else
			{
				return (__Array)null;
			}

		}

		}

		public virtual int ExistingQuantity
		{get
		{
			return nExistingQuantity;
		}
		set
		{
			// Only a real difference marks the item changed; Load clears the flag again after
			// calling this.
			if ( value != nExistingQuantity )
			{
				nExistingQuantity = value;
				this.lHasChanged = true;
			}
		}
		}

		/// <summary>
		/// Rights decide Editable first, and the assignment table branches then refine it.
		/// Equipment rights above 2 make the row read-only with no status text. A missing
		/// responsibility permission makes it read-only and adds a status. Only when both checks
		/// pass does the occurrence data become editable.
		/// </summary>
		public override bool Load(SQLQuery oQuery)
		{
			string 					cStatus = "";
			 this.Editable = true;
			if ( (int) this.oProject.User.EquipmentRights > 2 )
			{
				 this.Editable = false;
			}
			else if ( this.oProject.User.HasResponsibilityPermission( (string) ((object) oQuery.FieldGetStringByName( "responsibility" )), 2 ) == false )
			{
				 this.Editable = false;
				cStatus = global::Library.Functions.AppendTextWithComma( cStatus, Languages.Language.GetLang( "LANG_OTHER_RESPONSIBILITY" ) );
			}
			else
			{
				lOccurrenceDataIsEditable = true;
			}
			string cArticleAssignmentTable = VulcanRTFuncs.Functions.AsString( oQuery.FieldGetByName( "table_name" ) );
			this.EquipmenListTypeCode = global::Library.Functions.FromDBToInt( oQuery.FieldGetByName( "equipment_type_code" ) );
			// Standard-room rows stay editable only when the rights allowed it and the list type
			// code is 3.
			if ( cArticleAssignmentTable == "article_std_room_quantity" )
			{
				this.FromStandardRoom = true;
				cStatus = global::Library.Functions.AppendTextWithComma( cStatus, Languages.Language.GetLang( "LANG_FROM_STD_ROM" ) );
				 this.Editable =  this.Editable && this.EquipmenListTypeCode == 3;
			}
			else if ( cArticleAssignmentTable == "article_sub_article" )
			{
				 // The category name is looked up in the project cache. If several entries share
				 // the id, the last one wins; if none does, the name stays "".
				 this.nSubCategoryId = global::Library.Functions.FromDBToInt( oQuery.FieldGetByName( "article_sub_category_id" ) );
				if ( this.SubCategoryId != 0 )
				{
					string cCategoryName = "";
					foreach ( SubArticleCategory sarticle in this.oProject.Cache.Items<SubArticleCategory>() )
					{
						if ( sarticle.Id == this.SubCategoryId )
						{
							cCategoryName = sarticle.Name;
						}
					}
					cStatus = global::Library.Functions.AppendTextWithComma( cStatus, cCategoryName + " " + Languages.Language.GetLang( "LANG_FOR" ) + " " + VulcanRTFuncs.Functions.AsString( oQuery.FieldGetByName( "sub_parent_article_func_no" ) ) );
				}
				else
				{
					cStatus = global::Library.Functions.AppendTextWithComma( cStatus, Languages.Language.GetLang( "LANG_SUB_ARTICLE_FOR" ) + " " + VulcanRTFuncs.Functions.AsString( oQuery.FieldGetByName( "sub_parent_article_func_no" ) ) );
				}
				 // Sub-articles are never editable, but their article may be swapped unless the
				 // list type code is 2.
				 this.Editable = false;
				 this.SubArticle = true;
				if ( this.EquipmenListTypeCode != 2 )
				{
					 this.CanSwapArticleOnSub = true;
				}
			}
			else if ( cArticleAssignmentTable == "std_derived" )
			{
				cStatus = global::Library.Functions.AppendTextWithComma( cStatus, Languages.Language.GetLang( "LANG_DERIVED" ) );
				 // Derived rows are made editable here even when the rights checks above cleared
				 // Editable.
				 this.Editable = true;
				 this.IsDerived = true;
				 this.FromStandardRoom = true;
			}
			else if ( ( cArticleAssignmentTable == "article_room_quantity" ? this.EquipmenListTypeCode == 3 : false ) )
			{
				cStatus = global::Library.Functions.AppendTextWithComma( cStatus, Languages.Language.GetLang( "LANG_DERIVED" ) );
				 this.Editable = true;
				 this.IsDerived = true;
			}
			int nPlannedSubArticles = global::Library.Functions.FromDBToInt( oQuery.FieldGetByName( "planned_no_subarticle" ) );
			if ( nPlannedSubArticles > 0 )
			{
				// A count of 1 picks the singular word and higher counts the plural.
				cStatus = global::Library.Functions.AppendTextWithComma( cStatus, global::Library.Functions.FromDBToString( oQuery.FieldGetByName( "planned_no_subarticle" ) ) + " " + ( nPlannedSubArticles <= 1 ? VulcanRTFuncs.Functions.Lower( Languages.Language.GetLang( "LANG_SUB_ARTICLE" ) ) : VulcanRTFuncs.Functions.Lower( Languages.Language.GetLang( "LANG_SUB_ARTICLES" ) ) ) );
			}
			nOriginalArticleID = global::Library.Functions.FromDBToInt( oQuery.FieldGetByName( "original_article_id" ) );
			if ( nOriginalArticleID > 0 )
			{
				cStatus = global::Library.Functions.AppendTextWithComma( cStatus, Languages.Language.GetLang( "LANG_REPLACES" ) + " " + global::Library.Functions.FromDBToString( oQuery.FieldGetByName( "swapped_article_func_no" ) ) );
			}
			// An offered article with no article id makes the row read-only.
			if ( Vulcan.__Usual.__InexactNotEquals( oQuery.FieldGetByName( "offered_article_id" ), Vulcan.__Usual._NIL ) )
			{
				if ( oQuery.FieldGetByName( "article_id" ) == Vulcan.__Usual._NIL )
				{
					 this.Editable = false;
				}
			}
			this.nOccurrenceID = global::Library.Functions.FromDBToInt( oQuery.FieldGetByName( "ps_id" ) );
			this.ParentOccurrenceId = global::Library.Functions.FromDBToInt( oQuery.FieldGetByName( "parent_occurrence_id" ) );
			this.ID = global::Library.Functions.FromDBToInt( oQuery.FieldGetByName( "quantity_id" ) );
			this.Priority = global::Library.Functions.FromDBToString( oQuery.FieldGetByName( "planned_priority" ) );
			lToTender = global::Library.Functions.FromDBToLogic( oQuery.FieldGetByName( "in_procurement" ) );
			this.Comment = global::Library.Functions.FromDBToString( oQuery.FieldGetByName( "planned_comment" ) );
			this.Quantity = global::Library.Functions.FromDBToInt( oQuery.FieldGetByName( "gross_quantity" ) );
			this.ExistingQuantity = global::Library.Functions.FromDBToInt( oQuery.FieldGetByName( "existing_quantity" ) );
			this.NetQuantity = global::Library.Functions.FromDBToInt( oQuery.FieldGetByName( "net_quantity" ) );
			this.Owner = global::Library.Functions.FromDBToString( oQuery.FieldGetByName( "owner" ) );
			// SubArticle is set again from this column, so its final value comes from here and not
			// from the sub-article branch.
			this.SubArticle = oQuery.FieldGetIntByName( "sub_article_parent_id" ) > 0;
			this.OfferedArticleID = global::Library.Functions.FromDBToInt( oQuery.FieldGetByName( "offered_article_id" ) );
			this.nEquipmentListCategoryId = global::Library.Functions.FromDBToInt( oQuery.FieldGetByName( "equipment_list_category_id" ) );
			cClassificationNumber = global::Library.Functions.FromDBToString( oQuery.FieldGetByName( "occ_classification_number" ) );
			// Users with Modify tender rights see the stored lock. For all other users, any row in
			// procurement is locked.
			if ( this.oProject.User.TenderRights == PermissionLevel.Modify )
            {
				lTenderLocked = global::Library.Functions.FromDBToLogic( oQuery.FieldGetByName( "tender_lock" ) );
			}
			else if ( lToTender )
			{
				lTenderLocked = true;
			}
			else
			{
				lTenderLocked = false;
			}
			// A lock overrides every earlier editability decision, including the forced true of
			// derived rows.
			if ( lTenderLocked )
			{
				 this.Editable = false;
				 this.CanSwapArticleOnSub = false;
			}
			if ( global::Library.Functions.FromDBToInt( oQuery.FieldGetByName( "real_existing_quantity" ) ) > 0 )
			{
				 this.ExistingQuantityIsReal = true;
				cStatus = global::Library.Functions.AppendTextWithComma( cStatus, VulcanRTFuncs.Functions.AsString( oQuery.FieldGetByName( "real_existing_quantity" ) ) + " " + Languages.Language.GetLang( "LANG_EXISTING" ) );
			}
			 // Runs after editability is settled; LoadPurchase only sets the stage index, the
			 // status text and the offered article id.
			 this.LoadPurchase( oQuery );
			// No quantity_id means the row comes only from purchasing, so both kinds of editing
			// are switched off. The status text depends on whether an agreement quantity exists.
			if ( oQuery.FieldGetByName( "quantity_id" ) == Vulcan.__Usual._NIL )
			{
				 this.Editable = false;
				lOccurrenceDataIsEditable = false;
				if ( oQuery.FieldGetByName( "agreement_quantity" ) == Vulcan.__Usual._NIL )
				{
					cStatus = global::Library.Functions.AppendTextWithComma( cStatus, Languages.Language.GetLang( "LANG_ADDTION_ORDER" ) );
				}
				else
				{
					cStatus = global::Library.Functions.AppendTextWithComma( cStatus, Languages.Language.GetLang( "LANG_NEW_IN_AGREEMENT" ) );
				}
			}
			 // Clears the change flag that the ExistingQuantity setter above may have set, so a
			 // freshly loaded item counts as unchanged.
			 this.HasChanged = false;
			 // Appended to any existing Status instead of replacing it.
			 this.Status = global::Library.Functions.AppendTextWithComma( this.Status, cStatus );
			return true;
		}
		private void LoadPurchase(SQLQuery oQuery)
		{
			// Planned is the fallback when none of the purchase columns below match.
			this.StatusIndex = 1;
			// Status indexes are checked from the furthest step back: fully consigned 10, partly
			// consigned 11, added order 6, ordered 5, agreement 4, tender 2, and planned 1 by
			// default. Equal counts give 10 only when there is at least one order.
			if ( global::Library.Functions.FromDBToInt( oQuery.FieldGetByName( "order_count" ) ) > 0 && global::Library.Functions.FromDBToInt( oQuery.FieldGetByName( "order_count" ) ) == global::Library.Functions.FromDBToInt( oQuery.FieldGetByName( "consignation_count" ) ) )
			{
				this.StatusIndex = 10;
			}
			else if ( global::Library.Functions.FromDBToInt( oQuery.FieldGetByName( "consignation_count" ) ) > 0 )
			{
				this.StatusIndex = 11;
				cStatus = global::Library.Functions.FromDBToString( oQuery.FieldGetByName( "received_quantity" ) ) + " " + Languages.Language.GetLang( "LANG_IN" ) + " " + VulcanRTFuncs.Functions.Lower( Languages.Language.GetLang( "LANG_CONSIGNATION" ) );
			}
			else if ( Vulcan.__Usual.__InexactNotEquals( oQuery.FieldGetByName( "addition_order_quantity" ), Vulcan.__Usual._NIL ) )
			{
				this.StatusIndex = 6;
				// Addition orders and agreements read the offered article id again from the same
				// column Load used.
				this.OfferedArticleID = global::Library.Functions.FromDBToInt( oQuery.FieldGetByName( "offered_article_id" ) );
			}
			else if ( Vulcan.__Usual.__InexactNotEquals( oQuery.FieldGetByName( "ordered_quantity" ), Vulcan.__Usual._NIL ) )
			{
				this.StatusIndex = 5;
			}
			else if ( Vulcan.__Usual.__InexactNotEquals( oQuery.FieldGetByName( "agreement_quantity" ), Vulcan.__Usual._NIL ) )
			{
				this.StatusIndex = 4;
				this.OfferedArticleID = global::Library.Functions.FromDBToInt( oQuery.FieldGetByName( "offered_article_id" ) );
				// An option count above zero adds an "n in option" text; tender options below work
				// the same way.
				if ( global::Library.Functions.FromDBToInt( oQuery.FieldGetByName( "agreement_quantity_option" ) ) > 0 )
				{
					cStatus = global::Library.Functions.FromDBToString( oQuery.FieldGetByName( "agreement_quantity_option" ) ) + " " + Languages.Language.GetLang( "LANG_IN" ) + " " + VulcanRTFuncs.Functions.Lower( Languages.Language.GetLang( "LANG_OPTION" ) );
				}
			}
			else if ( Vulcan.__Usual.__InexactNotEquals( oQuery.FieldGetByName( "tender_quantity" ), Vulcan.__Usual._NIL ) )
			{
				this.StatusIndex = 2;
				if ( global::Library.Functions.FromDBToInt( oQuery.FieldGetByName( "tender_quantity_option" ) ) > 0 )
				{
					cStatus = global::Library.Functions.FromDBToString( oQuery.FieldGetByName( "tender_quantity_option" ) ) + " " + Languages.Language.GetLang( "LANG_IN" ) + " " + VulcanRTFuncs.Functions.Lower( Languages.Language.GetLang( "LANG_OPTION" ) );
				}
			}
		}
		
		/// <summary>
		/// Branches are tried in order. First, read-only standard-room or sub-article rows: only a
		/// swapped article and the field data are saved. Then new rows are inserted, deleted
		/// editable rows are deleted, and changed editable rows are updated.
		/// </summary>
		private bool DoSave(bool lSaveOccurrenceData)
		{
			bool lSaveData = true;
			// This early path returns without clearing lNew or lHasChanged.
			if (  ! Editable ? FromStandardRoom || SubArticle : false )
			{
				if(  ! Editable ? (SubArticle ? (CanSwapArticleOnSub ? lHasChanged : false) : false) : false )
				{
					SQLQuery oQuery = new SQLQuery( this.oItem.Project.Connection, "UPDATE occurrence SET article_id=? WHERE occurrence_id = ? ", new Vulcan.__Array(new Vulcan.__Usual[]{(__Usual)(int)((DBRecord)this.Article).ID, (__Usual)nOccurrenceID}), (__Usual)false );
				}
				// With no field data manager there is nothing more to save for a read-only row.
				if ( VulcanRTFuncs.Functions.Empty( new __Usual((object)OccurrenceFieldDataManager) ) )
				{
					return true;
				}
				else
				{
					if ( lSaveOccurrenceData )
					{
						SaveResult eResult = OccurrenceFieldDataManager.SaveOptimized();
						// NO_CHANGES counts as success just like SAVE_SUCCESS.
						lSaveData = eResult == SaveResult.NO_CHANGES || eResult == SaveResult.SAVE_SUCCESS;
					}
					return lSaveData;
				}
			}
			else if ( lNew )
			{
				// oOccursIn supplies the room id. Both generated keys come back in one row:
				// quantity_id first, then occurrence_id.
				SQLQuery oQuery = new SQLQuery( this.oItem.Project.Connection, "INSERT INTO occurrence (room_id, article_id, quantity, existing_quantity, comment, owner, priority, equipment_list_type_id, category_id, project_id) VALUES (?,?,?,?,?,?,?,?,?, ?) RETURNING quantity_id, occurrence_id", new Vulcan.__Array(new Vulcan.__Usual[]{(__Usual)(int)((DBRecord)this.oOccursIn).ID, (__Usual)(int)((DBRecord)this.Article).ID, (__Usual)this.nQuantity, (__Usual)this.nExistingQuantity, (__Usual)this.cComment, (__Usual)this.cOwner, (__Usual)this.cPriority, (__Usual)this.oListType.Id, (__Usual)this.nEquipmentListCategoryId, (__Usual)this.oProject.Id}), (__Usual) new Vulcan.__Array(new Vulcan.__Usual[]{(__Usual)false, (__Usual)false, (__Usual)false, (__Usual)false, (__Usual)true, (__Usual)true, (__Usual)false, (__Usual)false, (__Usual)true, (__Usual)false}) );
				if ( !oQuery.Success )
				{
					oQuery.Close();
					return false;
				}
				this.nID = global::Library.Functions.FromDBToInt( oQuery.FieldGet( 1 ) );
				this.nOccurrenceID = global::Library.Functions.FromDBToInt( oQuery.FieldGet( 2 ) );
				oQuery.Close();
				// Called only after both new ids are stored on this item.
				OccurrenceFieldDataManager.ReInitializeSettings(this);
			}
			else if (  lDeleted ? Editable : false  )
			{
				// Without a stored quantity id there is no row to delete, so an error box is shown
				// and the save fails.
				if ( VulcanRTFuncs.Functions.Empty( (__Usual)nID ) )
				{
					((ErrorBox) new Vulcan.VO.ErrorBox(new Vulcan.__Usual[]{Vulcan.__Usual._NIL, (__Usual)Languages.Language.GetLang( "LANG_COULD_NOT_DELETE_OCCURRENCE" )})).Show();
					return false;
				}
				SQLQuery oQuery;
				
				// Standard-room rows are deleted from occurrence, matched by quantity, room and
				// article id. All other rows are deleted from article_room_quantity by quantity id
				// alone.
				if ( Editable ? FromStandardRoom : false )
				{
					oQuery = (SQLQuery)(object) new SQLQuery( this.oItem.Project.Connection, "DELETE FROM occurrence WHERE quantity_id=? AND room_id=? AND article_id=?", new Vulcan.__Array(new Vulcan.__Usual[]{(__Usual)nID, (__Usual)((DBRecord)this.oOccursIn).ID, (__Usual)((DBRecord)this.Article).ID}) );
				}
				else
				{
					oQuery = (SQLQuery)(object) new SQLQuery( this.oItem.Project.Connection, "DELETE FROM article_room_quantity WHERE quantity_id=?", new Vulcan.__Array(new Vulcan.__Usual[]{(__Usual)nID}) );
				}
				if (  ! oQuery.Success )
				{
					oQuery.Close();
					return false;
				}
				oQuery.Close();
			}
			else if ( lHasChanged ? Editable : false )
			{
				SQLQuery oQuery;
				// The same table split as for deletes: occurrence rows are keyed by occurrence id,
				// article_room_quantity rows by quantity id.
				if ( Editable ? FromStandardRoom : false )
				{
					oQuery = (SQLQuery)(object) new SQLQuery( this.oItem.Project.Connection, "UPDATE occurrence SET article_id=?, quantity=?, existing_quantity=?, comment=?, owner=?, priority=?, category_id=? WHERE occurrence_id = ? ", new Vulcan.__Array(new Vulcan.__Usual[]{(__Usual)(int)((DBRecord)this.Article).ID, (__Usual)nQuantity, (__Usual)nExistingQuantity, (__Usual)cComment, (__Usual)cOwner, (__Usual)cPriority, (__Usual)nEquipmentListCategoryId, (__Usual)nOccurrenceID}), (__Usual) new Vulcan.__Array(new Vulcan.__Usual[]{(__Usual)false, (__Usual)false, (__Usual)false, (__Usual)true, (__Usual)true, (__Usual)true, (__Usual)true, (__Usual)false}) );
				}
				else
				{
					oQuery = (SQLQuery)(object) new SQLQuery( this.oItem.Project.Connection, "UPDATE article_room_quantity SET article_id=?, quantity=?, existing_quantity=?, comment=?, owner=?, priority=?, category_id=? WHERE quantity_id=?", new Vulcan.__Array(new Vulcan.__Usual[]{(__Usual)(int)((DBRecord)this.Article).ID, (__Usual)nQuantity, (__Usual)nExistingQuantity, (__Usual)cComment, (__Usual)cOwner, (__Usual)cPriority, (__Usual)nEquipmentListCategoryId, (__Usual)this.nID}), (__Usual) new Vulcan.__Array(new Vulcan.__Usual[]{(__Usual)false, (__Usual)false, (__Usual)false, (__Usual)true, (__Usual)true, (__Usual)true, (__Usual)true, (__Usual)false}) );
				}
				if ( !oQuery.Success )
				{
					oQuery.Close();
					return false;
				}
				oQuery.Close();
			}
			// Field data is saved after the row work and skipped for deleted items. Its result is
			// not checked here, unlike in the read-only branch.
			if ( lSaveOccurrenceData ? ( !lDeleted && !VulcanRTFuncs.Functions.Empty( new __Usual((object)OccurrenceFieldDataManager) ) ) : false )
			{
				OccurrenceFieldDataManager.SaveOptimized();
			}
			// Flags are cleared only when a path reaches this point; every failed query has
			// already returned false.
			lNew = false;
			lHasChanged = false;
			return true;
		}

		public override string Name { get
		{
			// Prefers the item's name, then the offered article's name, then "".
			return  !VulcanRTFuncs.Functions.Empty( new __Usual((object)oItem) ) ? oItem.Name : ( !VulcanRTFuncs.Functions.Empty( new __Usual((object)oOfferedArticle) ) ? oOfferedArticle.Name : "" ) ;
		}

		}

		public virtual string ClassificationNumber
		{get
		{
			return cClassificationNumber;
		}
		}

		public virtual int NetQuantity
		{get
		{
			return nNetQuantity;
		}
		set
		{
			nNetQuantity = value;
		}
		}
		
		public virtual int OfferedArticleID
		{get
		{
			return nOfferedArticleID;
		}
		set
		{
			nOfferedArticleID = value;
		}
		}
		
		/// <summary>
		/// Saves the row but skips the field data, both in the read-only branch and at the end of
		/// DoSave.
		/// </summary>
		public virtual bool SaveSkipOccurrenceData()
		{
			return this.DoSave(false);
		}
		
		public override bool Save()
		{
			return this.DoSave(true);
		}

		[StructLayout( LayoutKind.Auto, CharSet=CharSet.Auto ) ]
		private sealed class ParentOccurrenceMatcher : Vulcan.Codeblock
		{
			private int nParentOccurrenceId;

			/// <summary>
			/// The base call declares one block parameter.
			/// </summary>
			internal ParentOccurrenceMatcher( int nPid ) : base( 1 )
			{
				nParentOccurrenceId = nPid;
			}

			public override __Usual Eval( params __Usual[] aArgs )
			{
				__Usual x = Vulcan.Codeblock._BlockArg( aArgs, 0 );
				return (__Usual)( VulcanRTFuncs.Functions.IVarGet( Vulcan.__Usual.ToObject( x ), "OccurrenceID" ) == (__Usual)nParentOccurrenceId );
			}
		}
	}
}
