/*
 * Swaps a picture with the next one in a given list and writes both new positions to the database,
 * with one UPDATE per picture.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Desktop.Common.Notification;
using Domain;
using Domain.Services;
using Infrastructure.Extensions;
using Torvoza.Galtenix.Library;
using SYVARO.Pictures.Models;
using Language = Torvoza.Galtenix.Language.Language;
using DataBase = Torvoza.Galtenix.Library.CSQLQuery;
namespace SYVARO.Pictures.Services
{
    public class MoveDownService
    {
        private readonly IList<PictureInfo> allPictures;
        private readonly PictureInfo target;

        public MoveDownService(IList<PictureInfo> allPictures, PictureInfo target)
        {
            this.allPictures = allPictures;
            this.target = target;
        }

        public void MoveDown()
        {
            // The caller must make sure a next picture exists; DownCommand checks this before
            // calling.
            var index = allPictures.IndexOf(target);
            var newNeighbor = allPictures[index + 1];
            target.SwapWith(newNeighbor);

            // The Position of each of the two pictures after SwapWith is written to its own row,
            // target first.
            new List<PictureInfo> { target, newNeighbor }.ForEach(
                x => DataBase.ExecuteNoneQuery(
                   "UPDATE article_image SET position = ? WHERE id = ?", 
                    x.Position, 
                    x.Id));
        }
    }
}
