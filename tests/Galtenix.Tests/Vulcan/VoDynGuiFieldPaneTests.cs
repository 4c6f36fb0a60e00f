using System.Reflection;
using System.Runtime.Serialization;
using Domain.DynGui;
using Infrastructure;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.VO;
using Xunit;
using RT = VulcanRTFuncs.Functions;

namespace Galtenix.Tests.Vulcan
{
	// The DynGui editor and the IFD lookup: selecting a field or group in DynamicTabWindowEditor fills
	// its property pane with the cache as a CacheAsDBRecord; the pane's container (FieldPropDrawer's, and the group
	// and number panes' rows) reads each bound property by name on Load and writes it on Save. The panes hold a
	// Project (a WPF-bound type Mono can't load) and their number rows can't be drawn here (GUIElementNumeric asks
	// Win32's GetSystemMetrics), so this reads and writes the record by the names the panes bind, as the container does.
	public class VoDynGuiFieldPaneTests
	{
		[Fact]
		public void The_panes_read_and_write_the_cache_through_the_record_by_the_names_they_bind()
		{
			var group = new GroupCache(null, "01", false, "", "Group", 1, 1, "");
			var element = new GroupElementCache(group, "01", "Element", "", 1, "", 0);
			var field = new FieldCache(element) { Type = FieldDataType.Number };
			var record = new CacheAsDBRecord(field);

			// The type row shows and takes the type's stored code (the editor's panes switch on the type).
			Assert.Equal("N", (string)RT.IVarGet(record, "TYPE"));
			RT.IVarPut(record, "TYPE", "D");
			Assert.Equal(FieldDataType.MultiLineText, field.Type);
		}

		[Fact]
		public void A_multi_line_box_is_as_high_as_its_rows_and_label()
		{
			// As DynamicGUIDrawer makes a memo field's box: {width, rows}, rows as the size type, label and tool tip.
			var box = new GUIElementMultiLine(new __Array(new __Usual[] { 300, 4 }), 2, "Comment", "Tip", __Usual._NIL, 0);
			box.CalculateSize(null, new Vo.ProjectLibrary.DrawerProperties());
			// 4 rows of 20, 3 spacings of 3 between them, 20 for the label above.
			Assert.Equal(new[] { 300, 4 * 20 + 3 * 3 + 20 }, new[] { box.Size.Width, box.Size.Height });
			Assert.Equal(new[] { "Comment", "Tip" }, new[] { box.LabelAbove, box.ToolTip });
			// As the detail windows make a comment box, with no size: one row.
			var plain = new GUIElementMultiLine();
			plain.CalculateSize(null, new Vo.ProjectLibrary.DrawerProperties());
			Assert.Equal(new[] { 140, 20 }, new[] { plain.Size.Width, plain.Size.Height });
		}

		// The editor the radio pane tells to refresh its tree item after a save.
		class Editor { public void RefreshCurrentItem(params __Usual[] a) { } }

		[Fact]
		public void The_radio_pane_shows_and_saves_its_choices_text_and_value_unchanged()
		{
			var element = new GroupElementCache(new GroupCache(null, "01", false, "", "Group", 1, 1, ""), "01", "Element", "", 1, "", 0);
			var field = new FieldCache(element) { DataEnum = new object[] { new object[] { "Yes", "1" } } };
			// The pane's Init needs the project, and Draw the rich edit's WPF host: the choices box (and the shared
			// enable-by row) is made as Init makes it and given the edit its Draw makes.
			const BindingFlags Own = BindingFlags.NonPublic | BindingFlags.Instance;
			GUIElementMultiLine Box()
			{
				var b = new GUIElementMultiLine(new __Array(new __Usual[] { 300, 8 }), 2);
				typeof(GUIElement).GetField("oCon", Own).SetValue(b, new _MultiLineEdit(new Window(), -1));
				return b;
			}
			var pane = (RadioFieldPropertyWindow)FormatterServices.GetUninitializedObject(typeof(RadioFieldPropertyWindow));
			var box = Box();
			typeof(RadioFieldPropertyWindow).GetField("oDCElems", Own).SetValue(pane, box);
			typeof(FieldEditorPropWindow).GetField("oEnableBy", Own).SetValue(pane, Box());
			pane.Owner = new __Usual(new Editor());

			pane.Load(new CacheAsDBRecord(field), false);
			Assert.Equal("Yes §§§ 1", (string)box.Control.TextValue);
			box.Control.TextValue = "Yes §§§ 1\r\nNo §§§ 0";
			pane.Save();
			Assert.Equal(new object[] { new object[] { "Yes", "1" }, new object[] { "No", "0" } }, field.DataEnum);
		}
	}
}
