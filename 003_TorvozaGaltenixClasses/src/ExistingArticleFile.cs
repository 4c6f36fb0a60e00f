/*
 * Builds a file record for an existing article in the existing_article_file table. The record is
 * tied to the article through the map table's equipment_id column, which holds the article's ID.
 */
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>A document of an existing item (existing_article_file, linked by existing_article_file_map.equipment_id).</summary>
	public class ExistingArticleFile : FileRecord
	{
		/// <summary>
		/// Unpacks the id, the article and the project from __Usual values, in that order.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "oExistingArticle", "oProject" })]
		public ExistingArticleFile(params __Usual[] a) : this((int)a[0], (DBItem)__Usual.ToObject(a[1]), (Project)__Usual.ToObject(a[2]))
		{
		}

		/// <summary>
		/// oExistingArticle must not be null, because its ID is read to build the map key.
		/// </summary>
		private ExistingArticleFile(int nId, DBItem oExistingArticle, Project oProject) : base(nId, oExistingArticle, oProject, "existing_article_file", "existing_article_file_map", new __Array("equipment_id"), new __Array(oExistingArticle.ID))
		{
		}
	}
}
