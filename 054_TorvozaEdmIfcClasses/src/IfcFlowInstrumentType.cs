using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Type object whose only own value is PredefinedType, parsed from the stored enum name.
    /// </summary>
    public class IfcFlowInstrumentType : IfcDistributionControlElementType
    {

        #region Properties
        
        /// <summary>
        /// Identifies the predefined types of a flow instrument type from which the type required may be set.
        /// </summary>
        public IfcFlowInstrumentTypeEnum PredefinedType { get; private set; }

        #endregion

        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
            var iPredefinedType = row.Field<string>("PredefinedType");
            // Null or empty leaves the enum default; a name outside IfcFlowInstrumentTypeEnum
            // makes Enum.Parse throw.
            if (!string.IsNullOrEmpty(iPredefinedType)) PredefinedType = (IfcFlowInstrumentTypeEnum) Enum.Parse(typeof(IfcFlowInstrumentTypeEnum), iPredefinedType);
        }
    }
}
