/*
 * Adds no columns of its own; all loading comes from the planar extent.
 */
namespace Torvoza.Edm.IfcClasses
{
  public class IfcPlanarBox : IfcPlanarExtent
  {
    protected override void LoadValues(System.Data.DataRow row)
    {
      base.LoadValues(row);
    }
  }
}
