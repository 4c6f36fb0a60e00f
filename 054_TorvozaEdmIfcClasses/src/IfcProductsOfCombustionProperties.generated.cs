/*
 * Loads combustion product properties after the base material property columns: a specific heat
 * capacity and three content ratios. Each comes from a nullable decimal column, where DBNull
 * yields null.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcProductsOfCombustionProperties : IfcMaterialProperties
  {
    public IfcSpecificHeatCapacityMeasure SpecificHeatCapacity { get; private set; }
    public IfcPositiveRatioMeasure N20Content { get; private set; }
    public IfcPositiveRatioMeasure COContent { get; private set; }
    public IfcPositiveRatioMeasure CO2Content { get; private set; }
    protected override void LoadValues(System.Data.DataRow row)
    {
      base.LoadValues(row);
      this.SpecificHeatCapacity = row.Field<decimal?>("SpecificHeatCapacity");
      this.N20Content = row.Field<decimal?>("N20Content");
      this.COContent = row.Field<decimal?>("COContent");
      this.CO2Content = row.Field<decimal?>("CO2Content");
    }
  }
}
