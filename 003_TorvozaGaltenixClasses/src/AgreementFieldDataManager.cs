/*
 * Handles agreements within a tender project and writes their data to the database. A factory
 * builds agreement items from query rows and creates order children beneath them. A field-data
 * manager and its field-data class read and key custom fields in agreement_data by tender id and
 * agreement id. Single occurrences insert, update or delete one agreement_occurrence row, choosing
 * the statement from their lNew, lDeleted and lHasChanged flags. Accumulated occurrences sum one
 * offered article's per-room rows into quantities and a status, and can delete those rows
 * together. The include variants tie an accumulated entry to its room occurrences and its
 * alternatives, so that ticking a room under one alternative unticks the same room under the
 * others before Save copies the included rooms in.
 */
using System;
using VulcanRTFuncs;
using Vo.Library;
using Domain;
using Domain.DynGui;
using Library;
using Resources;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// Every record this manager creates is a DynamicAgreementFieldData bound to the manager's
	/// project and current item. It reads stored values by the agreement's tender id and agreement
	/// id.
	/// </summary>
	public class AgreementFieldDataManager : FieldDataManager
	{
		public AgreementFieldDataManager(Project oProject) : base(oProject)
		{
		}


		
		/// <summary>
		/// Both Create overloads pass the new record through _Append and return what _Append gives
		/// back, so a query row and a cached field produce the same kind of record.
		/// </summary>
		public override DynamicFieldData Create(SQLQuery oQuery)
		{
			return this._Append(new DynamicAgreementFieldData(oQuery, this.oProject, this.oItem));
		}
		
		public override DynamicFieldData Create(FieldCache oFieldCache)
		{
			return this._Append(new DynamicAgreementFieldData(oFieldCache, this.oProject, this.oItem));
		}
		
		/// <summary>
		/// The current item is cast to Agreement without a check, so it must be one. Its TenderId
		/// and ID fill the two placeholders in that order.
		/// </summary>
		public override __Array Get(String cFlagNo)
		{
			__Array aResult = new __Array();
			{
			    Agreement oAgreement = ((Agreement)(this.oItem));
			    // The joined purchase_field supplies each value's type. Rows come sorted by flag,
			    // group, group element and field number, and cFlagNo is passed on to _Get with the
			    // query.
			    aResult = this._Get(cFlagNo, "" +
                    "SELECT d.*, f.type " +
                    "FROM agreement_data d " +
                    "NATURAL JOIN purchase_field f " +
                       "WHERE tender_id=? " +
                         "AND agreement_id=? " +
                    "ORDER BY flag_no, group_no, group_element_no, field_no", new __Array(new __Usual[] {
                            oAgreement.TenderId, 
                            oAgreement.ID}));
			}
			return aResult;
		}
		
		public override bool MarkElements
		{
			get
			{
				return false;
			}
		}
	}
	
	/// <summary>
	/// Builds agreement level items from the rows returned by Query, and creates order items
	/// beneath an existing agreement.
	/// </summary>
	public class AgreementLevelItemFactory : LevelItemFactory
	{
		
		public override LevelItem Create(SQLQuery oQuery, Project oProject)
		{
			// An empty query yields null rather than an Agreement with empty fields.
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQuery)))
			{
				return null;
			}
			// The name is converted and then trimmed; the number is only converted.
			return new Agreement(
				oQuery.FieldGetByName("agreement_id"), 
				oQuery.FieldGetByName("supplier_id"), 
				oQuery.FieldGetByName("tender_id"), 
				global::Library.Functions.FromDBToString(oQuery.FieldGetByName("no")), 
				VulcanRTFuncs.Functions.AllTrim(global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name"))), 
				oProject);
		}
		
		public AgreementLevelItemFactory()
		{
		}
		
		/// <summary>
		/// Arguments are positional: the parent agreement, the project and a type. Any missing
		/// argument becomes NIL. A type of 1 creates an AdditionOrder; NIL or any other value
		/// creates an Order.
		/// </summary>
		public override LevelItem CreateChild(params __Usual[] _p)
		{
		    __Usual oParentParent = _p != null && _p.Length > 0 ? _p[0] : __Usual.NIL;
		    __Usual oProject = _p != null && _p.Length > 1 ? _p[1] : __Usual.NIL;
		    __Usual nType = _p != null && _p.Length > 2 ? _p[2] : __Usual.NIL;
		    LevelItem oChildLevelItem = null;
			if (nType == 1)
			{
				// The child starts with ID 0 and an empty string. It copies the parent's name, the
				// parent's ID and the grandparent's ID, so the parent must itself have a Parent.
				oChildLevelItem = new AdditionOrder(0, "", ((LevelItem)__Usual.ToObject(oParentParent)).Name, ((LevelItem)__Usual.ToObject(oParentParent)).ID, ((LevelItem)__Usual.ToObject(oParentParent)).Parent.ID, oProject);
			}
			else
			{
				oChildLevelItem = new Order(0, "", ((LevelItem)__Usual.ToObject(oParentParent)).Name, ((LevelItem)__Usual.ToObject(oParentParent)).ID, ((LevelItem)__Usual.ToObject(oParentParent)).Parent.ID, oProject);
			}
			((LevelItem)oChildLevelItem).Parent = ((LevelItem)__Usual.ToObject((oParentParent)));
			// The child is returned only after Save succeeds; on failure the caller gets null.
			if (((DBRecord)oChildLevelItem).Save())
			{
				return oChildLevelItem;
			}
			else
			{
				return null;
			}
			
		}
		
		/// <summary>
		/// One placeholder takes the project id. Agreements are reached through their tender and
		/// ordered by agreement number, then name.
		/// </summary>
		public override String Query
		{
			get
			{
				return "SELECT a.agreement_id, a.tender_id, a.supplier_id, a.name, a.no FROM agreement a " +
                    "JOIN tender USING (tender_id) " +
                    "WHERE project_id=? " +
                    "ORDER BY a.no, a.name";
			}
		}
	}
	
	/// <summary>
	/// Represents one agreement_occurrence row: an offered article placed in a room under an
	/// agreement, with a quantity and an option quantity.
	/// </summary>
	public class AgreementOccurrence : PurchaseOccurrence
	{
		
		protected int nAgreementId;
		
		protected int nQuantityOption;
		
		protected __Usual nRoomId;
		

		
		public AgreementOccurrence(__Usual oItem, __Usual oOccursIn, __Usual oProject, __Usual oQuery, Domain.EquipmentListType oListType)
            :
            base((DBItem)__Usual.ToObject(oItem), (DBItem)__Usual.ToObject(oOccursIn), (Project)__Usual.ToObject(oProject), (SQLQuery)__Usual.ToObject(oQuery), oListType)
		{
			// The object the occurrence occurs in is the room, and its ID becomes the room_id that
			// Save writes.
			nRoomId = ((DBItem)__Usual.ToObject(oOccursIn)).ID;
			// Without a query, the agreement id stays 0 until AgreementId is set, and an insert
			// would write that 0.
			if ((!VulcanRTFuncs.Functions.Empty(oQuery) ? 1 : 0) != 0)
			{
				SQLQuery _oQuery = (SQLQuery)__Usual.ToObject(oQuery);
				nAgreementId = (int) _oQuery.FieldGetByName("agreement_id");
			}
		}
		
		public virtual int AgreementId
		{
			
			set
			{
				nAgreementId = value;
			}
		}
		
		public virtual OfferedArticle OfferedArticle
		{
			
			set
			{
				// This is a reference comparison, so a distinct but equal article object still
				// marks a change.
				if ((object)value != (object)this.oItem)
				{
					this.lHasChanged = true;
				}
				this.oItem = value;
			}
		}
		
		public virtual int QuantityOption
		{
			
			get
			{
				return nQuantityOption;
			}
			
			set
			{
				// A change is recorded only when the value differs, so assigning the same value
				// again does not cause an UPDATE.
				if ((value != this.nQuantityOption ? 1 : 0) != 0)
				{
					this.lHasChanged = true;
					this.nQuantityOption = value;
				}
			}
		}
		
		/// <summary>
		/// Returns false without reading the query; this occurrence takes its values from the
		/// constructor and setters instead.
		/// </summary>
		public override bool Load(SQLQuery oQuery)
		{
			return false;
		}
		
		/// <summary>
		/// The flags are checked in order: new means insert, deleted means delete, changed means
		/// update. If none is set, it returns true without touching the database.
		/// </summary>
		public override bool Save()
		{
			bool lReturnValue = true;
			SQLQuery oQuery = null;
			if ((this.lNew ? 1 : 0) != 0)
			{
				// The id is drawn from the sequence before the insert, so nID is known without
				// reading it back. If this query fails, nothing is written.
				oQuery = new SQLQuery(this.oProject.Connection, "" +
						"SELECT nextval(?)", new __Array(new __Usual[] {
							"purchase_occurrence_occurrence_id_seq"}));
				if ((!oQuery.Success ? 1 : 0) != 0)
				{
					oQuery.Close();
					return false;
				}
				nID = (int)oQuery.FieldGet(1);
				OfferedArticle _oItem = (OfferedArticle)this.oItem;
				// An unsaved offered article is saved first, so the ID written as
				// offered_article_id exists.
				if (_oItem.IsNew)
				{
					_oItem.Save();
				}
				// The second array holds one flag per parameter and is true only for the owner
				// value.
				oQuery = new SQLQuery(this.oProject.Connection, "" +
						"INSERT INTO agreement_occurrence" +
						"(occurrence_id, agreement_id, tender_id, quantity, quantity_option, room_id, offered_article_id, owner) " +
						"VALUES (?,?,?,?,?,?,?,?)", new __Array(new __Usual[] {
							nID, 
                            nAgreementId, 
                            _oItem.TenderId, 
                            nQuantity, 
                            nQuantityOption, 
                            nRoomId, 
                            _oItem.ID, 
                            cOwner}), 
                        new __Array(new __Usual[] {
							false, 
							false, 
							false, 
							false, 
							false, 
							false, 
							false, 
							true}));
				this.lNew = false;
				this.lHasChanged = false;
			}
			else
			{
				if ((this.lDeleted ? 1 : 0) != 0)
				{
					oQuery = new SQLQuery(this.oProject.Connection, "" +
						"DELETE FROM agreement_occurrence " +
						"WHERE occurrence_id=?", new __Array(new __Usual[] {
							nID}));
				}
				else
				{
					if ((this.lHasChanged ? 1 : 0) != 0)
					{
						// In this update the flag array is true for room_id and owner.
						oQuery = new SQLQuery(this.oProject.Connection, "" +
						"UPDATE agreement_occurrence SET " +
						"room_id=?, " +
						"quantity=?, " +
						"quantity_option=?, " +
						"owner=?, " +
						"offered_article_id=? " +
						"WHERE occurrence_id=?", new __Array(new __Usual[] {
							nRoomId, 
							nQuantity, 
							nQuantityOption, 
							cOwner, 
							((DBItem)this.oItem).ID, 
							nID}), 
						new __Array(new __Usual[] {
							true, 
							false, 
							false, 
							true, 
							false, 
							false}));
						this.lHasChanged = false;
					}
					else
					{
						return true;
					}
				}
			}
			// The result is the success of the one statement that ran, and that query is closed
			// before returning.
			lReturnValue = oQuery.Success;
			oQuery.Close();
			return lReturnValue;
		}
		
		public virtual int RoomId
		{
			
			set
			{
				if (value != nRoomId)
				{
					this.lHasChanged = true;
					nRoomId = value;
				}
			}
		}
	}
	
	/// <summary>
	/// Sums one offered article's per-room agreement rows within one agreement into totals, an
	/// individual count, an ordered quantity and a status.
	/// </summary>
	public class AgreementOccurrenceAccumulated : PurchaseOccurrenceAccumulated
	{
		
		protected int nQuantityOption;
		
		protected int nIndividualCount;
		
		protected int nQuantityOrder;
		
		public virtual int IndividualCount
		{
			
			get
			{
				return nIndividualCount;
			}
			
			set
			{
				nIndividualCount = value;
			}
		}
		
		public virtual int QuantityOption
		{
			
			get
			{
				return nQuantityOption;
			}
			
			set
			{
				nQuantityOption = value;
			}
		}
		
		public override bool Load(SQLQuery oQuery)
		{
			bool lCloseQuery = false;
			// With no query given, this runs its own grouped query over purchase_occurrence for
			// this agreement, the project number and the offered article. Only a query opened here
			// is closed at the end; a query passed in by the caller stays open.
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQuery)))
			{
				Agreement _oOccursIn = (Agreement)oOccursIn;
				oQuery = new SQLQuery(this.oProject.Connection, "" +
                    "SELECT a.article_func_no, a.bim_id, sum(p.agreement_quantity) AS quantity, " +
                    "sum(p.agreement_quantity_option) AS quantity_option, " +
                    "sum(ordered_quantity) as oocc_sum,  " +
					"ta.price AS ta_price, ta.name AS ta_name, ta.lifetime, ta.lifetime_comment, " +
					"ta.note, ta.progress_comment, ta.conclusion , " +
					"oa.offered_article_id, oa.supplier_id, oa.manufacturer_id, oa.tender_id, oa.article_id, " +
					"oa.price as oa_price, oa.currency, oa.article_no, oa.article_name, oa.article_model, " +
					"oa.fabricate, oa.comment AS offered_comment, oa.evaluation, oa.alternative_to, " +
					"oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') " +
					"AS part_of_func_no, evaluation_sum(oa.offered_article_id) AS evaluation_sum, " +
                    "m.name as manufacturer_name,  " +
					"offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections, " +
					"value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price, " +
					"present_value(oa.offered_article_id) AS present_value " +
					", count(addition_order_quantity) as aoocc_count, " +
					"count(ordered_quantity) as oocc_count, " +
					"count(agreement_quantity) as aoc_count, " +
					"sum(p.individual_count) AS individual_count, " +
					"sum(p.order_count) AS order_count, " +
					"sum(p.consignation_count) AS consignation_count, " +
					"count(received_quantity) AS received_quantity " +
                    "FROM purchase_occurrence('agreement',?,?) p " +
                    " LEFT JOIN article a ON a.article_id=p.article_id" +
					" LEFT JOIN tender_article ta ON p.article_id = ta.article_id AND p.tender_id = ta.tender_id " +
					", offered_article oa LEFT JOIN supplier m ON (m.supplier_id=oa.manufacturer_id)" +
					" LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id) " +
					"LEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id)" +
					"  WHERE oa.offered_article_id=p.offered_article_id " +
					" AND oa.offered_article_id =? " +
					" GROUP BY a.article_func_no, a.bim_id, " +
					" ta.price, ta.name, ta.lifetime, ta.lifetime_comment, " +
					"ta.note, ta.progress_comment, ta.conclusion , " +
					"oa.offered_article_id, oa.supplier_id, oa.manufacturer_id, oa.tender_id, oa.article_id, " +
					"oa.price, oa.currency, oa.article_no, oa.article_name, oa.article_model, " +
					"oa.fabricate, oa.comment, oa.evaluation, oa.alternative_to, " +
					"oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no, " +
					"offered_article_price_correction(oa.offered_article_id), " +
					"value_to_base_currency(oa.price, oa.currency), " +
					"present_value(oa.offered_article_id), oa_part_of.alternative_no, m.name " +
					"ORDER BY COALESCE(a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'')||COALESCE(a.article_func_no, oa.article_no, ''),a.article_func_no)"
                    , new __Array(new __Usual[] {_oOccursIn.ID, oProject.Number, this.OfferedArticle.ID}),
                    false);
				if ((!oQuery.Success ? 1 : 0) != 0)
				{
					oQuery.Close();
					return false;
				}
				lCloseQuery = true;
			}
			nQuantity = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("quantity"));
			nQuantityOption = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("quantity_option"));
			nIndividualCount = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("individual_count"));

			// The status starts at 4, and the first matching test overrides it. Example:
			// order_count 2, consignation_count 2 and one received row give 10. Order_count 3,
			// consignation_count 1 and one received row give 11. With nothing received and two
			// ordered rows, the status is 5.
			this.StatusIndex = 4;
			nQuantityOrder = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("oocc_sum"));
			// Received_quantity is a count of rows here, so the test asks whether any receipt
			// exists. Equal zero counts with a receipt also give 10.
			if ((global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("order_count")) == global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("consignation_count"))) &&
			   global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("received_quantity")) > 0)
			{
				this.StatusIndex = 10;
			}
			else if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("consignation_count")) > 0 &&
			   global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("received_quantity")) > 0)
			{
				this.StatusIndex = 11;
			}
			else if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("oocc_count")) > 0)
			{
				this.StatusIndex = 5;
				// SubStatusIndex 1 marks that there are more agreement rows than ordered rows.
				// Example: aoc_count 3 against oocc_count 2.
				if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("aoc_count")) > global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("oocc_count")))
				{
					this.SubStatusIndex = 1;
				}
			}
			if (lCloseQuery)
			{
				oQuery.Close();
			}
			return true;
		}
		
		public virtual OfferedArticle OfferedArticle
		{
			get
			{
				return (OfferedArticle)this.oItem;
			}
		}
		
		public AgreementOccurrenceAccumulated(DBItem oItem, DBItem oOccursIn, Project oProject)
			: 
			base(oItem, oOccursIn, null, oProject)
		{
		}
		
		public virtual int QuantityOrder
		{
			
			get
			{
				return nQuantityOrder;
			}
			
			set
			{
				nQuantityOrder = value;
			}
		}
		
		/// <summary>
		/// Only deletion is written. Every row for this article within the agreement and its tender
		/// is removed in one statement; otherwise the method returns true and writes nothing.
		/// </summary>
		public override bool Save()
		{
            bool bReturn=true;
            if (this.IsDeleted)
            {
                OfferedArticle _oItem = (OfferedArticle)this.oItem;
                Agreement _oOccursIn = (Agreement)oOccursIn;
                SQLQuery oQuery = new SQLQuery(this.oProject.Connection,
                    "DELETE FROM agreement_occurrence WHERE offered_article_id=? " +
                    "AND tender_id=? AND agreement_id=?", new __Array(new __Usual[] {
                    _oItem.ID,
                    _oOccursIn.TenderId,
                    _oOccursIn.ID}));
                bReturn = oQuery.Success;
                oQuery.Close();
            }
            return bReturn;
		}
	}
	
	/// <summary>
	/// An accumulated entry that can be ticked for inclusion. It holds its room occurrences and
	/// belongs to a group of alternatives: one parent whose AlternativeChildren list the children,
	/// each child pointing back through AlternativeTo.
	/// </summary>
	public class AgreementOccurrenceAccumulatedToInclude : AgreementOccurrenceAccumulated
	{
		public AgreementOccurrenceAccumulatedToInclude(DBItem oItem, DBItem oOccursIn, Project oProject) : base(oItem, oOccursIn, oProject)
		{
		}


		
		protected bool lInclude;
		
		protected __Array aRoomOccurrences;
		
		protected AgreementOccurrenceAccumulatedToInclude oAlternativeTo;
		
		protected __Array aAlternativeChildren;
		
		public virtual void AddRoomOccurrence(AgreementOccurrenceForPurchase oAOR)
		{
			VulcanRTFuncs.Functions.AAdd(aRoomOccurrences, __Usual.op_Implicit(oAOR));
		}
		
		public virtual __Array AlternativeChildren
		{
			get
			{
				return aAlternativeChildren;
			}
		}
		
		public virtual AgreementOccurrenceAccumulatedToInclude AlternativeTo
		{
			get
			{
				return oAlternativeTo;
			}
			
			set
			{
				oAlternativeTo = value;
			}
		}
		
		public virtual void AppendAlternative(AgreementOccurrenceAccumulatedToInclude oAOA)
		{
			// The child array is created on first use. The link is then set in both directions, so
			// SetInclude can find the whole group from any member.
			if (VulcanRTFuncs.Functions.Empty(aAlternativeChildren))
			{
				aAlternativeChildren = new __Array(new __Usual[0]);
			}
			VulcanRTFuncs.Functions.AAdd(aAlternativeChildren, __Usual.op_Implicit(oAOA));
			oAOA.AlternativeTo = this;
		}
		
		/// <summary>
		/// Nothing is written unless this entry is included. Each included room occurrence then
		/// adds one INSERT ... SELECT that copies the quantities, owner and room from the tender
		/// and purchase occurrence with the same occurrence id, under this agreement and offered
		/// article.
		/// </summary>
		public override bool Save()
		{
			string cInsert = "";
			__Array aParameters = new __Array(new __Usual[0]);
			if ((!lInclude ? 1 : 0) != 0)
			{
				return true;
			}
			uint iLimit = VulcanRTFuncs.Functions.ALen(aRoomOccurrences);
			for (uint i = 1; i <= iLimit; i++)
			{
				AgreementOccurrenceForPurchase oAOR = ((AgreementOccurrenceForPurchase)__Usual.ToObject((aRoomOccurrences[i - 1])));
				if (oAOR.Include)
				{
					// Example: two included rooms give two statements and six parameters, sent
					// together as one query. With no included rooms, no query is run and the
					// result is true.
					cInsert += " " +
						"INSERT INTO agreement_occurrence " +
						"(occurrence_id, agreement_id, tender_id, quantity, quantity_option, room_id, offered_article_id, owner) " +
						" SELECT toc.occurrence_id,?,toc.tender_id, toc.quantity,toc.quantity_option, poc.room_id, ?, toc.owner " +
						"FROM tender_occurrence toc JOIN purchase_occurrence poc USING (occurrence_id) WHERE occurrence_id=?; ";
					// Parameters follow the three placeholders in order: agreement id, offered
					// article id, occurrence id.
					VulcanRTFuncs.Functions.AAdd(aParameters, (__Usual)((DBItem)oOccursIn).ID);
					VulcanRTFuncs.Functions.AAdd(aParameters, (__Usual)((DBItem)oItem).ID);
					VulcanRTFuncs.Functions.AAdd(aParameters, (__Usual)oAOR.ID);
				}
			}
			if (VulcanRTFuncs.Functions.Empty(cInsert))
			{
				return true;
			}
			SQLQuery oQuery = new SQLQuery(this.oProject.Connection, cInsert, aParameters, false);
			if ((!oQuery.Success ? 1 : 0) != 0)
			{
				oQuery.Close();
				return false;
			}
			oQuery.Close();
			return true;
		}
		
		public virtual bool Include
		{
			
			get
			{
				return lInclude;
			}
			
			// Each room occurrence is set through SetInclude(bool), which does not call back into
			// this entry. So this setter runs no alternative checks and cannot recurse.
			set
			{
				lInclude = value;
				uint iLimit = VulcanRTFuncs.Functions.ALen(aRoomOccurrences);
				for (uint i = 1; i <= iLimit; i++)
				{
					AgreementOccurrenceForPurchase oAOR = ((AgreementOccurrenceForPurchase)__Usual.ToObject((aRoomOccurrences[i - 1])));
					oAOR.SetInclude(value);
				}
			}
		}
		
		public virtual __Array RoomOccurrences
		{
			get
			{
				return aRoomOccurrences;
			}
		}
		
		/// <summary>
		/// Called by a room occurrence when its Include changes. Turning inclusion on first unticks
		/// the same room in every other included alternative of the group, then marks this entry as
		/// included.
		/// </summary>
		public virtual void SetInclude(bool l, AgreementOccurrenceForPurchase oAOFrom)
		{
			__Array aAOToMatch = new __Array();
			__Array aAORToMatch = new __Array();
			if (l)
			{
				if ((!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(AlternativeTo)) ? 1 : 0) != 0)
				{
					// The parent's child list is cloned before the parent is added to it, so the
					// parent's own AlternativeChildren array stays unchanged.
					aAOToMatch = VulcanRTFuncs.Functions.ACloneShallow(AlternativeTo.AlternativeChildren);
					VulcanRTFuncs.Functions.AAdd(aAOToMatch, __Usual.op_Implicit(AlternativeTo));
				}
				else
				{
					if ((!VulcanRTFuncs.Functions.Empty(AlternativeChildren) ? 1 : 0) != 0)
					{
						aAOToMatch = AlternativeChildren;
					}
				}
				uint iLimit = VulcanRTFuncs.Functions.ALen(aAOToMatch);
				for (uint j = 1; j <= iLimit; j++)
				{
					AgreementOccurrenceAccumulatedToInclude oAOA = (AgreementOccurrenceAccumulatedToInclude)__Usual.ToObject((aAOToMatch[j - 1]));
					if ((oAOA != this ? 1 : 0) != 0)
					{
						if ((oAOA.Include ? 1 : 0) != 0)
						{
							aAORToMatch = oAOA.RoomOccurrences;
							uint iAmount = VulcanRTFuncs.Functions.ALen(aAORToMatch);
							for (uint k = 1; k <= iAmount; k++)
							{
								AgreementOccurrenceForPurchase oAORToMatch = (AgreementOccurrenceForPurchase)__Usual.ToObject((aAORToMatch[k - 1]));
								// Unticking goes through the Include setter, which calls
								// SetInclude(false, ...) on that alternative. That call clears the
								// alternative's flag if none of its rooms is still included.
								// Example: room 7 is included under A and is then ticked under B;
								// A's room 7 is unticked, and A drops out if that was its only
								// room.
								if (oAORToMatch.Include && oAORToMatch.ID == oAOFrom.ID)
								{
									oAORToMatch.Include = false;
								}
							}
						}
					}
				}
				this.lInclude = true;
			}
			else if ((VulcanRTFuncs.Functions.AScan(aRoomOccurrences, 
				(Codeblock)new IncludedBlock()) == 0))
			{
				this.lInclude = false;
			}
		}
		
		/// <summary>
		/// Codeblock for AScan that is true for a room occurrence whose Include is set.
		/// </summary>
		private sealed class IncludedBlock : Codeblock
		{
			internal IncludedBlock()
				: 
				base(1)
			{
			}
			
			public override __Usual Eval(params __Usual[] aArgs)
			{
				__Usual x = Codeblock._BlockArg(aArgs, 0);
				return (((AgreementOccurrenceForPurchase)__Usual.ToObject(x)).Include == true);
			}
		}
	}
	
	/// <summary>
	/// A room-level agreement occurrence whose oItem is cast to the accumulated include entry, and
	/// whose Include setter reports each change to that entry.
	/// </summary>
	public class AgreementOccurrenceForPurchase : AgreementOccurrence
	{
		public AgreementOccurrenceForPurchase(DBItem oItem, DBItem oOccursIn, Project oProject, Vo.Library.SQLQuery oQuery) : base(__Usual.op_Implicit(oItem), __Usual.op_Implicit(oOccursIn), __Usual.op_Implicit(oProject), __Usual.op_Implicit(oQuery), null)
		{
		}


		
		protected bool lInclude;

		
		public virtual bool Include
		{
			
			get
			{
				return lInclude;
			}
			
			set
			{
				lInclude = value;
                // The entry's SetInclude may untick rooms in other alternatives, but it does not
                // reset this room's flag.
                AgreementOccurrenceAccumulatedToInclude oAOA = (AgreementOccurrenceAccumulatedToInclude)oItem;
				oAOA.SetInclude(value, this);
			}
		}
		
		/// <summary>
		/// Den interna metoden används för att sätta 
		/// rumoccurence utan att alla dess närliggande arimoccurences
		/// kollas.
		/// </summary>        
		/// <param name="l">Huruvida rumoccurence ska användas eller inte</param>
		public virtual void SetInclude(bool l)
		{
			lInclude = l;
		}
	}
	
	/// <summary>
	/// Field data stored in agreement_data and keyed by tender id and agreement id.
	/// </summary>
	public class DynamicAgreementFieldData : DynamicFieldData
	{
		
		/// <summary>
		/// When built from a query row, the project's TenderWindowCache is also passed to the base.
		/// </summary>
		public DynamicAgreementFieldData(SQLQuery oQuery, Project oProject, DBItem oItem)
			: 
			base(oQuery, oProject, oItem, oProject.TenderWindowCache)
		{
		}
		
		public DynamicAgreementFieldData(FieldCache oFC, Project oProject, DBItem oItem)
			: 
			base(oFC, oProject, oItem)
		{
			
		}
		
		public override void InitializeSettings(DBItem oItem)
		{
			// An item that fails the agreement check leaves the settings unchanged.
			if ((!_CheckItem(oItem, new __Symbol("AGREEMENT")) ? 1 : 0) != 0)
			{
				return;
			}
			Agreement oAgreement = (Agreement)oItem;
			// Key column names and key values are paired by position and match the WHERE clause
			// used by AgreementFieldDataManager.Get.
			this.aIdParams = new __Array(new __Usual[] {
				"tender_id",
                 "agreement_id"});
			this.aIdValues = new __Array(new __Usual[] {
				oAgreement.TenderId,
                 oAgreement.ID});
			this.cDataTable = "agreement_data";
		}
		
	}
}
