/*
 * Rebuilds the list from a factory by running its SQL query with its extra parameters on the
 * project's connection. One item is created per result row, and the rebuilt aItems is then passed
 * to the base list refresh.
 */
using System.Linq;
using Vulcan;
using Vulcan.VO;
using System.Windows.Forms;
using global::Torvoza.Galtenix.Library;
using global::Torvoza.Galtenix.Classes;
using Vo.Library;
using Functions = VulcanRTFuncs.Functions;

#region DEFINEs

#endregion

namespace Vo.ProjectLibrary
{
	public class LevelItemListWindow : DBRecordListWindow
	{
		public LevelItemListWindow(params Vulcan.__Usual[] args) : base(args) { }

		protected LevelItemFactory	oFactory;

		public override void RefreshListView(params __Usual[] args)
		{
			SQLQuery oSQLQuery;
			if (Functions.Empty(__Usual.op_Implicit(oFactory)))
				return;

			oSQLQuery = new SQLQuery(((ProjectBase)oProject).Connection, oFactory.Query, oFactory.ExtraParams, false);
			// With no factory or a failed query, aItems keeps its old contents and the base
			// refresh is skipped.
			if (!oSQLQuery.Success) {
				oSQLQuery.Close();
				return;
			}

			aItems = new Vulcan.__Array();
			while (!oSQLQuery.EOF) {
				Functions.AAdd(aItems, __Usual.op_Implicit(oFactory.Create(oSQLQuery, oProject)));
				oSQLQuery.Skip(1);
			}
			oSQLQuery.Close();

			base.RefreshListView();

			return;
		}
	}
}
