/*
 * Loads a permit from a data row, reading the PermitID text column after everything the base class
 * reads.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcPermit : IfcControl
  {
    public IfcIdentifier PermitID { get; private set; }
    protected override void LoadValues(System.Data.DataRow row)
    {
      base.LoadValues(row);
      this.PermitID = row.Field<string>("PermitID");
    }
  }
}
