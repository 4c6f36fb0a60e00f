/*
 * Common base for report columns. It holds the attribute definition, display name and XPath, and
 * leaves Width, Label and UseRemainingWidth settable for layout.
 */
using Infrastructure.ORM;

namespace Domain
{
    public abstract class ReportFieldBase : IReportField
    {
        public abstract IReportField Clone();

        protected ReportFieldBase(IAttributeDefinition definition, string name, string xpath)
        {
            Definition = definition;
            Name = name;
            XPath = xpath;
            // Label starts equal to Name, and the number flag is fixed once here from the
            // definition's data type.
            Label = Name;
            IsNumberField = ReportFieldUtils.IsNumberField(Definition);
        }

        public string Name { get; }
        public string XPath { get; }
        public bool IsNumberField { get; }
        public string Label { get; set; }
        public UnitValue Width { get; set; }
        public bool UseRemainingWidth { get; set; }

        protected IAttributeDefinition Definition { get; }
    }
}
