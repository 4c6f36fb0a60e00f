/*
 * Maps rfp_values rows to RDSData and links each row to its Room through the integer id column.
 */
using Domain.DynGui;
using Infrastructure;

namespace Domain
{
    public class RDSDataMapper : DynGuiDataMapper<RDSData>
    {
        public RDSDataMapper()
            : base("rfp_values")
        {
            BelongsTo<Room>("id")
                .BindTo<Room>(x => x.Room).ForeignKeyType(AttributeDataType.Int32);


            // The SQL case yields numbers that match SourceType's declaration order. A zone row
            // gives 4 (Zone), a std room row gives 2 (FromTemplate), a room row with std data
            // gives 3 (DerivedFromTemplate), and anything else gives 1 (Unique), so 0 (Error)
            // never comes out.
            SelectAttribute("data_source", x => "case when " + x + ".source = 'rfp_data_zone' then 4 when " + x + ".source = 'rfp_data_std_room' then 2 when (" + x + ".has_std_data = true and " + x + ".source = 'rfp_data_room') then 3 else 1 end")
                        .BindTo<RDSData.SourceType>(d => d.DataSource)
                        .AsReturning();
        }
    }
}
