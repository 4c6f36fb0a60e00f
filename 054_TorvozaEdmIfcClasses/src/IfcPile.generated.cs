/*
 * Loads a pile from a data row, parsing two enum name columns after the base building element
 * columns.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcPile : IfcBuildingElement
  {
    public IfcPileTypeEnum PredefinedType { get; private set; }
    public IfcPileConstructionEnum ConstructionType { get; private set; }
    protected override void LoadValues(System.Data.DataRow row)
    {
      base.LoadValues(row);
      // Each enum column is parsed only when it is non-empty. An unknown name makes Enum.Parse
      // throw, and ConstructionType is then not read.
      string _predefinedType = row.Field<string>("PredefinedType");
      if (!string.IsNullOrEmpty(_predefinedType))
      {
        this.PredefinedType = ((IfcPileTypeEnum)System.Enum.Parse(typeof(IfcPileTypeEnum), _predefinedType));
      }
      string _constructionType = row.Field<string>("ConstructionType");
      if (!string.IsNullOrEmpty(_constructionType))
      {
        this.ConstructionType = ((IfcPileConstructionEnum)System.Enum.Parse(typeof(IfcPileConstructionEnum), _constructionType));
      }
    }
  }
}
