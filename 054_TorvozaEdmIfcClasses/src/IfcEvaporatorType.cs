/*
 * Reads the PredefinedType column of an evaporator type row after the energy conversion device
 * type columns.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcEvaporatorType : IfcEnergyConversionDeviceType
    {
        public IfcEvaporatorTypeEnum PredefinedType { get; private set; }
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            String pPredefinedType = row.Field<String>("PredefinedType");
            // A blank value leaves the default member, and a name the enum does not define makes
            // Enum.Parse throw.
            if (!String.IsNullOrEmpty(pPredefinedType)) {
                this.PredefinedType = (IfcEvaporatorTypeEnum)Enum.Parse(typeof(IfcEvaporatorTypeEnum), pPredefinedType);
            }
        }
        
    }
}
