/*
 * Has no columns of its own and loads only what the elementary surface reads.
 */
namespace Torvoza.Edm.IfcClasses
{
  public class IfcPlane : IfcElementarySurface
  {
    protected override void LoadValues(System.Data.DataRow row)
    {
      base.LoadValues(row);
    }
  }
}
