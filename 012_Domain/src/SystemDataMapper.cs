/*
 * Maps system_data rows as dynamic GUI data, resolving the integer system_id column to the owning
 * System.
 */
using Domain.DynGui;
using Infrastructure;

namespace Domain
{
    public class SystemDataMapper : DynGuiDataMapper<SystemData>
    {
        public SystemDataMapper() : base("system_data")
        {
            BelongsTo<System>("system_id")
                .BindTo(x => x.System)
                .ForeignKeyType(new AttributeType(AttributeDataType.Integer));
        }
    }
}
