/*
 * Report field for room attributes. Clone makes a new field with the same definition and XPath,
 * takes its name from Definition.Label and gives it its own copy of Width.
 */
using Infrastructure.ORM;

namespace Domain
{
    public class RoomReportField : ReportFieldBase
    {
        public RoomReportField(IAttributeDefinition definition, string name, string xpath) : base(definition, name, xpath)
        {
        }

        public override IReportField Clone()
        {
            IReportField clone = new RoomReportField(Definition, Definition.Label, XPath)
            {
                Width = Width?.Clone()
            };

            return clone;
        }
    }
}
