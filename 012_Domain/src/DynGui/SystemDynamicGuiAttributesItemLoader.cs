/*
 * Ties the generic dynamic GUI item loader to System items and SystemData rows, passing the system
 * Id and each row's System member to the base loader.
 */
using Infrastructure.ORM;
using System.Linq.Expressions;

namespace Domain.DynGui
{
    public class SystemDynamicGuiAttributesItemLoader : DynamicGuiAttributesItemLoader<System, SystemData>
    {
        public SystemDynamicGuiAttributesItemLoader(IDbItemBuilderFactory builderFactory)
            : base(builderFactory, system => system.Id, data => data.System) { }
    }
}
