/*
 * Specializes SearchAttributeBuilderBase for RoomLevel, passing the mapper factory to the base and
 * adding no members.
 */
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.SearchColumns;

namespace Domain.Services.Rooms
{
    public class RoomLevelSearchAttributeBuilder : SearchAttributeBuilderBase<RoomLevel>
    {
        public RoomLevelSearchAttributeBuilder(IItemPropertyMapperFactory itemPropertyMapperFactory)
            : base(itemPropertyMapperFactory)
        {
        }
    }
}
