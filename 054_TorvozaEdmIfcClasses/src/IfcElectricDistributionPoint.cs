/*
 * Loads a distribution point's function enum and a free-text function label from a data row, after
 * the flow controller columns are read.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcElectricDistributionPoint : IfcFlowController
    {
        public IfcElectricDistributionPointFunctionEnum DistributionPointFunction { get; private set; }
        public IfcLabel UserDefinedFunction { get; private set; }
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            String pDistributionPointFunction = row.Field<String>("DistributionPointFunction");
            // A blank column leaves the enum at its default, and an undefined name makes
            // Enum.Parse throw before UserDefinedFunction is read.
            if (!String.IsNullOrEmpty(pDistributionPointFunction)) {
                this.DistributionPointFunction = (IfcElectricDistributionPointFunctionEnum)Enum.Parse(typeof(IfcElectricDistributionPointFunctionEnum), pDistributionPointFunction);
            }
            // Read as a plain string, whatever the enum column held, and assigned through the
            // label type's conversion from String.
            this.UserDefinedFunction = row.Field<String>("UserDefinedFunction");
        }
        
    }
}
