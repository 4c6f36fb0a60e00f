/*
 * Room image service that, for rooms whose RdsType is Area_project or Room_project, appends the
 * images of the room's template. Those template images are read-only and placed after the room's
 * own images.
 */
using System.Collections.Generic;
using System.Linq;
namespace Domain.Services.Images
{
    using Infrastructure.Data;
    using Infrastructure.Extensions;
    using Infrastructure.ORM;

    public class RoomImageService : ImageServiceBase<RoomImage, Room>
    {
        internal RoomImageService(IDbItemBuilderFactory itemMapperBuilderFactory)
            : base(itemMapperBuilderFactory)
        {
        }

        public override object GetEntityId(ISupportImage entity) => ((Room)entity).Id;

        public override IList<Image> GetImagesMetadataById(object entityId, ISqlExecuter sqlExecuter, bool canEdit)
        {
            IList<Image> images = base.GetImagesMetadataById(entityId, sqlExecuter, canEdit);

            DbItemBuilder<Room> roomBuilderfactory = ItemMapperBuilderFactory.Get<Room>();
            // Turning off the mapper's default filter lets the room be loaded even when that
            // filter would exclude it.
            roomBuilderfactory.UseMapperDefaultFilter = false;

            Room room = roomBuilderfactory.GetItem(entityId);

            // A room that is not found is null, so this is false and only the room's own images
            // are returned.
            var hasRoomTemplateImages = room?.RdsType == RDSStatus.Area_project || room?.RdsType == RDSStatus.Room_project;
            if (hasRoomTemplateImages)
            {
                IImageService imageService = new RoomTemplateImageService(this.ItemMapperBuilderFactory);

                // This nested call can renumber and save the template's positions when canEdit is
                // set. The offset below changes positions only in memory.
                IList<Image> roomTemplateImages = imageService.GetImagesMetadataById(room.RdsTemplateId, sqlExecuter, canEdit);

                int imagePositionOffset = 100;
                // For example, room positions 1, 2 and 3 give 3 + 100 = 103, so template position
                // 1 becomes 104. With no room images the base is 100, so it becomes 101.
                int maxImagePosition = (images?.Select(x => x.Position)?.DefaultIfEmpty()?.Max() ?? 0) + imagePositionOffset;
                foreach (Image roomTemplateImage in roomTemplateImages)
                {
                    roomTemplateImage.IsReadOnly = true;
                    roomTemplateImage.Position += maxImagePosition;
                }

                images.AddRangeUnique(roomTemplateImages);
            }

            return images;
        }
    }
}
