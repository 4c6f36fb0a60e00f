using System.Reflection;
using System.Runtime.Serialization;
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.VO;
using Xunit;

namespace Galtenix.Tests.Vulcan
{
	// The dynamic GUI's elements as a flag window loads them and asks, on close, whether they changed.
	public class VoGuiElementTests
	{
		// The element's control, as its Draw makes it (Draw itself needs the Win32 owner).
		static T Drawn<T>(T element, Control control) where T : GUIElement
		{
			typeof(GUIElement).GetField("oCon", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(element, control);
			return element;
		}

		// A field's loaded value (the record's other parts come from the database).
		static DynamicFieldData Data(__Usual value)
		{
			var data = (DynamicFieldData)FormatterServices.GetUninitializedObject(typeof(OrderFieldData));
			data.Value = value;
			return data;
		}

		[Fact]
		public void A_check_box_follows_each_record_loaded_into_it()
		{
			var box = Drawn(new GUIElementLogical(), new _CheckBox(new Window(), -1));
			box.Load(Data(true));
			box.Load(Data(false));
			Assert.False(((_CheckBox)box.Control).Checked);
			Assert.False(box.HasChanged);
		}

		[Fact]
		public void An_unedited_number_of_many_digits_is_unchanged()
		{
			var number = Drawn(new GUIElementNumeric(12, 2), new SingleLineEdit(new Window(), -1));
			number.Load(Data(12345678.25));
			Assert.False(number.HasChanged);
		}

		[Fact]
		public void A_button_only_element_is_unchanged_without_an_edit_box()
		{
			// Type 3 draws only the button: no edit box is made for it.
			Assert.False(new GUIElementButton("SELECT", 3, "...").HasChanged);
		}

		[Fact]
		public void A_plain_combo_box_lets_the_user_only_pick_from_its_list()
		{
			// Kind 4, a combo box whose value must be one of its items: drawn as a drop-down list (3), not with an edit (2).
			var combo = new GUIElementComboBox(new __Array(new __Usual[] { "A", "B" }), 4);
			combo.Draw(new Window(), new Point(0, 100));
			Assert.Equal(3, (int)((ComboBox)combo.Control).ComboType);
		}
	}
}
