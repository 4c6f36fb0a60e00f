/*
 * Loads a surface structural member's predefined surface type, parsed from text, and its
 * thickness, after the base member's columns.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcStructuralSurfaceMember : IfcStructuralMember
    {
        public IfcStructuralSurfaceTypeEnum PredefinedType { get; private set; }

        public IfcPositiveLengthMeasure Thickness { get; private set; }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            var enumPredefinedType = row.Field<string>("PredefinedType");
            // Null or empty text skips parsing and keeps the enum's default value.
            if (!string.IsNullOrEmpty(enumPredefinedType))
            {
                PredefinedType = (IfcStructuralSurfaceTypeEnum)Enum.Parse(typeof(IfcStructuralSurfaceTypeEnum), enumPredefinedType);
            }
            // Read without a guard, so a DBNull thickness reaches the conversion as null.
            Thickness = (IfcPositiveLengthMeasure)row.Field<decimal?>("Thickness");
        }
    }
}
