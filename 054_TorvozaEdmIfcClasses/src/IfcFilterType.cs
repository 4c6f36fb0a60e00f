using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Type object whose only own value is PredefinedType, parsed by name from the row.
    /// </summary>
    public class IfcFilterType : IfcFlowTreatmentDeviceType
    {

        #region Properties
        
        /// <summary>
        /// Identifies the predefined types of a filter type from which the type required may be set.
        /// </summary>
        public IfcFilterTypeEnum PredefinedType { get; private set; }

        #endregion

        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
            var iPredefinedType = row.Field<string>("PredefinedType");
            // Null or empty keeps the enum default; an unknown name makes Enum.Parse throw and
            // stops the load.
            if (!string.IsNullOrEmpty(iPredefinedType)) PredefinedType = (IfcFilterTypeEnum) Enum.Parse(typeof(IfcFilterTypeEnum), iPredefinedType);
        }
    }
}
