using Vulcan;

/// <summary>
/// The older article list (ArticleWindow.Save and ArticleManagerOpenArticle.UpdateList refresh its selected rows after
/// an article is saved or opened from it); its columns and filling were in the lost VO Init.
/// </summary>
public class ArticleListWindow : Vo.ProjectLibrary.DBRecordListWindow
{
	public ArticleListWindow(params __Usual[] args) : base(args) { }
}
