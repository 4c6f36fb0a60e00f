/*
 * Turns one database attribute of an item into the string used for log comparison and display. The
 * constructor picks a formatter once, based on the definition's data type. GetValueFrom applies it
 * to the item's attribute and returns an empty string when the item lacks that attribute, which
 * the row analyzer treats as no value.
 */
using System;
using System.Collections.Generic;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Torvoza.Galtenix.Language;

namespace Domain.Services.Log
{
    class DomainVersionRowAnalyzeAttribute : IDomainVersionRowAnalyzeAttribute
    {
        readonly DbAttributeDefinition definition;
        public string Label { get; set; }

        readonly Func<DbAttribute, RowVersionState, string> extractLogValueFunc;

        public DomainVersionRowAnalyzeAttribute(DbAttributeDefinition definition)
        {
            this.definition = definition;
            Label = this.definition.Label;

            if (definition.AttributeType.DataType == Infrastructure.AttributeDataType.Bool)
            {
                extractLogValueFunc = (DbAttribute attributeValue, RowVersionState state) =>
                {
                    // A false flag yields an empty string for new and deleted rows, so it is not
                    // logged there; during updates false maps to the "no" label so that a change
                    // from true shows up.
                    if (!(bool)attributeValue.Value && state != RowVersionState.Update) { return string.Empty; }
                    return (bool)attributeValue.Value ? Language.GetLang("LANG_YES") : Language.GetLang("LANG_ANSWER_NO");
                };
            }
            else if (definition.AttributeType.DataType == Infrastructure.AttributeDataType.Int || definition.AttributeType.DataType == Infrastructure.AttributeDataType.Long)
            {
                extractLogValueFunc = (DbAttribute attributeValue, RowVersionState state) =>
                {
                    // string.Format renders a null value as an empty string, and Trim removes
                    // surrounding whitespace.
                    return string.Format("{0}", attributeValue.Value).Trim();
                };
            }
            else
            {
                extractLogValueFunc = (DbAttribute attributeValue, RowVersionState state) =>
                {
                    // Other types use the attribute's own display formatting, regardless of row
                    // state.
                    return attributeValue.FormattedValue;
                };
            }
        }

        public IEnumerable<AttributeDefinition> DependentDefinitions
        {
            get { return new[]{definition}; }
        }

        public string GetValueFrom(DbParametricItem item, RowVersionState forState)
        {
            var attribute = item.GetAttribute(definition);
            if(attribute != null)
            {
                return extractLogValueFunc(attribute, forState);
            }
            return string.Empty;
        }
    }
}
