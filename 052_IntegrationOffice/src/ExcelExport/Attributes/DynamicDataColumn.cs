/*
 * Wraps one row of a dynamic values table as export text and keeps the attribute definition for
 * its label and field identifier. The constructor reads the value once, choosing numeric_data,
 * logical_data or text_data by the attribute's data type.
 */
using System;
using System.Globalization;
using Infrastructure;
using Infrastructure.ORM.Attribute;

namespace Integration.Office.ExcelExport.Attributes
{
    public class DynamicDataColumn
    {
        private readonly RelatedDbAttributeDefinitionProxy attributeDefinition;

        public DynamicDataColumn(RelatedDbAttributeDefinitionProxy attributeDefinition, System.Data.DataRow values)
        {
            this.attributeDefinition = attributeDefinition;

            Value = SetValueFrom(values);
        }

        public string Value { get; private set; }

        public string Label => attributeDefinition.Label;

        /// <summary>
        /// Computed anew on each read; AttributeSheetWriter compares it against the log's dynamic
        /// points to find this column's email and date.
        /// </summary>
        public DynFieldIdentifier Field => DynFieldIdentifier.FromAttribute(attributeDefinition);

        private string SetValueFrom(System.Data.DataRow values)
        {
            AttributeDataType dataType = attributeDefinition.AttributeType.DataType;

            switch (dataType)
            {
                case AttributeDataType.Floating:
                case AttributeDataType.Guid:
                case AttributeDataType.Money:
                case AttributeDataType.Counter:
                    // Numbers are parsed with the current culture and written invariant, e.g.
                    // "1,5" under a comma culture becomes "1.5". A DBNull gives empty text.
                    if (values.IsNull("numeric_data"))
                        return string.Empty;
                    return Convert.ToDouble(values["numeric_data"].ToString()).ToString(CultureInfo.InvariantCulture);
                // Only a case-insensitive "t" counts as true. The result is the bool text "True"
                // or "False", and a DBNull or any other text gives "False".
                case AttributeDataType.Logical:
                    return
                        string.Equals(values["logical_data"].ToString(), "t", StringComparison.InvariantCultureIgnoreCase)
                            .ToString();
                // Every other type, Text and Date among them, is read from text_data as it stands.
                default:
                    return values["text_data"].ToString();
            }
        }
    }
}
