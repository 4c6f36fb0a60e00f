/*
 * Adapts one attribute descriptor to an export column. The constructor fixes the attribute and the
 * label, and for date types it also fixes culture-dependent patterns. Values turns each item into
 * one cell value through GetValueFromAttribute. Format maps the attribute's data type to a short
 * code, and Definition serializes the column as "s|" plus the attribute's string id, which
 * SerializedColumns.GetColumn parses back by looking the id up again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Domain.DynGui;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace SYVARO.ExcelExport.ExcelColumns
{
  /// <summary>
  ///   Class that adapts <see cref="IAttributeDescriptor" /> to excel column to export from a range of
  ///   <see cref="DbParametricItem" />s
  /// </summary>
  public class ExcelColumn : IExcelColumn
  {
    private readonly AttributeDefinition definition;
    private readonly string dateFormat;
    private readonly string dateTimeFormat;

    /// <summary>
    ///   Constructor
    /// </summary>
    public ExcelColumn(IAttributeDescriptor descriptor)
    {
      definition = descriptor.Attribute;
      DisplayName = descriptor.ExtendedLabelNoGroupContext;
      // Only DATE and DATETIME columns read the culture. For other types both pattern fields stay
      // null, and they are read only by the date formatting methods, which are reached only for
      // those two types.
      switch (definition.AttributeType.DataType)
      {
        case AttributeDataType.DATE:
        case AttributeDataType.DATETIME:
          {
            // The patterns come from the culture of the thread that builds the column, not the one
            // that later calls Values; with en-US, for example, the date-time pattern becomes
            // "M/d/yyyy h:mm tt".
            var info = Thread.CurrentThread.CurrentCulture.DateTimeFormat;
            dateFormat = info.ShortDatePattern;
            dateTimeFormat = info.ShortDatePattern + " " + info.ShortTimePattern;
          }
          break;
      }
    }

    public string Definition => "s|" + definition.StringId;

    public string Format
    {
      get
      {
        switch (definition.AttributeType.DataType)
        {
          case AttributeDataType.DATE:
            return "D";
          case AttributeDataType.DATETIME:
            return "DT";
          case AttributeDataType.TEXT:
            return "C";
          case AttributeDataType.COLOR:
            return "Color";
          case AttributeDataType.BOOLEAN:
            return "L";
          case AttributeDataType.FLOAT:
          case AttributeDataType.NUMERIC:
          case AttributeDataType.STRUCTURED_TEXT:
          case AttributeDataType.INTERVALLED:
            return "N";
          case AttributeDataType.INTEGER:
          case AttributeDataType.REFERENCED_TEXT:
            // Integer and referenced-text attributes stored as strings are exported as text ("C");
            // otherwise they get the integer code "I".
            if (definition.AttributeType.StorageType == AttributeStorageType.STRING)
            {
              return "C";
            }
            return "I";
          case AttributeDataType.ENUM_SINGLE:
            return "I";
          default:
            return "C";
        }
      }
    }

    public string DisplayName { get; }

    public IList<AttributeDefinition> AttributeDefinitions => new List<AttributeDefinition> {definition};

    /// <summary>
    ///   Returns collection of values of this column for the collection of items. Since this is the lowest level (column is
    ///   already exporting items, not other columns)
    ///   code here has to handle formatting of date/datetime (<see cref="FormatDateValue" />,
    ///   <see cref="FormatDateTimeValue" />) and get correct
    ///   values for dyngui columns
    /// </summary>
    public IList<object> Values(IEnumerable<DbParametricItem> dataSource)
    {
      
      // Produces exactly one entry per item, in order, with "" for items whose value is null, so
      // the list lines up index by index with other columns' lists, as CompositeExcelColumn
      // requires.
      return dataSource.Select(x =>
      {
        if (x.GetValue(definition) != null)
        {
          return GetValueFromAttribute(x);
        }
        return "";
      })
        .ToList();
    }

    public override string ToString()
    {
      return DisplayName;
    }

    public object GetValueFromAttribute(DbParametricItem instance)
    {
      switch (definition.AttributeType.DataType)
      {
        case AttributeDataType.DATE:
          return FormatDateValue(instance);
        case AttributeDataType.DATETIME:
          return FormatDateTimeValue(instance);
        default:
          // DynGui image fields export the TextValue of the item's DynGui data instead of the raw
          // attribute value, or "" when the item has no such data.
          if (definition.IsDynGui() && definition.GetDynGuiFieldDefinition().Type==FieldDataType.IMAGE)
          {
            var dynGuiData = instance.GetDynGuiData(definition);
            if (dynGuiData == null)
            {
              return "";
            }
            return dynGuiData.TextValue;
          }
          return instance.GetValue(definition);
      }
    }

    private object FormatDateTimeValue(DbParametricItem instance)
    {
      var value = instance.GetValue(definition);
      // Values that are not DateTime, such as strings already stored in the attribute, pass
      // through unformatted.
      if (value is DateTime)
      {
        return ((DateTime) value).ToString(dateTimeFormat);
      }
      return value;
    }

    private object FormatDateValue(DbParametricItem instance)
    {
      var value = instance.GetValue(definition);
      if (value is DateTime)
      {
        return ((DateTime) value).ToString(dateFormat);
      }
      return value;
    }
  }
}
