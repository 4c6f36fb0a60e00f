/*
 * Models an addition order: an Order that also has a row in tender_addition_order linking it to
 * its agreement and tender. Both constructors point the base class at the
 * addition_order_occurrence relation. ConsignationOccurrences and Value run a fresh query on each
 * read. Save writes the link row only after the base order has been saved.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Vo.Library;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.SQL;
using Languages;
using VulcanRTFuncs;


namespace Torvoza.Galtenix.Classes
{
	using Language = Languages.Language;
  public partial class AdditionOrder: Order {
      public AdditionOrder(int nId, string cNo, string cName, int nAgreementId, int nTenderId, Project oProject) : base(nId, cNo, cName, nAgreementId, nTenderId, oProject)
      {
          cOccurrenceRelation = "addition_order_occurrence";
      }

      [Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "cNo", "cName", "nAgreementId", "nTenderId", "oProject" })]
      public AdditionOrder(params __Usual[] a) : base(a)
      {
          cOccurrenceRelation = "addition_order_occurrence";
      }



		public override Vulcan.__Array ConsignationOccurrences
		{
			get
			{
				var oCArr = new __Array();

				var consignationManager = (ConsignationManager)oProject.ConsignationManager;
				// The ConsignationManager's accumulated query takes this order's id as its only
				// parameter. A failed query yields null rather than an empty array.
				SQLQuery oQ = new SQLQuery(oProject.Connection, consignationManager.AdditionOrderAccumulatedQuery, new __Array(new __Usual[] { nID }));

				if (!oQ.Success)
				{
					oQ.Close();
					return null;
				}

				oCArr = consignationManager.BuildAccumulated(oQ, this);

				oQ.Close();

				return oCArr;
			}
		}

		public override String StrId {
			get { return "ADDITIONORDER" + nID;}
		}
		public override String TypeText {
			get { return Language.GetLang("LANG_ADDTION_ORDER");}
		}

		public override Boolean Save() {
			if (lNew) {
				if (base.Save()) {
					// The insert uses nParentID as the agreement id. If it fails, lNew is put back
					// to true so the next Save takes this insert path again.
					SQLQuery oQ = new SQLQuery(oProject.Connection, "INSERT INTO tender_addition_order (order_id, agreement_id, tender_id) VALUES (?,?,?)", new __Array(new __Usual[] {nID,nParentID,nTenderID}));
					if (!oQ.Success) {
					  lNew = true;
					  oQ.Close();
					  return false;
					}
					oQ.Close();
					return true;
				}
				return false;
			}
			// An existing order only goes to the database when it is deleted or changed. Otherwise
			// Save reports success without running a query.
			if (lDeleted||lHasChanged) {
				return base.Save();
			}
			return true;
		}

		public override int TreeImageIndex {
			get { return 8; }
		}

    public override Vulcan.__VOFloat Value
    {
      get
      {
        // Sums price, converted to the base currency, times addition_order_quantity over the
        // order's purchase occurrences. For example, rows (10, qty 3) and (5, qty 2) give 40. If
        // the query fails, the default-constructed value is returned.
        SQLQuery oQuery = new SQLQuery(oProject.Connection, "select sum(value_to_base_currency(oa.price, oa.currency)*po.addition_order_quantity) FROM purchase_occurrence('order',?,?) po JOIN offered_article oa USING (offered_article_id)", new __Array(new __Usual[] { nID, oProject.Number }), false);
        __VOFloat nAmount = new __VOFloat();
        if (oQuery.Success) {
          nAmount = global::Library.Functions.FromDBToFloat(oQuery.FieldGet(1));
        }
        oQuery.Close();
        return nAmount;
      }
    }

  }
}
