using Vo.ProjectLibrary;
using Xunit;

namespace Galtenix.Tests.Vulcan
{
	// The dynamic GUI's elements as a flag window loads them and asks, on close, whether they changed.
	public class VoGuiElementTests
	{
		[Fact]
		public void A_button_only_element_is_unchanged_without_an_edit_box()
		{
			// Type 3 draws only the button: no edit box is made for it.
			Assert.False(new GUIElementButton("SELECT", 3, "...").HasChanged);
		}
	}
}
