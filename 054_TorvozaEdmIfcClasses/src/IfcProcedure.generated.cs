/*
 * Loads a procedure after the base process columns: an identifier, a procedure type name parsed
 * into the enum, and a user defined type label.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcProcedure : IfcProcess
  {
    public IfcIdentifier ProcedureID { get; private set; }
    public IfcProcedureTypeEnum ProcedureType { get; private set; }
    public IfcLabel UserDefinedProcedureType { get; private set; }
    protected override void LoadValues(System.Data.DataRow row)
    {
      base.LoadValues(row);
      this.ProcedureID = row.Field<string>("ProcedureID");
      // Only non-empty text is parsed. A bad name throws before UserDefinedProcedureType is read.
      string _procedureType = row.Field<string>("ProcedureType");
      if (!string.IsNullOrEmpty(_procedureType))
      {
        this.ProcedureType = ((IfcProcedureTypeEnum)System.Enum.Parse(typeof(IfcProcedureTypeEnum), _procedureType));
      }
      this.UserDefinedProcedureType = row.Field<string>("UserDefinedProcedureType");
    }
  }
}
