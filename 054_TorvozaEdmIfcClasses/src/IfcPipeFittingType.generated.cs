/*
 * Loads a pipe fitting type, parsing PredefinedType from its name after the base columns. A null
 * or empty name leaves the default value.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcPipeFittingType : IfcFlowFittingType
  {
    public IfcPipeFittingTypeEnum PredefinedType { get; private set; }
    protected override void LoadValues(System.Data.DataRow row)
    {
      base.LoadValues(row);
      string _predefinedType = row.Field<string>("PredefinedType");
      if (!string.IsNullOrEmpty(_predefinedType))
      {
        this.PredefinedType = ((IfcPipeFittingTypeEnum)System.Enum.Parse(typeof(IfcPipeFittingTypeEnum), _predefinedType));
      }
    }
  }
}
