/*
 * Combines several export columns into one by filling a format template with their values row by
 * row. Definition serializes the template and the child definitions so the column parsers can
 * rebuild the composite, and AttributeDefinitions pools the children's attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Integration.Office.ExcelExport.ExcelColumns
{
    public class CompositeExcelColumn : IExcelColumn
    {

        public CompositeExcelColumn(IList<IExcelColumn> sources, string formatTemplate)
        {
            Sources = sources;
            FormatTemplate = formatTemplate;
        }

        public string FormatTemplate { get; set; }

        public IList<IExcelColumn> Sources { get; set; }

        public string Definition
        {
            get
            {
                var includeSources = Sources.Select(x => x.Definition).ToArray();
                if (!includeSources.Any())
                {
                    return "c|" + FormatTemplate + ":";
                }
                // The layout is "c|" + template + ":" + child definitions joined by '°', e.g.
                // template "{0} ({1})" over s|A and s|B gives "c|{0} ({1}):s|A°s|B".
                return "c|" + FormatTemplate + ":" + includeSources.Aggregate((s1, s2) => s1 + "°" + s2);
            }
        }
        public string Format { get { return "C"; } }

        public string DisplayName { get { return "Composite column ({0} column(s))".FormatWith(Sources.Count); } }

        public string GroupName { get { return string.Empty; } }

        public IList<AttributeDefinition> AttributeDefinitions
        {
            get { return Sources.SelectMany(x => x.AttributeDefinitions).ToList(); }
        }

        public IList<object> Values(IEnumerable<DbParametricItem> dataSource)
        {

            if (!Sources.Any())
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_NO_SOURCES_DEFINED_FOR_COMPOSITE_COLUMN"));
            }

            // Every source is evaluated over the same data source, and the loop takes its row
            // count from the first source's list.
            var allMapped = Sources.Select(x => x.Values(dataSource)).ToList();

            var count = allMapped.First().Count();

            var result = new List<object>();
            for (var i = 0; i < count; i++)
            {
                var row = allMapped.Select(x => x[i]).ToArray();
                string resultString;
                try
                {
                    // Placeholders are filled by source position. A FormatException puts the
                    // localized error text and the exception message into that cell only, and
                    // later rows are still formatted.
                    resultString = FormatTemplate.FormatWith(row);
                }
                catch (FormatException ex)
                {
                    resultString = Language.GetLang("LANG_ERROR") + ": " + ex.Message;
                }
                result.Add(resultString);
            }

            return result;
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
