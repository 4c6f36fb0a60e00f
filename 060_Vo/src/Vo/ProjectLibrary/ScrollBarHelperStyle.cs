namespace Vo.ProjectLibrary
{
	/// <summary>
	/// Chooses when scroll bars are shown.
	/// </summary>
	public enum ScrollBarHelperStyle
	{
		AutoHideScrollBars,
		AlwaysShowVerticalScrollBar
	}
}
