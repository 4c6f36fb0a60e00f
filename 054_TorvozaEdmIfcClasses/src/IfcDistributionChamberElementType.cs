/*
 * Chamber element type that adds a PredefinedType, parsed by name from a text column after the
 * base type loads.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcDistributionChamberElementType : IfcDistributionFlowElementType
    {
        public IfcDistributionChamberElementTypeEnum PredefinedType { get; private set; }


        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            var enumPredefinedType = row.Field<string>("PredefinedType");

            // Null or empty text leaves PredefinedType at the enum default, and a name not in the
            // enum throws.
            if (!String.IsNullOrEmpty(enumPredefinedType))
                PredefinedType = (IfcDistributionChamberElementTypeEnum)Enum.Parse(typeof(IfcDistributionChamberElementTypeEnum), enumPredefinedType);
        }
    }
}
