/*
 * Nesting relationship that reads only the columns its decomposition base class loads.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcRelNests : IfcRelDecomposes
  {
    protected override void LoadValues(DataRow row)
    {
      base.LoadValues(row);
    }
  }
}
