/*
 * Ties the generic dynamic GUI item loader to RoomTemplate items and RoomTemplateRDSData rows,
 * passing the template Id and each row's Room member to the base loader.
 */
using System.Linq.Expressions;
using Infrastructure.ORM;

namespace Domain.DynGui
{
    public class RoomTemplateDynamicGuiAttributesItemLoader
        : DynamicGuiAttributesItemLoader<RoomTemplate, RoomTemplateRDSData>
    {
        public RoomTemplateDynamicGuiAttributesItemLoader(IDbItemBuilderFactory builderFactory)
            : base(builderFactory, room => room.Id, data => data.Room) { }
    }
}
