/*
 * Removes one picture's row from article_image by Id. The PictureInfo object is left as it is, and
 * other pictures' positions are not renumbered here.
 */
using Torvoza.Galtenix.Library;
using SYVARO.Pictures.Models;

namespace SYVARO.Pictures.Services
{
    public class PictureDeleter
    {
        private readonly PictureInfo info;

        public PictureDeleter(PictureInfo info)
        {
            this.info = info;
        }

        public void Delete()
        {
            CSQLQuery.ExecuteNoneQuery("DELETE FROM article_image WHERE id = ?", info.Id);
        }
    }
}
