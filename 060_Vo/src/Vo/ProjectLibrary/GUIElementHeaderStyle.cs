/*
 * Two header levels for a GUI element's style.
 */
namespace Vo.ProjectLibrary
{
	public enum GUIElementHeaderStyle
	{
		Header1,
		Header2
	}
}
