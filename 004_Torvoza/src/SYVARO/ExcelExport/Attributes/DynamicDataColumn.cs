/*
 * Holds one attribute's value read from a dynamic-data row and turns it into text according to the
 * attribute's data type. The label and the field identity are read from the attribute definition
 * each time.
 */
using System;
using System.Data;
using Infrastructure;
using Infrastructure.ORM.Attribute;

namespace SYVARO.ExcelExport.Attributes
{
    public class DynamicDataColumn
    {
        private RelatedDbAttributeDefinitionProxy attributeDefinition;

        public DynamicDataColumn(RelatedDbAttributeDefinitionProxy attributeDefinition, DataRow values)
        {
            this.attributeDefinition = attributeDefinition;
            Value = this.SetValueFrom(values);
        }

        public string Value { get; private set;  }
        public string Label { get { return attributeDefinition.Label; } }
        /// <summary>
        /// Parsed anew on each read. For columns built by DynamicAttributesService it is not null,
        /// since only attributes whose id parses match any row.
        /// </summary>
        public DynFieldIdentifier Field { get { return DynFieldIdentifier.FromAttribute(attributeDefinition); } }

        private string SetValueFrom(DataRow values)
        {
            switch (attributeDefinition.AttributeType.DataType)
            {
                case AttributeDataType.Float:
                case AttributeDataType.Integer:
                case AttributeDataType.Percentage:
                case AttributeDataType.Time:
                    {
                        // Numeric types pass through double, so an integer 5 comes out as 5 and
                        // the text is formatted in the current culture. A DBNull gives empty
                        // text.
                        if (values.IsNull("numeric_data"))
                            return string.Empty;
                        return Convert.ToDouble(values["numeric_data"].ToString()).ToString();
                    }

                case AttributeDataType.Bool:
                    {
                        // A lower-cased "t" gives "True"; any other text, including empty text,
                        // gives "False".
                        return (values["logical_data"].ToString().ToLower() == "t").ToString();
                    }
            }
            // Data types not listed above fall back to the text column.
            return values["text_data"].ToString();
        }

    }
}
