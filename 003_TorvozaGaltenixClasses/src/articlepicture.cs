/*
 * Binds the picture handling inherited from DBItemPicture to rows of the article_image table,
 * keyed by article_id. The constructor passes its other arguments straight to the base.
 */
using Vulcan;
namespace Torvoza.Galtenix.Classes{
	using Vo.Library;
	using Torvoza.Galtenix.Library;
	using Torvoza.Galtenix.SQL;
	
	/// <summary>
	//	picture class for articles
	/// </summary>
	public class ArticlePicture : DBItemPicture {
		public ArticlePicture(Project oProject, int nID, string cTime,
                      string cUser, string cNote, int nPosition, bool lEditable)
          : base(oProject, nID, cTime, cUser, cNote, nPosition) {
			_cTable = "article_image";
			_cItemAtt = "article_id";
			this.lEditable = lEditable ? false : true;
		}
	}
}
