using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Type object whose only own value is PredefinedType, parsed from the stored enum name.
    /// </summary>
    public class IfcFlowMeterType : IfcFlowControllerType
    {

        #region Properties
        
        /// <summary>
        /// Identifies the predefined types of a flow meter type from which the type required may be set.
        /// </summary>
        public IfcFlowMeterTypeEnum PredefinedType { get; private set; }

        #endregion

        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
            var iPredefinedType = row.Field<string>("PredefinedType");
            // Null or empty keeps the enum default; an unknown name throws from Enum.Parse.
            if (!string.IsNullOrEmpty(iPredefinedType)) PredefinedType = (IfcFlowMeterTypeEnum) Enum.Parse(typeof(IfcFlowMeterTypeEnum), iPredefinedType);
        }
    }
}
