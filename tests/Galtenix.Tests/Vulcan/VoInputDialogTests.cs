using Vo.ProjectLibrary;
using Vulcan;
using Xunit;

namespace Galtenix.Tests.Vulcan
{
	// The VO client's small input dialogs (060's DynamicGUIDialog: copy count, received quantity, log note...), made
	// as their callers make them and answered with OK or Cancel.
	public class VoInputDialogTests
	{
		[Fact]
		public void The_dialog_built_from_labels_and_types_returns_what_its_fields_hold_on_OK()
		{
			// 021's list windows' add dialog (their column names, types and widths; no defaults): a text 120 wide and a
			// yes/no field; here with defaults.
			var dialog = new DynamicGUIDialog(__Usual._NIL, 1, "Add",
				new __Array(new __Usual[] { "Name", "Checked" }),
				new __Array(new __Usual[] { "C", "L" }),
				new __Array(new __Usual[] { "Hall", true }),
				true,
				new __Array(new __Usual[] { 120, __Usual._NIL }));
			Assert.Equal("Add", dialog.Caption);
			dialog.Show(3);

			dialog.OKButton();

			Assert.Equal(1, (int)dialog.Result);
			Assert.Equal(2u, global::VulcanRTFuncs.Functions.ALen(dialog.Values));
			Assert.Equal("Hall", (string)dialog.Values.__GetElement(0));
			Assert.True((bool)dialog.Values.__GetElement(1));
		}

		[Fact]
		public void Cancel_leaves_no_values_and_labels_without_their_types_give_no_fields()
		{
			var dialog = new DynamicGUIDialog(__Usual._NIL, 1, "Rename", new __Array(new __Usual[] { "Name" }),
				new __Array(new __Usual[] { "C" }), new __Array(new __Usual[] { "Hall" }), true, new __Array(new __Usual[] { 120 }));
			dialog.Show(3);
			dialog.CancelButton();
			Assert.Equal(0, (int)dialog.Result);
			Assert.True(dialog.Values.__GetElement(0).IsNil);

			// Two labels, one type: no drawer, nothing drawn, OK returns no values.
			var broken = new DynamicGUIDialog(__Usual._NIL, 1, "Broken", new __Array(new __Usual[] { "A", "B" }),
				new __Array(new __Usual[] { "C" }), __Usual._NIL);
			broken.Show(3);
			broken.OKButton();
			Assert.Equal(0u, global::VulcanRTFuncs.Functions.ALen(broken.Values));
		}
	}
}
