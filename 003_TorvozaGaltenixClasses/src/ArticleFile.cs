using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>A document of an item (article_file, linked by article_file_map.article_id); files inherited from a parent item are read-only.</summary>
	public class ArticleFile : FileRecord
	{
		public ArticleFile(int nId, DBItem oArticle, Project oProject, bool lReadOnly = false) : base(nId, oArticle, oProject, "article_file", "article_file_map", new __Array("article_id"), new __Array(oArticle.ID))
		{
			this.lReadOnly = lReadOnly;
		}
	}
}
