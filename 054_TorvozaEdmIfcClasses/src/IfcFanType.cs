using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Type object whose only own value is PredefinedType, parsed from the enum name stored in the
    /// row.
    /// </summary>
    public class IfcFanType : IfcFlowMovingDeviceType
    {

        #region Properties
        
        /// <summary>
        /// Identifies the predefined types of a fan type from which the type required may be set.
        /// </summary>
        public IfcFanTypeEnum PredefinedType { get; private set; }

        #endregion

        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
            var iPredefinedType = row.Field<string>("PredefinedType");
            // A null or empty column leaves the enum default; Enum.Parse is case-sensitive here
            // and throws on an unknown name.
            if (!string.IsNullOrEmpty(iPredefinedType)) PredefinedType = (IfcFanTypeEnum) Enum.Parse(typeof(IfcFanTypeEnum), iPredefinedType);
        }
    }
}
