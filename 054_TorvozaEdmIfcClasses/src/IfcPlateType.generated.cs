/*
 * Loads a plate type by parsing the PredefinedType name column after the base columns. Null or
 * empty text keeps the default value, and an unknown name throws.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcPlateType : IfcBuildingElementType
  {
    public IfcPlateTypeEnum PredefinedType { get; private set; }
    protected override void LoadValues(System.Data.DataRow row)
    {
      base.LoadValues(row);
      string _predefinedType = row.Field<string>("PredefinedType");
      if (!string.IsNullOrEmpty(_predefinedType))
      {
        this.PredefinedType = ((IfcPlateTypeEnum)System.Enum.Parse(typeof(IfcPlateTypeEnum), _predefinedType));
      }
    }
  }
}
