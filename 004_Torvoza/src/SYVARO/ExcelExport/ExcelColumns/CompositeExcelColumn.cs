using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Excel;
using Torvoza.Galtenix.Language;

namespace SYVARO.ExcelExport.ExcelColumns
{
  /// <summary>
  ///   Class that is able to combine values of several <see cref="IExcelColumn" />s using format template. If there are no
  ///   <see cref="IExcelColumn" />s inside, throws <see cref="ExcelWrapperException" />
  /// </summary>
  public class CompositeExcelColumn : IExcelColumn
  {
    public CompositeExcelColumn(IList<IExcelColumn> sources, string formatTemplate)
    {
      Sources = sources;
      FormatTemplate = formatTemplate;
    }

    public string FormatTemplate { get; set; }
    public IList<IExcelColumn> Sources { get; set; }

    public string Definition
    {
      get
      {
        var sourcesDefinitions =
          Sources.Select(x => x.Definition)
            .ToArray();
        if (!sourcesDefinitions.Any())
        {
          // Empty sources still give a "c|template:" definition, but GetColumn reads that back as
          // null, so an empty composite does not survive saving.
          return "c|" + FormatTemplate + ":";
        }
        // Saved as "c|" template ":" then source definitions joined by "°", e.g. "c|{0}
        // {1}:s|a°f|x".
        return "c|" + FormatTemplate + ":" + 
               sourcesDefinitions.Aggregate((s1, s2) => s1 + "°" + s2);
      }
    }

    public string Format => "C";

    public string DisplayName => "Composite column ({0} column(s))".FormatWith(Sources.Count);

    public IList<AttributeDefinition> AttributeDefinitions => Sources.SelectMany(x => x.AttributeDefinitions).ToList();

    /// <summary>
    ///   Returns composed list of values of every source in <see cref="Sources" />, ignoring composite sources (to prevent
    ///   infinite recursion)
    /// </summary>
    public IList<object> Values(IEnumerable<DbParametricItem> dataSource)
    {
      if (!Sources.Any())
      {
        throw new ExcelWrapperException(
          Language.GetLang("LANG_NO_SOURCES_DEFINED_FOR_COMPOSITE_COLUMN"));
      }
      var allResults = Sources.Select(x => x.Values(dataSource)).ToList();
      // Every source is assumed to return one value per item, so the first source's count is used
      // for all rows.
      var count = allResults.First().Count();
      var resultingObjects = new List<object>();
      for (var i = 0; i < count; i++)
      {
        var indexedI = i;
        var args = allResults.Select(x => x[indexedI]).ToArray();
        string formattedString;
        try
        {
          // A template referring to more arguments than there are sources throws FormatException;
          // that row gets an error text instead of stopping the export.
          formattedString=FormatTemplate.FormatWith(args);
        }
        catch (FormatException e)
        {
          formattedString = Language.GetLang("LANG_ERROR")+": "+e.Message;
        }
        resultingObjects.Add(formattedString);
      }
      return resultingObjects;
    }

    public override string ToString()
    {
      return DisplayName;
    }
  }
}
