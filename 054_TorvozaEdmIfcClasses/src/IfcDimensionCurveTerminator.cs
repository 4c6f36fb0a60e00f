/*
 * Terminator symbol with a Role that is read as text and parsed into IfcDimensionExtentUsage.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcDimensionCurveTerminator : IfcTerminatorSymbol
    {
        public IfcDimensionExtentUsage Role { get; private set; }


        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            var enumRole = row.Field<string>("Role");

            // Null or empty text keeps Role at the enum default, and a name not in the enum makes
            // Enum.Parse throw.
            if (!String.IsNullOrEmpty(enumRole))
                Role = (IfcDimensionExtentUsage)Enum.Parse(typeof(IfcDimensionExtentUsage), enumRole);
        }
    }
}
