/*
 * Zoom-window tool whose drawn frame has a color, LineStyle and width.
 */
namespace Evrevel.Enterprise
{
	using System.Drawing;

	public interface ZoomWindowTool : Tool
	{
		Color FrameColor { get; set; }

		LineStyle FrameStyle { get; set; }

		float FrameWidth { get; set; }
	}
}
