/*
 * Room level image service that takes the entity id by casting to RoomLevel.
 */
namespace Domain.Services.Images
{
    using Infrastructure.ORM;

    public class RoomLevelImageService : ImageServiceBase<RoomLevelImage, RoomLevel>
    {
        internal RoomLevelImageService(IDbItemBuilderFactory itemMapperBuilderFactory)
            : base(itemMapperBuilderFactory)
        {
        }

        public override object GetEntityId(ISupportImage entity)
        {
            return ((RoomLevel)entity).Id;
        }
    }
}
