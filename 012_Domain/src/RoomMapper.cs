/*
 * Mapper for rooms whose default filter matches only rows where the boolean deleted column on its
 * own relation is false.
 */
namespace Domain
{
    using Infrastructure;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;

    public class RoomMapper : GenericRoomMapper<Room>
    {
        public override DbFilter GetDefaultFilter()
        {
            return new DbFilter(
                new DbFilterAttribute(
                    new DbValueAttributeDefinitionBuilder<Room>("deleted", this.RelationName)
                            .WithAttributeType(AttributeDataType.Boolean)
                            .Build(),
                    false));
        }
    }
}
