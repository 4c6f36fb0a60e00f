/*
 * Loads a boiler type row, adding only its PredefinedType enum to the device-type columns.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System;
    using System.Data;

    public class IfcBoilerType : IfcEnergyConversionDeviceType
    {
        public IfcBoilerTypeEnum PredefinedType
        {
            get;
            private set;
        }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            string tmpPredefinedType = row.Field<string>("PredefinedType");
            // Null or empty text keeps the enum's default zero value; unrecognised text makes
            // Enum.Parse throw.
            if (!string.IsNullOrEmpty(tmpPredefinedType)) { this.PredefinedType = (IfcBoilerTypeEnum)Enum.Parse(typeof(IfcBoilerTypeEnum), tmpPredefinedType); }
        }
    }
}
