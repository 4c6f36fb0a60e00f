/*
 * Rebuilds export columns from their Definition strings. FromString sets up a column builder for
 * the item type and parses each string with GetColumn, which dispatches on the prefix before the
 * first '|' and recurses for composite columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.SYVARO.ExcelExport;

namespace SYVARO.ExcelExport.ExcelColumns
{
  /// <summary>
  ///   Helper class that provides methods to deserialize <see cref="IExcelColumn" /> objects from strings
  /// </summary>
  public class SerializedColumns
  {
    /// <summary>
    ///   Returns list of <see cref="IExcelColumn" />, ignoring null objects or thrown exceptions
    /// </summary>
    public static IList<IExcelColumn> FromString<TItem>(string[] columns) where TItem : DbParametricItem, new()
    {
      var mapper = ItemPropertyMapperFactory.Create<TItem>();
      var builder = new ItemPropertyMapperExcelColumnBuilder<TItem>(
        new AvailableAttributeHierarchyBuilder(mapper,
          new ExcelExportAvailableAttributeRuleProvider()), 
        new ItemPropertyMapperAttributeDescriptorBuilder(mapper));
      var resultingColumns = new List<IExcelColumn>();
      // A null or empty input yields null rather than an empty list; the builder is still created
      // before this check.
      if (columns == null || !columns.Any())
      {
        return null;
      }
      foreach (var col in columns)
      {
        try
        {
          // An entry that throws is skipped like an unknown one, for example one without any '|',
          // which makes Aggregate run over an empty sequence.
          var colResult = GetColumn(col, builder);
          if (colResult != null)
          {
            resultingColumns.Add(colResult);
          }
        }
        catch (Exception)
        {
          //ignore any exceptions
        }
      }
      return resultingColumns.IgnoreNulls().ToList();
    }

    /// <summary>
    ///   This method returns <see cref="IExcelColumn" /> based on column settings written in <paramref name="definition" />
    /// </summary>
    /// <returns></returns>
    public static IExcelColumn GetColumn(string definition, IExcelColumnBuilder columnBuilder)
    {
      if (string.IsNullOrEmpty(definition))
      {
        return null;
      }
      var arr = definition.Split('|');
      var type = arr.First();

      // Rejoins everything after the first '|' so inner definitions keep their own pipes; "c|{0}
      // {1}:s|name°f|x" gives type "c" and value "{0} {1}:s|name°f|x".
      var val = arr.Skip(1).Aggregate((x1, x2) => x1 + "|" + x2);
      switch (type)
      {
        case "s":
          var columnDesc=columnBuilder.GetAttributeDescriptorForColumnId(val);
          if (columnDesc != null)
          {
            return new ExcelColumn(columnDesc);
          }
          return null;
        case "c":
          // The format template is the text before the first ':', and the rest is rejoined with
          // ':' and split on '°'; in the example this gives format "{0} {1}" and sources "s|name"
          // and "f|x".
          var sources = val.Split(':');
          var format = sources.First();
          var subsources = sources.Skip(1)
                            .Aggregate((x1, x2) => x1 + ":" + x2);

          var list = string.IsNullOrEmpty(subsources)
            ? new List<IExcelColumn>()
            : subsources.Split('°')
            .Select(x => GetColumn(x, columnBuilder))
            .IgnoreNulls()
            .ToList();
          // A composite whose sources all fail to parse is dropped, since a CompositeExcelColumn
          // with no sources throws when its values are requested.
          if (list.Empty())
          {
            return null;
          }
          return new CompositeExcelColumn(list, format);
        case "f":
          return new FixedValueExcelColumn(val);
      }
      return null;
    }

  }
}
