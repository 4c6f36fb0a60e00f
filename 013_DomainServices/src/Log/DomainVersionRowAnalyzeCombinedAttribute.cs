/*
 * Builds one log text from several attribute values of an item, for a single labelled column in
 * the log. Each definition is wrapped in a DomainVersionRowAnalyzeAttribute. Their values are
 * either fed into a format string or joined. When every value is empty, a foreign key value is
 * shown marked as deleted instead.
 */
using System.Collections.Generic;
using System.Linq;
namespace Domain.Services.Log {
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using Torvoza.Galtenix.Language;

    internal class DomainVersionRowAnalyzeCombinedAttribute: IDomainVersionRowAnalyzeAttribute
    {
        private readonly string logFormatStringFormatFormula;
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

        /// <summary>
        /// Keeps no format string, so values are joined; the foreign key is used only when all
        /// values are empty.
        /// </summary>
        public DomainVersionRowAnalyzeCombinedAttribute(string label, DbAttributeDefinition foreignKeyAttrib, IList<DbAttributeDefinition> definitions)
        {
            this.foreignKeyAttrib = foreignKeyAttrib;
            this.attributes = definitions.Select(def => new DomainVersionRowAnalyzeAttribute(def)).ToList();
            this.Label = label;
        }

        public string Label { get; }

        /// <summary>
        /// Flattens the definitions that the wrapped attributes depend on.
        /// </summary>
        public IEnumerable<AttributeDefinition> DependentDefinitions => this.attributes.SelectMany(a => a.DependentDefinitions);

        public string GetValueFrom(DbParametricItem item, RowVersionState forState)
        {
            var attribValues = this.attributes.Select(def => def.GetValueFrom(item, forState)).ToArray();

            var returnValue = string.Empty;

            // Returns null rather than an empty string when no value is set and no foreign key
            // value is present.
            if (attribValues.All(v => string.IsNullOrEmpty(v)))
            {
                if (this.foreignKeyAttrib != null && item.GetValue(this.foreignKeyAttrib) != null)
                {
                    return $"{item.GetValue(this.foreignKeyAttrib)} ({Language.GetLang("LANG_DELETED")})";
                }

                return null;
            }

            if (this.logFormatStringFormatFormula != null)
            {
                // The string array is passed as the format arguments, so {0} is the first
                // definition's value, {1} the second, and so on.
                returnValue = string.Format(this.logFormatStringFormatFormula, attribValues);
            }
            else
            {
                // Empty values are dropped, so values A1, empty and Pump give A1 - Pump.
                returnValue = string.Join(" - ", attribValues.Where(v => !string.IsNullOrEmpty(v)));
            }

            return returnValue;
        }
    }
}
