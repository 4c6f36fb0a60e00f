using Vo.Library;
using Vulcan;
using Xunit;

namespace Galtenix.Tests.Vulcan
{
	// Job D19 (procurement): the VO list selectors (061's ListSelectorDialog under 060's supplier picker and the
	// evaluation-matrix copy dialog) list a query's rows and hand back what the user ticked or selected, on the
	// program's SQLQuery over the server of GALTENIX_TEST_PG.
	public class ListSelectorDialogTests
	{
		private const string Suppliers =
			"SELECT * FROM (VALUES (1, 'Acme', true), (2, 'Bolt', false), (3, 'Core', true)) s(supplier_id, name, checked) ORDER BY supplier_id";

		private static ListSelectorDialog Selector(Torvoza.Galtenix.SQL.cSQLConnection connection, bool checkBoxes)
		{
			var dialog = new ListSelectorDialog(__Usual._NIL, __Usual._NIL, 300, 400);
			dialog.ListViewColumFields = new __Array(new __Usual[] { "name", "supplier_id" });
			dialog.ListViewColumNames = new __Array(new __Usual[] { "Name", "" });
			dialog.ListViewColumWidth = new __Array(new __Usual[] { 30, 0 });
			if (checkBoxes)
			{
				dialog.CheckBoxes = true;
				dialog.CheckBoxValueField = "checked";
			}
			dialog.BuildListView();
			var query = new SQLQuery(connection, Suppliers, new __Array(), false);
			Assert.True(query.Success);
			dialog.FillListView(query);
			query.Close();
			return dialog;
		}

		[Fact]
		public void Ticked_rows_or_the_selected_row_come_back_on_OK()
		{
			var connection = Galtenix.Tests.Core.SqlQueryTests.Connect();
			try
			{
				// Check boxes: the rows come ticked from the query's flag column, OK returns the ticked rows.
				var dialog = Selector(connection, true);
				Assert.Equal(3, dialog.ListView.ItemCount);
				var bolt = (global::Vulcan.VO.ListViewItem)dialog.ListView.GetItemAttributes(2).ToObject();
				bolt.Checked = true;
				var core = (global::Vulcan.VO.ListViewItem)dialog.ListView.GetItemAttributes(3).ToObject();
				core.Checked = false;
				dialog.OKButton();
				Assert.Equal(1, (int)dialog.Result);
				Assert.Equal(new[] { "1", "2" }, global::Library.Functions.VoArray2StringArray(dialog.GetSelectedValues(new __Symbol("SUPPLIER_ID"))));
				Assert.Equal("Acme, Bolt", dialog.GetSelectedValuesString(new __Symbol("NAME")));
				Assert.Equal("Acme, Bolt", dialog.GetSelectedItemsString(false));

				// One row: the first row is selected after filling; OK with no row selected keeps the dialog open.
				dialog = Selector(connection, false);
				dialog.ListView.DeselectAll();
				dialog.OKButton();
				Assert.Equal(0, (int)dialog.Result);
				dialog.ListView.SelectItem(3);
				dialog.OKButton();
				Assert.Equal(1, (int)dialog.Result);
				Assert.Equal("3", (string)dialog.GetSelectedItem.GetValue(new __Symbol("SUPPLIER_ID")));
			}
			finally
			{
				connection.Close();
			}
		}
	}
}
