using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>A document of a product (offered_article_file, linked by offered_article_file_map.offered_article_id).</summary>
	public class OfferedArticleFile : FileRecord
	{
		public OfferedArticleFile(int nId, DBItem oOfferedArticle, Project oProject) : base(nId, oOfferedArticle, oProject, "offered_article_file", "offered_article_file_map", new __Array("offered_article_id"), new __Array(oOfferedArticle.ID))
		{
		}
	}
}
