/*
 * Sums an offered article's occurrences within one order and derives a status from the totals.
 * Load either reads a row the caller passes in or runs its own grouped query over
 * purchase_occurrence for the order and offered article. It then sets the quantity, the counts and
 * StatusIndex. Save acts only on a deleted object, removing that article's order_occurrence rows
 * for the order. The offered article comes from the item and the order from the occurs-in object.
 */
using VulcanRTFuncs;
using Vulcan;

using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using Library;
using Torvoza.Galtenix.SQL;
using Domain;




namespace Torvoza.Galtenix.Classes
{
	public class OrderOccurrenceAccumulated : PurchaseOccurrenceAccumulated
	{
		/// <summary>
		/// Per-article totals filled by Load: the individual count, the ordered count and the
		/// consignation count.
		/// </summary>
		protected int nIndividualCount;
		protected int nEquipmentOrdered;
		protected int nEquipmentConsignation;

		public OrderOccurrenceAccumulated(DBItem oItem, DBItem oOccursIn, Project oProject)
			: base(oItem, oOccursIn, null, oProject)
		{
		}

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

		#region Methods

		public override bool Load(Vo.Library.SQLQuery oQuery)
		{
			// Set only when Load opens its own query, so a query passed in by the caller is left
			// open for the caller.
			bool lCloseQuery = false;

			// If oQuery is not sent..
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQuery)))
			{
				// Get the article information.

						Order oOrder = (Order)oOccursIn;

						// Parameters fill in order: the order ID and project number go to
						// purchase_occurrence, and the offered article ID goes to the WHERE
						// clause. The sum and count columns add up the occurrences across all the
						// grouped columns.
						oQuery = new Vo.Library.SQLQuery(oProject.Connection,
					// NATURAL JOIN gir feil ved like kolonner som ikke er i bruk i nye sql.
					"SELECT a.article_func_no, a.bim_id, "+
					" ta.price AS ta_price, "+
					"ta.name AS ta_name, "+
					"ta.lifetime, "+
					"ta.lifetime_comment, " +
"ta.note, "+
"ta.progress_comment, "+
"ta.conclusion , "+
					"ta.article_id as ta_article_id, "+
					"sum(p.net_quantity) AS quantity, " +
					"oa.offered_article_id, oa.supplier_id, oa.manufacturer_id, oa.tender_id, oa.article_id, oa.price as oa_price, oa.currency, oa.article_no, " +
					"oa.article_name, oa.article_model, oa.fabricate, "+
					"oa.comment AS offered_comment, oa.evaluation, oa.alternative_to, oa.alternative_no, "+
					"oa.oa_status, oa.part_of, a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no, " +
					"evaluation_sum(oa.offered_article_id) AS evaluation_sum, m.name as manufacturer_name, "+
					"offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections, "+
					"value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price, " +
                    "present_value(oa.offered_article_id) AS present_value "+

					" ,sum(addition_order_quantity) as addition_order_quantity, " +
					"sum(p.individual_count) AS individual_count, " +
					"sum(p.order_count) AS order_count, " +
					"sum(p.consignation_count) AS consignation_count, " +
					"count(received_quantity) AS received_count, " +
					"count(received_quantity) AS received_quantity "+

					"FROM purchase_occurrence('order',?,?) p "+
					"JOIN offered_article oa USING (offered_article_id) "+
					"LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id) "+
					"LEFT JOIN supplier m ON (m.supplier_id=oa.manufacturer_id) "+
					"LEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id) " +
					"LEFT JOIN article a ON a.article_id=p.article_id " +
					"LEFT JOIN tender_article ta ON p.article_id = ta.article_id " +
					"AND p.tender_id = ta.tender_id " +
					"WHERE oa.offered_article_id =? " +
					"GROUP BY a.article_func_no, a.bim_id, " +
					"ta.price, ta.name, ta.lifetime, ta.lifetime_comment,ta.note,ta.progress_comment, " +
					"ta.conclusion ,ta.article_id, oa.offered_article_id, oa.supplier_id, oa.manufacturer_id, " +
					"oa.tender_id, oa.article_id, oa.price, oa.currency, oa.article_no, oa.article_name, " +
					"oa.article_model, oa.fabricate, oa.comment, oa.evaluation, oa.alternative_to, " +
					"oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no, " +
					"offered_article_price_correction(oa.offered_article_id), value_to_base_currency(oa.price, oa.currency), "+
					"present_value(oa.offered_article_id), "+
					"oa_part_of.alternative_no, m.name ORDER BY COALESCE(a_part_of.article_func_no||COALESCE(a.article_func_no, oa.article_no, '/'),a.article_func_no) ",
					new Vulcan.__Array(new Vulcan.__Usual[] { oOrder.ID, oProject.Number, this.OfferedArticle.ID }));

				// On failure the query is closed here, because the close at the end is never
				// reached.
				if (!oQuery.Success)
				{
					oQuery.Close();
					return false;
				}
				lCloseQuery = true;
			}

			// These values come from the current row, whether the query was passed in or opened
			// above.
			nQuantity = oQuery.FieldGetByName("quantity").FromDBToInt();
			nIndividualCount = oQuery.FieldGetByName("individual_count").FromDBToInt();
			nEquipmentOrdered = oQuery.FieldGetByName("order_count").FromDBToInt();
			nEquipmentConsignation = oQuery.FieldGetByName("consignation_count").FromDBToInt();

			// It is not enough to look at counting only, when delivering directly
			// to consignation. We have to look at the difference between 
			// ordered and on consignation.
			if ((nEquipmentOrdered == nEquipmentConsignation) &&
				oQuery.FieldGetByName("received_quantity").FromDBToInt() > 0)
			{
				// received_quantity is the SQL count of non-null received values, so a single
				// received row makes it positive; with equal ordered and consignation counts that
				// gives 10.
				this.StatusIndex = 10;
			}
			else
			{
				// Example: ordered 4, consignation 4 and received 1 gives 10; ordered 4,
				// consignation 2 and received 1 gives 11; any row with received 0 gives 5.
				if (
					oQuery.FieldGetByName("received_quantity").FromDBToInt() > 0 &&
					nEquipmentConsignation > 0
					)
				{
					this.StatusIndex = 11;
				}
				else
				{
					this.StatusIndex = 5;
				}
			}


			// Only a query that this method opened is closed.
			if (lCloseQuery)
			{
				oQuery.Close();
			}

			return true;
		}

		#endregion Methods

		public virtual OfferedArticle OfferedArticle
		{
			get
			{
				return (OfferedArticle)oItem;
			}
		}

		/// <summary>
		/// When IsDeleted is not set, nothing is written and the method returns true. The delete
		/// removes this order's order_occurrence rows whose occurrence IDs belong to agreement
		/// occurrences of this article in the order's tender and agreement.
		/// </summary>
		public override bool Save()
		{
			bool lRet;

			if (this.IsDeleted)
			{
				// Delete the rows for this offered article
				Vo.Library.SQLQuery oQueryDelete;
				OfferedArticle oOfferedArticle = oItem as OfferedArticle;
				Order oOrder = oOccursIn as Order;

				oQueryDelete = new Vo.Library.SQLQuery(oProject.Connection,
					"DELETE FROM order_occurrence WHERE occurrence_id IN (SELECT occurrence_id FROM agreement_occurrence " +
					"WHERE offered_article_id=? AND tender_id=? AND agreement_id=?) AND order_id=?",
				new Vulcan.__Array(new Vulcan.__Usual[] { oOfferedArticle.ID, oOrder.TenderId,
					oOrder.AgreementId, oOrder.ID }));

				lRet = oQueryDelete.Success;
				oQueryDelete.Close();
			}
			else
			{
				lRet = true;
			}

			return lRet;
		}
	}
}
