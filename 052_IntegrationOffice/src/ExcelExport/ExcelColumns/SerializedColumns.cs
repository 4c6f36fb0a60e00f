/*
 * Rebuilds export columns from their serialized definitions. FromString creates a property mapper
 * and a column builder for TItem on each call and parses each definition with GetColumn. GetColumn
 * dispatches on the text before the first '|': s for an attribute column, c for a composite whose
 * children are parsed recursively, and f for a fixed value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.Infrastructure;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Integration.Concepts;

namespace Integration.Office.ExcelExport.ExcelColumns
{
  /// <summary>
  /// Zur Deserialisierung der Excel-Spalten
  /// </summary>
  public static class SerializedColumns
  {
    public static IList<IExcelColumn> FromString<TItem>(string[] columns) where TItem : DbParametricItem, new()
    {
      var mapper = LegacyItemPropertyMapperFactory.Create<TItem>();
      var builder = new ItemPropertyMapperExcelColumnBuilder<TItem>(AvailableAttributeHierarchyBuilder.Create<TItem>(mapper, new ExcelExportAvailableAttributeRuleProvider()), ItemPropertyMapperAttributeDescriptorBuilder.Create<TItem>(mapper));

      var result = new List<IExcelColumn>();
      // Null or empty input returns null, not an empty list.
      if (columns == null || !columns.Any())
      {
        return null;
      }

      foreach (var column in columns)
      {
        // A definition that throws while parsing is skipped silently, and the remaining
        // definitions are still parsed.
        try
        {
          var col = GetColumn(column, builder);
          if (col != null)
          {
            result.Add(col);
          }
        }
        catch (Exception)
        {
        }
      }
      return result.IgnoreNulls().ToList();
    }

    public static IExcelColumn GetColumn(string definition, IExcelColumnBuilder columnBuilder)
    {
      if (string.IsNullOrEmpty(definition))
      {
        return null;
      }
      var typeChar = definition.Split('|').First();
      // Everything after the first '|' is rejoined with '|'. A definition with no '|' leaves
      // nothing for Aggregate, which then throws, and FromString skips that definition.
      var rest = definition.Split('|').Skip(1).Aggregate((x1, x2) => x1 + "|" + x2);

      switch (typeChar)
      {
        case "s": // Fachliches Attribut
          var attributeDescriptor = columnBuilder.GetAttributeDescriptorForColumnId(rest);

          if (attributeDescriptor != null)
          {
            return new ExcelColumn(attributeDescriptor);
          }

          return null;
        case "c": // Kompositionsspalten
          var compositionName = rest.Split(':').First();
          // The template is the text before the first ':', and the rest, rejoined with ':', is
          // split on '°' into child definitions. For example, "c|{0}-{1}:s|A°s|B" gives template
          // "{0}-{1}" with children s|A and s|B. A rest with no ':' makes Aggregate throw.
          var comporitionCols = rest.Split(':').Skip(1).Aggregate((x1, x2) => x1 + ":" + x2);

          List<IExcelColumn> children;
          if (string.IsNullOrEmpty(comporitionCols))
          {
            children = new List<IExcelColumn>();
          }
          else
          {
            children = comporitionCols.Split('°').Select(x => GetColumn(x, columnBuilder)).IgnoreNulls().ToList();
          }

          // A composite whose children all fail to resolve is dropped, so
          // CompositeExcelColumn.Values never meets the no-sources exception for columns built
          // here.
          if (children.Empty())
          {
            return null;
          }

          return new CompositeExcelColumn(children, compositionName);
        case "f": // fixe Werte
          return new FixedValueExcelColumn(rest);
        default:
          return null;
      }
    }
  }
}
