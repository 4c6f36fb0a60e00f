/*
 * Repeats one constant string for every exported item; it serializes as "f|" plus the value and
 * displays the value in quotes.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace SYVARO.ExcelExport.ExcelColumns
{
  /// <summary>
  ///   Class that is able to return value independently of dataSource passed to <see cref="Values" />
  /// </summary>
  public class FixedValueExcelColumn : IExcelColumn
  {
    public FixedValueExcelColumn(string value)
    {
      Value = value;
    }

    public string Definition => "f|" + Value;

    public string Format => "C";

    public string DisplayName => "\"" + Value + "\"";

    public string Value { get; set; }

    public IList<AttributeDefinition> AttributeDefinitions
    {
      get
      {
        return new List<AttributeDefinition>();
      }
    }

    public IList<object> Values(IEnumerable<DbParametricItem> dataSource)
    {
      // One copy per item keeps the list as long as the data source, so it aligns with other
      // columns when they are combined.
      return dataSource.Select(x => Value)
        .ToList();
    }

    public override string ToString()
    {
      return DisplayName;
    }
  }
}
