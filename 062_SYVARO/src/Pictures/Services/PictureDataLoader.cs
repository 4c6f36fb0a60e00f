/*
 * Fetches a picture's image bytes by id and attaches them to the PictureInfo as PictureData.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using SYVARO.Pictures.Models;

namespace SYVARO.Pictures.Services
{
    public class PictureDataLoader
    {
        private readonly PictureInfo info;

        public PictureDataLoader(PictureInfo info)
        {
            this.info = info;
        }

        public void Load()
        {
            var queryResult = CSQLQuery.ExecuteQuery(ProjectBase.CurrentInstance.Connection, "SELECT image FROM article_image WHERE id = ? LIMIT 1", info.Id);
            // A failed query leaves the PictureInfo as it was, so a missing Picture stays null.
            if (queryResult.Success)
            {
                var pictureData = new PictureData();
                pictureData.SetData(queryResult.FieldGetBinaryByName("image"));
                info.SetPicture(pictureData);   
            }
        }
    }
}
