/*
 * Specializes SearchAttributeBuilderBase for RoomGroup, passing the mapper factory to the base and
 * adding no members.
 */
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.SearchColumns;

namespace Domain.Services.Rooms
{
    public class RoomGroupSearchAttributeBuilder : SearchAttributeBuilderBase<RoomGroup>
    {
        public RoomGroupSearchAttributeBuilder(IItemPropertyMapperFactory itemPropertyMapperFactory)
            : base(itemPropertyMapperFactory)
        {
        }
    }
}
