/*
 * Report field for article attributes. Clone makes a new field with the same definition and XPath,
 * takes its name from Definition.Label and gives it its own copy of Width.
 */
using Infrastructure.ORM;

namespace Domain
{
    public class ArticleReportField : ReportFieldBase
    {
        public ArticleReportField(IAttributeDefinition definition, string name, string xpath) : base(definition, name, xpath)
        {
        }

        public override IReportField Clone()
        {
            IReportField clone = new ArticleReportField(Definition, Definition.Label, XPath)
            {
                Width = Width?.Clone()
            };

            return clone;
        }
    }
}
