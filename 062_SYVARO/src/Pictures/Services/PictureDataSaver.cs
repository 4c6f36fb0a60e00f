/*
 * Writes either the image bytes or the position of one picture to its row, keyed by Id.
 */
using Torvoza.Galtenix.Library;
using SYVARO.Pictures.Models;

namespace SYVARO.Pictures.Services
{
    public class PictureDataSaver
    {
        private readonly PictureInfo info;

        public PictureDataSaver(PictureInfo info)
        {
            this.info = info;
        }

        public void Save()
        {
            // Picture must be set, since its Data is written; the position column is untouched.
            CSQLQuery.ExecuteNoneQuery("UPDATE article_image SET image = ? WHERE id = ?", info.Picture.Data, info.Id);
        }

        public void SavePosition()
        {
            // Only the position column changes; the stored image bytes stay as they are.
            CSQLQuery.ExecuteNoneQuery("UPDATE article_image SET position = ? WHERE id = ?", info.Position, info.Id);
        }
    }
}
