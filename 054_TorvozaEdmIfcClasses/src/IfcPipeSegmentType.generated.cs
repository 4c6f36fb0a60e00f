/*
 * Reads the base flow segment columns and then the PredefinedType name. A name that is not an enum
 * member makes Enum.Parse throw.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcPipeSegmentType : IfcFlowSegmentType
  {
    public IfcPipeSegmentTypeEnum PredefinedType { get; private set; }
    protected override void LoadValues(System.Data.DataRow row)
    {
      base.LoadValues(row);
      string _predefinedType = row.Field<string>("PredefinedType");
      if (!string.IsNullOrEmpty(_predefinedType))
      {
        this.PredefinedType = ((IfcPipeSegmentTypeEnum)System.Enum.Parse(typeof(IfcPipeSegmentTypeEnum), _predefinedType));
      }
    }
  }
}
