/*
 * Mirror of moving down: swaps a picture with the one before it in the given list and saves both
 * positions.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Library;
using SYVARO.Pictures.Models;
using DataBase = Torvoza.Galtenix.Library.CSQLQuery;
namespace SYVARO.Pictures.Services
{
    public class MoveUpService
    {
        private readonly IList<PictureInfo> allPictures;
        private readonly PictureInfo target;

        public MoveUpService(IList<PictureInfo> allPictures, PictureInfo target)
        {
            this.allPictures = allPictures;
            this.target = target;
        }

        public void MoveUp()
        {
            var index = allPictures.IndexOf(target);
            // The target must not be first in the list, since index - 1 has to be a valid index.
            var newNeighbor = allPictures[index - 1];
            target.SwapWith(newNeighbor);

            // Two separate UPDATE statements write the swapped positions, target first.
            new List<PictureInfo> { target, newNeighbor }.ForEach(
                x => DataBase.ExecuteNoneQuery(
                    "UPDATE article_image SET position = ? WHERE id = ?",
                     x.Position,
                     x.Id));
        }
    }
}
