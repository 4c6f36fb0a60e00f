/*
 * Reads one attribute of an item and renders it as display text for a log entry. The formatter is
 * chosen once, in the constructor, from the attribute's data type. Logical values become localized
 * yes or no text, and date and date-time values use their default string form, trimmed. All other
 * types use the attribute's own formatted value.
 */
using System;
using System.Collections.Generic;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Domain.Services.Logs
{
    /// <summary>
    ///     Analyze changes in an entry with a unique entity id throughout different versions
    /// </summary>
    internal class DomainVersionRowAnalyzeAttribute : IDomainVersionRowAnalyzeAttribute
    {
        private readonly DbAttributeDefinition definition;
        /// <summary>
        /// Takes the attribute value and the row state it is being read for; only the logical
        /// formatter uses the state.
        /// </summary>
        private readonly Func<DbAttribute, RowVersionState, string> extractLogValueFunc;

        /// <summary>
        ///     Log both old and new values if they exist
        /// </summary>
        public DomainVersionRowAnalyzeAttribute(DbAttributeDefinition definition)
        {
            this.definition = definition;
            this.Label = this.definition.Label;
            if (definition.AttributeType.DataType == AttributeDataType.Logical)
            {
                this.extractLogValueFunc = (attributeValue, state) =>
                {
                    // A false value outside an update yields an empty string, so a new or deleted
                    // row with an unchecked flag logs nothing. During an update, false renders as
                    // the localized no text, so that side of the change is not blank.
                    return !(bool) attributeValue.Value && state != RowVersionState.Update
                        ? string.Empty
                        : (bool) attributeValue.Value
                            ? Language.GetLang("LANG_YES")
                            : Language.GetLang("LANG_ANSWER_NO");
                };
            }
            else if (definition.AttributeType.DataType == AttributeDataType.Date || definition.AttributeType.DataType == AttributeDataType.DateTime)
            {
                this.extractLogValueFunc = (attributeValue, state) =>
                {
                    // Uses string.Format with no format specifier and trims surrounding
                    // whitespace.
                    return string.Format("{0}", attributeValue.Value).Trim();
                };
            }
            else
            {
                this.extractLogValueFunc = (attributeValue, state) => attributeValue.FormattedValue;
            }
        }

        /// <summary>
        ///     Label for the attribute used for display purposes only
        /// </summary>
        public string Label { get; set; }
        public IEnumerable<AttributeDefinition> DependentDefinitions => new[] {this.definition};
        public string GetValueFrom(DbParametricItem item, RowVersionState forState)
        {
            var value = item.GetAttribute(this.definition);
            // An attribute the item does not hold logs as an empty string and never reaches the
            // formatter.
            return value != null ? this.extractLogValueFunc(value, forState) : string.Empty;
        }
    }
}
