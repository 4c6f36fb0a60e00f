/*
 * Maps ReportData to "report_data" and links each row through its integer "id" key to a Report,
 * exposed as the Report property.
 */
using Domain.DynGui;
using Infrastructure;

namespace Domain
{
    public class ReportDataMapper : DynGuiDataMapper<ReportData>
    {
        public ReportDataMapper()
            : base("report_data")
        {
            BelongsTo<Report>("id")
                .ForeignKeyType(new AttributeType(AttributeDataType.Integer))
                .BindTo(x => x.Report);
        }
    }
}
