namespace Vo.ProjectLibrary
{
	/// <summary>
	/// Chooses when scroll bars are shown.
	/// </summary>
	public enum ScrollBarHelperStyle
	{
		AutoHideScrollBars,
		AlwaysShowVerticalScrollBar,
		// The room dialogs ask for the vertical scroll bar under this name.
		Vertical = AlwaysShowVerticalScrollBar
	}
}
