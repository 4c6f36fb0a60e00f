/*
 * Loads building element types: the abstract IfcBuildingElementType only forwards rows, while
 * IfcBeamType adds a PredefinedType enum parsed from text.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System;
    using System.Data;

    public abstract class IfcBuildingElementType : IfcElementType
    {
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }
    }

    public class IfcBeamType : IfcBuildingElementType
    {
        public IfcBeamTypeEnum PredefinedType
        {
            get;
            private set;
        }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            string tmpPredefinedType = row.Field<string>("PredefinedType");
            // Null or empty text leaves the default zero enum value; text naming no member makes
            // Enum.Parse throw an ArgumentException.
            if (!string.IsNullOrEmpty(tmpPredefinedType)) { this.PredefinedType = (IfcBeamTypeEnum)Enum.Parse(typeof(IfcBeamTypeEnum), tmpPredefinedType); }
        }
    }
}
