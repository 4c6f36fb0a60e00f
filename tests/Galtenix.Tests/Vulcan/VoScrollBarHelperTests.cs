using System.Reflection;
using Vo.ProjectLibrary;
using Vulcan.VO;
using Xunit;

namespace Galtenix.Tests.Vulcan
{
	// The room dialogs and the dynamic flag pages scroll their content with ScrollBarHelper. Under
	// AlwaysShowVerticalScrollBar the vertical bar keeps its 15 pixels even while it is disabled.
	public class VoScrollBarHelperTests
	{
		[Fact]
		public void An_always_shown_vertical_bar_leaves_the_right_edge_of_the_content_reachable()
		{
			// Canvas 400 x 300, content 390 wide and 200 high: nothing to scroll down, but the bar covers 15 pixels.
			var helper = new ScrollBarHelper(new Window { Size = new Dimension(400, 300) }, new Dimension(390, 200));
			helper.EnableScrollBars(ScrollBarHelperStyle.AlwaysShowVerticalScrollBar);
			var bar = (HorizontalScrollBar)typeof(ScrollBarHelper).GetField("oHorizontalScrollBar", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(helper);
			// 390 + 15 - 400: the horizontal bar scrolls the 5 pixels under the vertical bar.
			Assert.Equal(5, bar.Range.Max);
		}
	}
}
