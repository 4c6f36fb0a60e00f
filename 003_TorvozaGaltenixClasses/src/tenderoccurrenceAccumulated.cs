/*
 * A summed view of one tender article's occurrences within a tender. Load fills quantity, option
 * quantity and a status index, either from a supplied row or from its own aggregate query over
 * purchase_occurrence('tender', ...). Save acts only on deletion, and Responsibility and
 * BudgetGroup fall back to "-" when planned article data is missing.
 */
using Vulcan;
using Domain;
using Library;
using Vo.Library;

namespace Torvoza.Galtenix.Classes
{
	public class TenderOccurrenceAccumulated : PurchaseOccurrenceAccumulated
	{
		protected int nQuantityOption;

		
		public TenderOccurrenceAccumulated(DBItem oItem, DBItem oOccursIn, Project oProject)
			: base(oItem, oOccursIn, null, oProject)
		{
		}

		
		public virtual string Responsibility
		{
			get 
			{
				// The checks run left to right and stop at the first empty link, so a missing
				// tender article or planned article returns "-" without dereferencing further.
				if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.TenderArticle)) || VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.TenderArticle.PlannedArticle)) || VulcanRTFuncs.Functions.Empty(this.TenderArticle.PlannedArticle.Responsibility))
				{
					return "-";
				}

				return this.TenderArticle.PlannedArticle.Responsibility;
			}
		}

		
		public virtual string BudgetGroup
		{
			get 
			{
				if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.TenderArticle)) || VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.TenderArticle.PlannedArticle)) || VulcanRTFuncs.Functions.Empty(this.TenderArticle.PlannedArticle.BudgetGroup))
				{
					return "-";
				}

				return this.TenderArticle.PlannedArticle.BudgetGroup;
			}
		}

		public override bool Save()
		{
			if (IsDeleted)
			{
				// Deletion is by article id and tender id, so all occurrence rows of this article
				// in the tender are removed, not just one row.
				SQLQuery oQuery = new SQLQuery(oProject.Connection, "DELETE FROM purchase_occurrence WHERE article_id=? AND article_tender_id=?", new __Array(new __Usual[] { this.TenderArticle.ID, oOccursIn.ID }));
				bool lSuccess = oQuery.Success;
				oQuery.Close();
				return lSuccess;
			}

			// Only deletion is written; accumulated items that are not deleted report success
			// without touching the database.
			return true;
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
			bool lEmpty = false;

			// With no row supplied, the item runs its own query for this article in the occurring
			// tender, binding tender id, project number and article id in that order; lEmpty
			// records that this method created the query and must close it.
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQuery)))
			{
				Tender oTender = (Tender)oOccursIn;
				oQuery = new SQLQuery(oProject.Connection, "SELECT a.article_id, a.article_func_no, a.bim_id, sum(tender_quantity) AS quantity, sum(tender_quantity_option) AS quantity_option,  ta.price AS ta_price, ta.name AS ta_name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion " +
								 ", count(oa.article_id) AS oa_count, count(addition_order_quantity) as aoocc_count, count(ordered_quantity) as oocc_count, count(agreement_quantity) as aoc_count, count(tender_quantity) as toc_count " +
								 " , sum(ps.order_count) as order_count, sum(ps.consignation_count) as consignation_count, count(received_quantity) as received_quantity " +
								 "FROM purchase_occurrence('tender',?,?) ps " +
								 " LEFT JOIN (SELECT DISTINCT article_id, tender_id FROM offered_article) as oa ON (ps.article_id=oa.article_id AND oa.tender_id=ps.tender_id) " +
								 " , article a, tender_article ta " +
								 " WHERE a.article_id=ps.article_id AND ps.article_id = ta.article_id AND ps.tender_id = ta.tender_id " +
								 " AND ta.article_id = ? " +
								 " GROUP BY a.article_id, a.article_func_no, a.bim_id, " +
								 " ta.price, ta.name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion " +
								 " ORDER BY a.article_func_no",
								 new __Array(new __Usual[] { oTender.ID, oProject.Number, this.TenderArticle.ID }), false);

				// The query is closed here because the close at the end is skipped on this path.
				if (!oQuery.Success)
				{
					oQuery.Close();
					return false;
				}

				lEmpty = true;

			}
			
			nQuantity = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("quantity"));
			nQuantityOption = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("quantity_option"));

			// The status starts at 2, and the first matching branch below overrides it.
			StatusIndex = 2;
			// Example: order_count 3, consignation_count 3 and received_quantity 1 give 10, while
			// order_count 4 with the same other values fails this test and gets 11 because
			// consignation_count is above zero. With received_quantity 0, both of the first two
			// branches are skipped.
			if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("order_count")) == global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("consignation_count")) && global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("received_quantity")) > 0)
			{
				StatusIndex = 10;
			}
			else if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("consignation_count")) > 0 && global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("received_quantity")) > 0)
			{
				StatusIndex = 11;
			}
			else if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("oocc_count")) > 0) // Order created 
			{
				StatusIndex = 5;
				// SubStatusIndex becomes 1 when there are more tender or agreement quantities than
				// ordered ones, e.g. toc_count 5 against oocc_count 3; otherwise it keeps its
				// existing value.
				if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("toc_count")) > global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("oocc_count")) || global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("aoc_count")) > global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("oocc_count")))
				{
					SubStatusIndex = 1;
				}
			}
			else if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("aoc_count")) > 0) // Agreement occurred
			{
				StatusIndex = 4;
				if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("toc_count")) > global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("aoc_count")))
				{
					SubStatusIndex = 1;
				}
			}
			else if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("oa_count")) > 0) // Offered article
			{
				StatusIndex = 3;
			}

			// A query passed in by the caller stays open; only the one created here is closed.
			if (lEmpty)
			{
				oQuery.Close();
			}
			
			return true;
		}

		public virtual TenderArticle TenderArticle
		{
			get
			{
				return (TenderArticle)oItem;
			}
		}
	}
}
