/*
 * Loads a planar structural action's projected-or-true length setting from a data row, after the
 * base action's columns.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcStructuralPlanarAction : IfcStructuralAction
    {
        public IfcProjectedOrTrueLengthEnum ProjectedOrTrue { get; private set; }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            var enumProjectedOrTrue = row.Field<string>("ProjectedOrTrue");
            // Null or empty text keeps the enum default; text that matches no member makes
            // Enum.Parse throw.
            if (!string.IsNullOrEmpty(enumProjectedOrTrue))
            {
                ProjectedOrTrue = (IfcProjectedOrTrueLengthEnum)Enum.Parse(typeof(IfcProjectedOrTrueLengthEnum), enumProjectedOrTrue);
            }
        }
    }
}
