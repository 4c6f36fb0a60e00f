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
			// Yes/no fields, the first given a width (the list windows' add dialog passes its column widths) - text
			// fields are left out: their value reads the project's connection, a WPF-bound type Mono can't load.
			var dialog = new DynamicGUIDialog(__Usual._NIL, 1, "Add",
				new __Array(new __Usual[] { "Checked", "Archived" }),
				new __Array(new __Usual[] { "L", "L" }),
				new __Array(new __Usual[] { true, false }),
				true,
				new __Array(new __Usual[] { 120, __Usual._NIL }));
			Assert.Equal("Add", dialog.Caption);
			dialog.Show(3);

			dialog.OKButton();

			Assert.Equal(1, (int)dialog.Result);
			Assert.Equal(2u, global::VulcanRTFuncs.Functions.ALen(dialog.Values));
			Assert.True((bool)dialog.Values.__GetElement(0));
			Assert.False((bool)dialog.Values.__GetElement(1));
		}

		[Fact]
		public void Cancel_leaves_no_values_and_labels_without_their_types_give_no_fields()
		{
			var dialog = new DynamicGUIDialog(__Usual._NIL, 1, "Check", new __Array(new __Usual[] { "Checked" }),
				new __Array(new __Usual[] { "L" }), new __Array(new __Usual[] { true }));
			dialog.Show(3);
			dialog.CancelButton();
			Assert.Equal(0, (int)dialog.Result);
			Assert.True(dialog.Values.__GetElement(0).IsNil);

			// Two labels, one type: no drawer, nothing drawn, OK returns no values.
			var broken = new DynamicGUIDialog(__Usual._NIL, 1, "Broken", new __Array(new __Usual[] { "A", "B" }),
				new __Array(new __Usual[] { "L" }), __Usual._NIL);
			broken.Show(3);
			broken.OKButton();
			Assert.Equal(0u, global::VulcanRTFuncs.Functions.ALen(broken.Values));
		}
	}
}
