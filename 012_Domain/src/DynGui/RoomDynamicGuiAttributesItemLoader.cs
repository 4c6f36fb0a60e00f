/*
 * Ties the generic dynamic GUI item loader to GenericRoom items and RDSData rows, passing the room
 * Id and each row's Room member to the base loader.
 */
using System.Linq.Expressions;
using Infrastructure.ORM;

namespace Domain.DynGui
{
    public class RoomDynamicGuiAttributesItemLoader : DynamicGuiAttributesItemLoader<GenericRoom, RDSData>
    {
        public RoomDynamicGuiAttributesItemLoader(IDbItemBuilderFactory builderFactory)
            : base(builderFactory, room => room.Id, data => data.Room) { }
    }
}
