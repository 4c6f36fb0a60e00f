/*
 * Loads and deletes the summed view of one offered article within one addition order. Load reads a
 * quantity and three counts from a query row, then turns those counts into a StatusIndex. The row
 * either comes from the caller or from a query Load builds itself, filtered by the order's tender,
 * agreement and id plus the offered article id. Save acts only when the object is deleted,
 * removing every matching addition_order_occurrence row at once. oItem is always treated as an
 * OfferedArticle and oOccursIn as an order.
 */
using Library;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Torvoza.Galtenix.Library;
using Vo.Library;

namespace Torvoza.Galtenix.Classes
{
    public class AdditionOrderOccurrenceAccumulated : OrderOccurrenceAccumulated
    {
        public AdditionOrderOccurrenceAccumulated(DBItem oItem, DBItem oOccursIn, Project oProject) : base(oItem, oOccursIn, oProject)
        {
        }


        public override bool Load(SQLQuery oQuery)
        {
			// Records whether the query was opened here, so only a self-built query is closed and
			// a caller's query stays open for its further rows.
			bool lSelfMade = false;

			// An empty query means no caller row was supplied, so a single-row query is built for
			// this article and order.
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQuery)))
			{
				var additionOrder = (AdditionOrder) oOccursIn;

                // Quantity is summed over all matching occurrence rows. consignation_count counts
                // individual articles on any addition occurrence of this offered article in the
                // tender. order_count counts this order's occurrence rows joined to their
                // individuals, at least one per occurrence. received_count counts consignation
                // equipment in this order.
                oQuery = new SQLQuery(oProject.Connection, "SELECT " +
                    "a.article_func_no,  " +
					"ta.price AS ta_price, ta.name AS ta_name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion , ta.article_id AS ta_article_id, " +
                    "sum(ooc.quantity) AS quantity, " +
                    "oa.offered_article_id, oa.supplier_id, oa.manufacturer_id, oa.tender_id, oa.article_id, oa.price as oa_price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment AS offered_comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no, " +
                    "evaluation_sum(oa.offered_article_id) AS evaluation_sum, m.name as manufacturer_name, " +
                    " offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections, " +
                    "value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price, " +
                    "present_value(oa.offered_article_id) AS present_value " +
					
					", (SELECT count(*) FROM article_individual ai, addition_order_occurrence poo WHERE ai.occurrence_id=poo.occurrence_id AND "+
                        " ai.tender_id=oa.tender_id AND poo.offered_article_id=oa.offered_article_id) AS consignation_count " +
					"	, (SELECT count(*)  " +
					"	FROM  addition_order_occurrence sub_ooc " +
					"	LEFT JOIN article_individual ai USING (occurrence_id) " +
					"	 " +
					"	WHERE offered_article_id=oa.offered_article_id AND order_id=ooc.order_id " +
					"	) AS order_count, " +
					"	(SELECT count(*)  " +
					"	FROM consignation_equipment ce JOIN addition_order_occurrence sub_ooc USING (occurrence_id) " +
					"	WHERE offered_article_id=oa.offered_article_id AND order_id=ooc.order_id " +
					"	) AS received_count " +

                    "FROM addition_order_occurrence ooc JOIN purchase_occurrence p USING (occurrence_id) " +
                    "JOIN offered_article oa ON ooc.offered_article_id=oa.offered_article_id " +
                    "LEFT JOIN article a ON a.article_id=p.article_id " +
                    "LEFT JOIN tender_article ta ON p.article_id = ta.article_id AND p.article_tender_id = ta.tender_id " +
                    "LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id) " +
					"LEFT JOIN supplier m ON (m.supplier_id=oa.manufacturer_id) " +
                    "LEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id) " +
					"WHERE ooc.tender_id=? AND ooc.agreement_id=? AND ooc.order_id=?  AND oa.offered_article_id =? " +
                    "GROUP BY a.article_func_no, ooc.order_id, " +
                    " ta.price, ta.name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion , ta.article_id, " +
                    "oa.offered_article_id, oa.supplier_id, oa.manufacturer_id, oa.tender_id, oa.article_id, oa.price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no, offered_article_price_correction(oa.offered_article_id), value_to_base_currency(oa.price, oa.currency), present_value(oa.offered_article_id), oa_part_of.alternative_no, m.name " +
                    "ORDER BY a.article_func_no",
					new __Array(
						additionOrder.TenderId,
						additionOrder.AgreementId,
						additionOrder.ID,
						this.OfferedArticle.ID));
				// On failure the query is closed and Load returns false before any field is
				// touched.
				if (!oQuery.Success)
				{
					oQuery.Close();
					return false;
				}
				lSelfMade = true;
			}

			// Values go through FromDBToInt and are read by column name, so a caller's row works
			// as long as it carries these four columns.
			nQuantity = Functions.FromDBToInt(oQuery.FieldGetByName("quantity"));
			nIndividualCount = Functions.FromDBToInt(oQuery.FieldGetByName("consignation_count"));
			nEquipmentOrdered = Functions.FromDBToInt(oQuery.FieldGetByName("order_count"));
			nEquipmentConsignation = Functions.FromDBToInt(oQuery.FieldGetByName("received_count"));

			// Example: ordered 3, individuals 3, received 2 gives 10; ordered 3, individuals 2,
			// received 1 gives 11; nothing received gives 5 whatever the other counts.
			if (nEquipmentOrdered == nIndividualCount && nEquipmentConsignation > 0)
				StatusIndex = 10;
			else if (nIndividualCount > 0 && nEquipmentConsignation > 0)
				StatusIndex = 11;
			else
				StatusIndex = 5;
	
			if (lSelfMade)
				oQuery.Close();

            return true;
        }

        /// <summary>
        /// Casts oItem directly, so the object must be built with an OfferedArticle as its item.
        /// </summary>
        public override OfferedArticle OfferedArticle
        {
            get
            {
                return (OfferedArticle)oItem;
            }

        }

        public override bool Save()
        {
			// Anything other than a deletion is a no-op that reports success.
			if (IsDeleted)
			{
				var oOffAr = (OfferedArticle) oItem;
				var order = (Order) oOccursIn;

				// Deleting by article plus the order's tender, agreement and id removes every
				// occurrence row that Load summed into this object.
				var query = new SQLQuery(oProject.Connection,
					"DELETE FROM addition_order_occurrence " +
					"WHERE " +
					"offered_article_id=? AND tender_id=? AND agreement_id=? AND order_id=?",
					new __Array(
						oOffAr.ID,
						order.TenderId,
						order.AgreementId,
						order.ID));
				var success = query.Success;
				query.Close();
				return success;
            }
            return true;
        }
    }
}
