using System;
using System.Data;
using System.Linq;

using Torvoza.Edm.IfcClasses.EnumTypes;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// The type of the transformer.
    /// </summary>
    public class IfcTransformerType : IfcEnergyConversionDeviceType
    {
        /// <summary>
        /// Identifies the predefined types of a transformer from which the type required may be set
        /// </summary>
        public IfcTransformerTypeEnum PredefinedType { get; private set; }

        /// <summary>
        /// Loads the base type values, then the predefined transformer type.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            string PredefinedType = row.Field<string>("PredefinedType");
            // A null or empty string keeps the enum default; a name not in the enum throws.
            if (!String.IsNullOrEmpty(PredefinedType))
                this.PredefinedType = (IfcTransformerTypeEnum)Enum.Parse(typeof(IfcTransformerTypeEnum), PredefinedType);
        }

    }
}
