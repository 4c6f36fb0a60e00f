/*
 * Fills a list with a supplier's agreements, together with the tender number and name of each,
 * from one query.
 */
using Vulcan;
using Vulcan.VO;

public class SupplierAgreementsListWindow : ListWindow
	{
		protected Torvoza.Galtenix.Classes.Project oProject;

		public override bool Load(Torvoza.Galtenix.Classes.Supplier oSupplier, bool lForceReload)
		{

			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSupplier)))
			{
				SQLQuery oQuery;

				// The supplier id is bound to the "?" placeholder. The query is closed once the
				// rows are in the list. An empty supplier returns false and leaves the list
				// unchanged.
				oQuery = new SQLQuery(__Usual.op_Implicit(oProject.Connection), "SELECT tender_no, t.name as tender_name, a.agreement_date as agreement_date, a.no as agreement_no, a.name as agreement_name FROM agreement a JOIN tender t USING (tender_id) WHERE a.supplier_id=?", new __Array(new __Usual[] { oSupplier.ID }), oProject.Debug, false);
				this.FillListView(__Usual.op_Implicit(oQuery));
				oQuery.Close();
				return true;
			}

			return false;
		}

	}
