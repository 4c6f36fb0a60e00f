/*
 * Sets a picture item up to use the existing_article_image table, with existing_article_id as the
 * column that links each picture to its article.
 */
using VulcanRTFuncs;
using Library;
using Vo = Vulcan.VO;
using Vulcan;
namespace Torvoza.Galtenix.Classes
{
    public class ExistingArticlePicture : DBItemPicture
    {
        public ExistingArticlePicture(Project oProject, int nID, string cTime, string cUser, string cNote, int nPosition) : 
                base(oProject, nID, cTime, cUser, cNote, nPosition)
        {
            _cTable = "existing_article_image";
            _cItemAtt = "existing_article_id";

            return ;
        }
    }
}
