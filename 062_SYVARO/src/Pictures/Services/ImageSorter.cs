/*
 * Renumbers a picture list to consecutive positions starting at 1 and saves each position that
 * changed. This happens only for admins or users whose equipment rights allow updates; anyone else
 * gets the list back unchanged, with nothing written.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.Extensions;
using SYVARO.Pictures.Models;

namespace SYVARO.Pictures.Services
{
    public class ImageSorter
    {
        private readonly IUserPermission userPermission;

        public ImageSorter(IUserPermission userPermission)
        {
            this.userPermission = userPermission;
        }

        public List<PictureInfo> EnsurePositionIntegrity(List<PictureInfo> images)
        {
            if (!userPermission.IsAdmin && userPermission.EquipmentRights != EquipmentAccessRight.UpdateAllowed)
            {
                return images;
            }

            images.ThrowIfAnyNulls();
            // OrderBy is stable, so pictures sharing a position keep their input order.
            var sortedImages = images.OrderBy(i => i.Position).ToList();
            var sorted = new List<PictureInfo>();

            // Positions 1, 2, 4 become 1, 2, 3 with one save; positions 2, 5, 5 become 1, 2, 3
            // with three saves. An empty list yields an empty list.
            for (var expectedPosition = 1; expectedPosition < sortedImages.Count() + 1; expectedPosition++)
            {
                var image = sortedImages[expectedPosition - 1];
                if (image.Position == expectedPosition)
                {
                    sorted.Add(image);
                    continue;
                }

                image.ForcePosition(expectedPosition);
                new PictureDataSaver(image).SavePosition();
                sorted.Add(image);
            }

            return sorted;
        }
    }
}
