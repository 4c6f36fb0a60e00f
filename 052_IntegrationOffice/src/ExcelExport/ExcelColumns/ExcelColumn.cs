/*
 * Exports the values of one item attribute as a worksheet column. The constructor takes the header
 * and group from the attribute descriptor and, for Date and DateTime attributes, fixes the short
 * date and time patterns of the current thread's culture. Format maps the attribute's data type to
 * a format code, and Values reads the attribute from each item. GetValueFromAttribute turns dates
 * into text with the stored patterns and reads super columns from their dynamic GUI data.
 * Definition is "s|" plus the attribute's string id, which the serialized-column parsers turn back
 * into an ExcelColumn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Domain.DynGui;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Office.Import;

namespace Integration.Office.ExcelExport.ExcelColumns
{
    public class ExcelColumn : IExcelColumn
    {
        private readonly AttributeDefinition attributeDefinition;

        /// <summary>
        /// Set only for Date and DateTime attributes and null otherwise. The patterns are taken
        /// from the culture at construction, so a later culture change does not affect this column.
        /// </summary>
        private readonly string dateFormat;
        private readonly string dateTimeFormat;

        public ExcelColumn(IAttributeDescriptor descriptor)
        {
            AttributeDescriptor = descriptor;
            attributeDefinition = descriptor.Attribute;
            DisplayName = ImportUtils.GetExcelColumnHeader(descriptor);
            GroupName = descriptor.GroupName;
            var dataType = attributeDefinition.AttributeType.DataType;
            if (dataType == AttributeDataType.Date || dataType == AttributeDataType.DateTime)
            {
                var dateTimeFormatInfo = Thread.CurrentThread.CurrentCulture.DateTimeFormat;
                dateFormat = dateTimeFormatInfo.ShortDatePattern;
                // The date-time pattern is the short date and short time joined by a space, e.g.
                // "dd.MM.yyyy HH:mm" under a German culture.
                dateTimeFormat = dateTimeFormatInfo.ShortDatePattern + " " + dateTimeFormatInfo.ShortTimePattern;
            }
        }

        public string Definition { get { return "s|" + attributeDefinition.StringId; } }

        public IAttributeDescriptor AttributeDescriptor { get; }

        public string Format
        {
            get
            {
                // Each data type maps to a format code; Floating has no case of its own and falls
                // through to the default "C".
                switch (attributeDefinition.AttributeType.DataType)
                {
                    // Date
                    case AttributeDataType.Date:
                        return "D";

                    // DateTime
                    case AttributeDataType.DateTime:
                        return "DT";

                    // Text
                    case AttributeDataType.Text:
                        return "C";

                    // Color
                    case AttributeDataType.Color:
                        return "Color";

                    // Logical
                    case AttributeDataType.Logical:
                        return "L";

                    // Numeric / float / money
                    case AttributeDataType.Numeric:
                    case AttributeDataType.Money:
                    case AttributeDataType.Counter:
                        return "N";

                    // System
                    case AttributeDataType.FlagEnum:
                    case AttributeDataType.ListImage:

                        // shows as number for excel
                        if (attributeDefinition.AttributeType.StorageType == AttributeStorageType.Text)
                        {
                            return "C";
                        }
                        return "I";

                    case AttributeDataType.Guid:
                        return "I";

                    // not supported
                    case AttributeDataType.List:
                    case AttributeDataType.BlobOrPicture:
                    case AttributeDataType.MultiselectList:
                    default:
                        return "C";
                }
            }
        }

        public string DisplayName { get; }

        public string GroupName { get; }

        public IList<AttributeDefinition> AttributeDefinitions =>
            new List<AttributeDefinition> {attributeDefinition};

        public IList<object> Values(IEnumerable<DbParametricItem> dataSource)
        {
            // An item whose GetValue is null gets an empty string before GetValueFromAttribute
            // runs. So from here, that method's dynamic GUI branch is reached only when GetValue
            // is non-null.
            return dataSource.Select(x => x.GetValue(attributeDefinition) != null ? GetValueFromAttribute(x) : string.Empty).ToList();
        }

        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// Dates are returned as culture-formatted strings; super columns (dynamic GUI fields with no
        /// value of their own, FieldDataType.Gui) use their dynamic GUI text value.
        /// </summary>
        public object GetValueFromAttribute(DbParametricItem instance)
        {
            switch (attributeDefinition.AttributeType.DataType)
            {
                case AttributeDataType.Date:
                {
                    return FormatDateValue(instance);
                }
                case AttributeDataType.DateTime:
                {
                    return FormatDateTimeValue(instance);
                }
                default:
                {
                    // A super column's value is the TextValue of the item's dynamic GUI data; a
                    // missing entry gives an empty string.
                    if (attributeDefinition.IsDynGui() && attributeDefinition.GetDynGuiFieldDefinition().Type == FieldDataType.Gui)
                    {
                        var dynGuiData = instance.GetDynGuiData(attributeDefinition);
                        return dynGuiData == null ? string.Empty : dynGuiData.TextValue;
                    }
                    return instance.GetValue(attributeDefinition);
                }
            }
        }

        private object FormatDateTimeValue(DbParametricItem instance)
        {
            var value = instance.GetValue(attributeDefinition);
            // Only actual DateTime values are formatted; any other value, such as text, passes
            // through unchanged.
            if (value is DateTime)
            {
                return ((DateTime) value).ToString(dateTimeFormat);
            }
            return value;
        }

        private object FormatDateValue(DbParametricItem instance)
        {
            var value = instance.GetValue(attributeDefinition);
            // Same rule as FormatDateTimeValue, but it uses the date-only pattern.
            if (value is DateTime)
            {
                return ((DateTime) value).ToString(dateFormat);
            }
            return value;
        }
    }

}
