/*
 * Drives the VO ListWindow and ListSelectorDialog through their build-then-fill sequence on rows
 * from a live SQLQuery and checks what the list view then holds. Each list is set up by parallel
 * arrays of column fields, captions and widths (and, for ListWindow, column types) before
 * BuildListView, and FillListView then takes an open query, which is closed only after filling.
 * The selector test ticks, unticks or selects rows and presses OK, then reads back Result and the
 * selected values. Every test opens its own connection and closes it in a finally block.
 */
using Vo.Library;
using Vulcan;
using Xunit;

namespace Galtenix.Tests.Vulcan
{
	// The VO client's lists (061's ListWindow under the procurement, consignation and TDB list windows;
	// its ListSelectorDialog under 060's supplier picker and the evaluation-matrix copy dialog) on the program's
	// SQLQuery over the server of GALTENIX_TEST_PG.
	public class VoListTests
	{
		/// <summary>
		/// Three inline rows, so no table is needed; the checked column starts Acme and Core ticked
		/// and Bolt not, and ORDER BY keeps list positions 1 to 3 equal to supplier ids 1 to 3,
		/// which the selector test relies on when it fetches items by position.
		/// </summary>
		private const string Suppliers =
			"SELECT * FROM (VALUES (1, 'Acme', true), (2, 'Bolt', false), (3, 'Core', true)) s(supplier_id, name, checked) ORDER BY supplier_id";

		/// <summary>
		/// Builds a filled selector in the needed order: columns, optional check-box settings,
		/// BuildListView, then FillListView on the query, which is closed before the dialog is
		/// returned.
		/// </summary>
		private static ListSelectorDialog Selector(Torvoza.Galtenix.SQL.cSQLConnection connection, bool checkBoxes)
		{
			var dialog = new ListSelectorDialog(__Usual._NIL, __Usual._NIL, 300, 400);
			// The three arrays match by index; supplier_id is carried in each item under an empty
			// caption and zero width, so GetSelectedValues can still read it by symbol.
			dialog.ListViewColumFields = new __Array(new __Usual[] { "name", "supplier_id" });
			dialog.ListViewColumNames = new __Array(new __Usual[] { "Name", "" });
			dialog.ListViewColumWidth = new __Array(new __Usual[] { 30, 0 });
			if (checkBoxes)
			{
				dialog.CheckBoxes = true;
				// The field whose value sets each row's initial tick when the list is filled.
				dialog.CheckBoxValueField = "checked";
			}
			dialog.BuildListView();
			var query = new SQLQuery(connection, Suppliers, new __Array(), false);
			// Stops the test here if the query did not run, before FillListView is given it.
			Assert.True(query.Success);
			dialog.FillListView(query);
			query.Close();
			return dialog;
		}

		[Fact]
		public void A_list_window_shows_prices_yes_no_and_one_line_text_and_sorts_numbers_as_numbers()
		{
			var connection = Galtenix.Tests.Core.SqlQueryTests.Connect();
			try
			{
				var window = new ListWindow(__Usual._NIL);
				window.ListViewColumFields = new __Array(new __Usual[] { "name", "price", "active", "note" });
				window.ListViewColumNames = new __Array(new __Usual[] { "Name", "Price", "Active", "Note" });
				window.ListViewColumWidth = new __Array(new __Usual[] { 10, 10, 5, 20 });
				// Column types pick the formatting checked below: Price for the amount, L for the
				// boolean, C for plain text.
				window.ListViewColumType = new __Array(new __Usual[] { "C", "Price", "L", "C" });
				window.BuildListView();
				// Row one has a price that needs rounding and a note with CR LF inside; row two
				// has a NULL price and a false flag, covering the empty and no cases.
				var query = new SQLQuery(connection, "SELECT * FROM (VALUES ('Bed', 1234567.8, true, 'a' || chr(13) || chr(10) || 'b'), " +
					"('Lamp', NULL, false, 'x')) t(name, price, active, note)", new __Array(), false);
				window.FillListView(__Usual.op_Implicit(query));
				query.Close();

				Assert.Equal(4, window.ListView.ColumnCount);
				Assert.Equal(2, window.ListView.ItemCount);
				// Items are addressed from 1 in VALUES order: 1 is Bed, 2 is Lamp.
				var bed = (global::Vulcan.VO.ListViewItem)window.ListView.GetItemAttributes(1).ToObject();
				var lamp = (global::Vulcan.VO.ListViewItem)window.ListView.GetItemAttributes(2).ToObject();
				Assert.True(bed.Selected);
				// The Price text rounds 1234567.8 to 1,234,568 with thousands separators and pads
				// it, while GetValue on the next line still gives the unrounded number.
				Assert.Equal("  1,234,568", (string)bed.GetText(new __Symbol("PRICE")));
				Assert.Equal(1234567.8, (double)bed.GetValue(new __Symbol("PRICE")), 6);
				// A NULL price shows as a single space.
				Assert.Equal(" ", (string)lamp.GetText(new __Symbol("PRICE")));
				Assert.Equal(global::Languages.Language.GetLang("LANG_YES"), (string)bed.GetText(new __Symbol("ACTIVE")));
				Assert.Equal(global::Languages.Language.GetLang("LANG_ANSWER_NO"), (string)lamp.GetText(new __Symbol("ACTIVE")));
				// The CR LF inside the note is shown as a semicolon, keeping the text on one line.
				Assert.Equal("a;b", (string)bed.GetText(new __Symbol("NOTE")));
			}
			finally
			{
				connection.Close();
			}
		}

		[Fact]
		public void Ticked_rows_or_the_selected_row_come_back_on_OK()
		{
			var connection = Galtenix.Tests.Core.SqlQueryTests.Connect();
			try
			{
				// Check boxes: the rows come ticked from the query's flag column, OK returns the ticked rows.
				var dialog = Selector(connection, true);
				// All three rows are filled; Acme and Core start ticked from the checked column.
				Assert.Equal(3, dialog.ListView.ItemCount);
				var bolt = (global::Vulcan.VO.ListViewItem)dialog.ListView.GetItemAttributes(2).ToObject();
				bolt.Checked = true;
				var core = (global::Vulcan.VO.ListViewItem)dialog.ListView.GetItemAttributes(3).ToObject();
				core.Checked = false;
				// With Bolt now ticked and Core unticked, the ticked set is Acme and Bolt, so OK
				// sets Result to 1 and the getters below give those two in list order.
				dialog.OKButton();
				Assert.Equal(1, (int)dialog.Result);
				Assert.Equal(new[] { "1", "2" }, global::Library.Functions.VoArray2StringArray(dialog.GetSelectedValues(new __Symbol("SUPPLIER_ID"))));
				// Values are joined with a comma and a space.
				Assert.Equal("Acme, Bolt", dialog.GetSelectedValuesString(new __Symbol("NAME")));
				Assert.Equal("Acme, Bolt", dialog.GetSelectedItemsString(false));

				// One row: the first row is selected after filling; OK with no row selected keeps the dialog open.
				dialog = Selector(connection, false);
				// Clears the row that filling selected, so OK finds no selection.
				dialog.ListView.DeselectAll();
				dialog.OKButton();
				// Result stays 0 when OK has no row to return.
				Assert.Equal(0, (int)dialog.Result);
				dialog.ListView.SelectItem(3);
				dialog.OKButton();
				Assert.Equal(1, (int)dialog.Result);
				// Item 3 is Core, whose supplier_id comes back as the string "3".
				Assert.Equal("3", (string)dialog.GetSelectedItem.GetValue(new __Symbol("SUPPLIER_ID")));
			}
			finally
			{
				connection.Close();
			}
		}
	}
}
