using Vulcan;

/// <summary>
/// The older article window's toolbar (ArticleWindow.Load reads it from the window's ToolBar and enables or disables its
/// item 1378 by whether the article has a parent article); its items were set in the lost VO Init.
/// </summary>
public class ArticleToolBar : Vo.ProjectLibrary._ToolbarWithIcons
{
	public ArticleToolBar(params __Usual[] args) : base(args) { }
}
