/*
 * Reads the PredefinedType column of an electric time control type row after the flow controller
 * type columns.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcElectricTimeControlType : IfcFlowControllerType
    {
        public IfcElectricTimeControlTypeEnum PredefinedType { get; private set; }
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            String pPredefinedType = row.Field<String>("PredefinedType");
            // A null or empty value keeps the default member, and a name missing from the enum
            // makes Enum.Parse throw.
            if (!String.IsNullOrEmpty(pPredefinedType)) {
                this.PredefinedType = (IfcElectricTimeControlTypeEnum)Enum.Parse(typeof(IfcElectricTimeControlTypeEnum), pPredefinedType);
            }
        }
        
    }
}
