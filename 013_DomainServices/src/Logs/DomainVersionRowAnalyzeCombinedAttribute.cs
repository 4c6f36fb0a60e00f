/*
 * Logs several attributes as one field by rendering each through its own single-attribute analyzer
 * and merging the texts. With a format string, the rendered values fill its placeholders by
 * position; without one, the non-empty values are joined with " - ". When every value is empty,
 * the result is null. If a foreign-key attribute was supplied and still holds a value, the result
 * is instead that key followed by the localized deleted marker.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Domain.Services.Logs
{
    /// <summary>
    ///     Analyzes a combination of attributes. Meaning that if at least one has value != '' or null, then the combination of attributes value is logged for a PI.
    /// </summary>
    internal class DomainVersionRowAnalyzeCombinedAttribute : IDomainVersionRowAnalyzeAttribute
    {
        /// <summary>
        /// Placeholders index into the values in definition order, so {0} is the first definition's
        /// text.
        /// </summary>
        private readonly string logFormatStringFormatFormula;
        /// <summary>
        /// Set only by the third constructor; left null otherwise, which skips the
        /// deleted-reference fallback.
        /// </summary>
        private readonly DbAttributeDefinition foreignKeyAttrib;
        private readonly IList<DomainVersionRowAnalyzeAttribute> attributes;

        public DomainVersionRowAnalyzeCombinedAttribute(string label, string logFormatStringFormatFormula, IList<DbAttributeDefinition> definitions)
        {
            this.logFormatStringFormatFormula = logFormatStringFormatFormula;
            this.attributes = definitions.Select(def => new DomainVersionRowAnalyzeAttribute(def)).ToList();
            this.Label = label;
        }

        public DomainVersionRowAnalyzeCombinedAttribute(string label, IList<DbAttributeDefinition> definitions)
        {
            this.attributes = definitions.Select(def => new DomainVersionRowAnalyzeAttribute(def)).ToList();
            this.Label = label;
        }

        public DomainVersionRowAnalyzeCombinedAttribute(string label, DbAttributeDefinition foreignKeyAttrib, IList<DbAttributeDefinition> definitions)
        {
            this.foreignKeyAttrib = foreignKeyAttrib;
            this.attributes = definitions.Select(def => new DomainVersionRowAnalyzeAttribute(def)).ToList();
            this.Label = label;
        }

        public string Label { get; }
        public IEnumerable<AttributeDefinition> DependentDefinitions => this.attributes.SelectMany(a => a.DependentDefinitions);
        public string GetValueFrom(DbParametricItem item, RowVersionState forState)
        {
            // Each definition is rendered in order with the same row state, which keeps positions
            // aligned with the format placeholders.
            var values = this.attributes.Select(def => def.GetValueFrom(item, forState)).ToArray();
            var strVal = string.Empty;
            if (values.All(v => string.IsNullOrEmpty(v)))
            {
                if (this.foreignKeyAttrib != null)// When attribute is foreign key in different table and is deleted => fields will be empty
                {
                    var id = item.GetValue(this.foreignKeyAttrib);
                    // Both the raw key value and the attribute itself must be non-empty before the
                    // key is shown.
                    if (id != null && !item.GetAttribute(this.foreignKeyAttrib).IsEmpty)
                    {
                        return string.Format("{0} ({1})", id, Language.GetLang("LANG_DELETED"));
                    }
                }

                // Null rather than an empty string marks a combination with no value.
                return null;
            }

            if (this.logFormatStringFormatFormula != null)
            {
                // The array is passed as the params argument, so the format "{0} ({1})" with
                // values ["A1", "Sales"] gives "A1 (Sales)". Empty values still fill their
                // placeholders.
                strVal = string.Format(this.logFormatStringFormatFormula, values);
            }
            else
            {
                // Example: values ["A1", "", "Sales"] join to "A1 - Sales".
                strVal = string.Join(" - ", values.Where(v => !string.IsNullOrEmpty(v)));
            }

            return strVal;
        }
    }
}
