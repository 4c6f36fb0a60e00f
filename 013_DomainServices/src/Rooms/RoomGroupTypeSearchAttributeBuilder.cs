/*
 * Specializes SearchAttributeBuilderBase for RoomGroupType, passing the mapper factory to the base
 * and adding no members.
 */
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.SearchColumns;

namespace Domain.Services.Rooms
{
    public class RoomGroupTypeSearchAttributeBuilder : SearchAttributeBuilderBase<RoomGroupType>
    {
        public RoomGroupTypeSearchAttributeBuilder(IItemPropertyMapperFactory itemPropertyMapperFactory)
            : base(itemPropertyMapperFactory)
        {
        }
    }
}
