/*
 * Adds no columns; all loading falls to the building element base.
 */
namespace Torvoza.Edm.IfcClasses
{
  public class IfcPlate : IfcBuildingElement
  {
    protected override void LoadValues(System.Data.DataRow row)
    {
      base.LoadValues(row);
    }
  }
}
