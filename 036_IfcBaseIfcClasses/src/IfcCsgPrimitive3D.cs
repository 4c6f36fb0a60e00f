using Ifc.Base.IfcClasses;
using System.Data;

namespace Ifc.Base.IfcClasses {
    /// <summary>
    /// EXPRESS specification:
    /// <code>
    /// ENTITY IfcCsgPrimitive3D
    ///  ABSTRACT SUPERTYPE OF (ONEOF (IfcBlock, IfcRectangularPyramid, IfcRightCircularCone, IfcRightCircularCylinder, IfcSphere))
    ///  SUBTYPE OF (IfcGeometricRepresentationItem);
    /// 	Position	 : IfcAxis2Placement3D;
    /// END_ENTITY; -- IfcCsgPrimitive3D
    /// </code>
    /// </summary>
    public abstract class IfcCsgPrimitive3D : IfcGeometricRepresentationItem, IfcBooleanOperand, IfcCsgSelect {

        /// <summary>
        /// Cached reference to the placement; null until it is loaded or set.
        /// </summary>
        private IfcAxis2Placement3D refPosition;
        /// <summary>
        /// Reads resolve through the store, so the returned object comes from the store rather than
        /// from this cached field.
        /// </summary>
        public IfcAxis2Placement3D Position { get { if (refPosition == null) { return null; } else return ObjectStore.Get(refPosition); } set { ObjectStore.SetInstanceAttribute(this, "Position", value); refPosition = value; } }

        /// <summary>
        /// The base class loads first, then the placement id is read from the row.
        /// </summary>
        protected override void LoadValues(DataRow row) {
            base.LoadValues(row);
            var temp0 = row.Field<long?>("Position");
            if (temp0.HasValue) { refPosition = ObjectStore.Get<IfcAxis2Placement3D>((int)temp0.Value, false); }
        }
	}
}
