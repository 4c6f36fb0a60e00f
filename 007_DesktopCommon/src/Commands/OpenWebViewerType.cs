/*
 * Chooses between the two web viewer kinds, 2D and 3D.
 */
namespace Desktop.Common.Commands
{
	public enum OpenWebViewerType
	{
		Viewer2D,
		Viewer3D
	}
}
