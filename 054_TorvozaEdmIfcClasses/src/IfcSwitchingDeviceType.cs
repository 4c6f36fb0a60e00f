using System;
using System.Linq;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Defines a pre-defined object type for a switching device that behaves as a flow controller.
    /// </summary>
    /// <remarks>NOTE The pre-defined type indicates the type of switching device (such as VALVE, CONTACTOR, BREAKER).</remarks>
    public class IfcSwitchingDeviceType : IfcFlowControllerType
    {
        /// <summary>
        /// Identifies the predefined types of a switching device element from which the type required may be set.
        /// </summary>
        public IfcSwitchingDeviceTypeEnum PredefinedType { get; private set; }

        /// <summary>
        /// The predefined type is parsed only when present.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            var enumPredefinedType = row.Field<string>("PredefinedType");
            // Null or empty text keeps the default enum member; unknown text makes Enum.Parse
            // throw.
            if (!string.IsNullOrEmpty(enumPredefinedType))
            {
                PredefinedType = (IfcSwitchingDeviceTypeEnum)Enum.Parse(typeof(IfcSwitchingDeviceTypeEnum), enumPredefinedType);
            }
        }
    }
}
