using System;
using System.Data;

using Torvoza.Edm.IfcClasses.EnumTypes;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    ///  The type of the tank.
    /// </summary>
    public class IfcTankType : IfcFlowStorageDeviceType
    {
        /// <summary>
        /// Enumeration that defines the different types of tanks.
        /// </summary>
        public IfcTankTypeEnum PredefinedType { get; private set; }

        /// <summary>
        /// Parses the enum by name after the base type values are loaded.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            string PredefinedType = row.Field<string>("PredefinedType");
            // A null or empty string leaves PredefinedType at the enum's default; a non-matching
            // name makes Enum.Parse throw, and the match is case-sensitive.
            if (!String.IsNullOrEmpty(PredefinedType))
                this.PredefinedType = (IfcTankTypeEnum)Enum.Parse(typeof(IfcTankTypeEnum), PredefinedType);
        }
    }
}
