/*
 * Reads the PredefinedType column of an electric appliance type row after the flow terminal type
 * columns.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcElectricApplianceType : IfcFlowTerminalType
    {
        public IfcElectricApplianceTypeEnum PredefinedType { get; private set; }
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            String pPredefinedType = row.Field<String>("PredefinedType");
            // A null or empty column keeps the enum default, and a name not defined in the enum
            // makes Enum.Parse throw.
            if (!String.IsNullOrEmpty(pPredefinedType)) {
                this.PredefinedType = (IfcElectricApplianceTypeEnum)Enum.Parse(typeof(IfcElectricApplianceTypeEnum), pPredefinedType);
            }
        }
        
    }
}
