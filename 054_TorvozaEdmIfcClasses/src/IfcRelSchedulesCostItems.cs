/*
 * Cost item scheduling relationship that reads only what the control assignment base class loads.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcRelSchedulesCostItems : IfcRelAssignsToControl
  {
    protected override void LoadValues(DataRow row)
    {
      base.LoadValues(row);
    }
  }
}
