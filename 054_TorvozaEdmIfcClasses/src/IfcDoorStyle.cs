/*
 * Loads a door style's operation and construction enums and two nullable flags from a data row,
 * after the base type has read its own columns.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcDoorStyle : IfcTypeProduct
    {
        public IfcDoorStyleOperationEnum OperationType { get; private set; }
        public IfcDoorStyleConstructionEnum ConstructionType { get; private set; }
        public Boolean? ParameterTakesPrecedence { get; private set; }
        public Boolean? Sizeable { get; private set; }
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            String pOperationType = row.Field<String>("OperationType");
            // A blank column leaves the enum at its default, while Enum.Parse is case-sensitive
            // and throws on any name the enum does not define, such as a lower-case spelling.
            if (!String.IsNullOrEmpty(pOperationType)) {
                this.OperationType = (IfcDoorStyleOperationEnum)Enum.Parse(typeof(IfcDoorStyleOperationEnum), pOperationType);
            }
            String pConstructionType = row.Field<String>("ConstructionType");
            if (!String.IsNullOrEmpty(pConstructionType)) {
                this.ConstructionType = (IfcDoorStyleConstructionEnum)Enum.Parse(typeof(IfcDoorStyleConstructionEnum), pConstructionType);
            }
            // Nullable, so a DBNull column gives null rather than false.
            this.ParameterTakesPrecedence = row.Field<Boolean?>("ParameterTakesPrecedence");
            this.Sizeable = row.Field<Boolean?>("Sizeable");
        }
        
    }
}
