/*
 * Reads the PredefinedType column of an evaporative cooler type row after the energy conversion
 * device type columns.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcEvaporativeCoolerType : IfcEnergyConversionDeviceType
    {
        public IfcEvaporativeCoolerTypeEnum PredefinedType { get; private set; }
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            String pPredefinedType = row.Field<String>("PredefinedType");
            // A null or empty column keeps the enum default, and an undefined or mis-cased name
            // makes Enum.Parse throw.
            if (!String.IsNullOrEmpty(pPredefinedType)) {
                this.PredefinedType = (IfcEvaporativeCoolerTypeEnum)Enum.Parse(typeof(IfcEvaporativeCoolerTypeEnum), pPredefinedType);
            }
        }
        
    }
}
