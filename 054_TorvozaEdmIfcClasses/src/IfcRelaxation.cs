/*
 * Reads two ratio measures straight from decimal columns, without calling any base LoadValues, and
 * converts each through its explicit IfcNormalisedRatioMeasure cast.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcRelaxation : EdmInstance
  {
    public IfcNormalisedRatioMeasure RelaxationValue { get; private set; }

    public IfcNormalisedRatioMeasure InitialStress { get; private set; }

    protected override void LoadValues(DataRow row)
    {
      RelaxationValue = (IfcNormalisedRatioMeasure)row.Field<decimal?>("RelaxationValue");
      InitialStress = (IfcNormalisedRatioMeasure)row.Field<decimal?>("InitialStress");
    }
  }
}
