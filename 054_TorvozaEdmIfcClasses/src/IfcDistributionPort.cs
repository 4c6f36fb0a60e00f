/*
 * Port that adds a FlowDirection, parsed by enum name from its column once IfcPort has loaded.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcDistributionPort : IfcPort
    {
        public IfcFlowDirectionEnum FlowDirection { get; private set; }


        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            var enumFlowDirection = row.Field<string>("FlowDirection");

            // Null or empty text keeps the enum default, and unknown text throws.
            if (!String.IsNullOrEmpty(enumFlowDirection))
                FlowDirection = (IfcFlowDirectionEnum)Enum.Parse(typeof(IfcFlowDirectionEnum), enumFlowDirection);
        }
    }
}
