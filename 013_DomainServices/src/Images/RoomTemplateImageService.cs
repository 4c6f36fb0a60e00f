/*
 * Room template image service that takes the id by casting to RoomTemplate. RoomImageService also
 * uses it, passing the room's template id.
 */
namespace Domain.Services.Images
{
    using Infrastructure.ORM;

    public class RoomTemplateImageService : ImageServiceBase<RoomTemplateImage, RoomTemplate>
    {
        internal RoomTemplateImageService(IDbItemBuilderFactory itemMapperBuilderFactory)
            : base(itemMapperBuilderFactory)
        {
        }

        public override object GetEntityId(ISupportImage entity)
        {
            return ((RoomTemplate)entity).Id;
        }
    }
}
