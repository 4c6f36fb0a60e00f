#region Using Directives

using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using static VulcanRTFuncs.Functions;

using VulcanRTFuncs;
#endregion

namespace Vo.ProjectLibrary
{
	public class SupplierAgreementsListWindow : Vo.Library.ListWindow
	{

		protected Torvoza.Galtenix.Classes.Project oProject;

		#region METHODS

		/// <summary>
		/// Returns false without querying when no supplier is given. The query is closed once the
		/// list has been filled.
		/// </summary>
		public virtual bool Load(Torvoza.Galtenix.Classes.Supplier oSupplier, bool lForceReload)
		{
			Vo.Library.SQLQuery oQuery;

			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSupplier)))
			{
				return false;
			}
			oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT tender_no, t.name as tender_name, a.agreement_date as agreement_date, a.no as agreement_no, a.name as agreement_name FROM agreement a JOIN tender t USING (tender_id) WHERE a.supplier_id=?", new __Array(new __Usual[] { (__Usual)oSupplier.ID }), (__Usual)false);
			FillListView(__Usual.op_Implicit(oQuery));
			oQuery.Close();
			return true;
		}

		#endregion METHODS

	}

}
