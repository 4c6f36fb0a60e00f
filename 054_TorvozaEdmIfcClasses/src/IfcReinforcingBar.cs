/*
 * Reads one reinforcing bar record from a DataRow into read-only properties, after the base class
 * has loaded its inherited columns. The three measures come straight from nullable decimal
 * columns. The role and surface columns hold enum member names as text.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcReinforcingBar : IfcReinforcingElement
    {
        public IfcPositiveLengthMeasure NominalDiameter { get; private set; }
        public IfcAreaMeasure CrossSectionArea { get; private set; }
        public IfcPositiveLengthMeasure BarLength { get; private set; }
        public IfcReinforcingBarRoleEnum BarRole { get; private set; }
        public IfcReinforcingBarSurfaceEnum BarSurface { get; private set; }

        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
            NominalDiameter = row.Field<decimal?>("NominalDiameter");
            CrossSectionArea = row.Field<decimal?>("CrossSectionArea");
            BarLength = row.Field<decimal?>("BarLength");
            var _BarRole = row.Field<string>("BarRole");
            // A null or empty cell skips the parse and leaves BarRole at the enum's default value.
            // A name that is not a member makes Enum.Parse throw an ArgumentException, and the
            // match is case-sensitive. The same holds for BarSurface below.
            if (!string.IsNullOrEmpty(_BarRole)) BarRole = (IfcReinforcingBarRoleEnum)Enum.Parse(typeof(IfcReinforcingBarRoleEnum), _BarRole);
            var _BarSurface = row.Field<string>("BarSurface");
            if (!string.IsNullOrEmpty(_BarSurface)) BarSurface = (IfcReinforcingBarSurfaceEnum)Enum.Parse(typeof(IfcReinforcingBarSurfaceEnum), _BarSurface);
        }
    }
}
