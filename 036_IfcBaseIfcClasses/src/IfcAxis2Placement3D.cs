using System;
using System.Linq;
using System.Data;
using System.Runtime.CompilerServices;

namespace Ifc.Base.IfcClasses
{
    ///<summary>
    ///<para>
    ///The IfcAxis2Placement is used to place the main axes (X, Y, and Z) of one Cartesian coordinate system (or local placement) relative to another Cartesian coordinate system (or the parent placement). An IfcAxis2Placement and the one it references may be coincident in dimensionality (the axes are 3D) or they may differ in dimensionality (the axes are 2D and the referenced axes are 3D, or vice versa). If the subtype IfcAxis2Placement3D is explicitly provided, then the three main axes (X, Y, and Z) are used.
    ///</para> 
    ///<para>
    ///<div style="background:#eeeeee;padding:10px;border:1px solid silver">
    ///<p><a href="https://standards.buildingsmart.org/IFC/RELEASE/IFC4/ADD2_TC1/HTML/link/ifccartesiantransformationoperator2dnonuniform.htm">IfcCartesianTransformationOperator2DnonUniform</a> - for scaling of the geometry.</p>
    ///<p><a href="https://standards.buildingsmart.org/IFC/RELEASE/IFC4/ADD2_TC1/HTML/link/ifccartesiantransformationoperator2d.htm">IfcCartesianTransformationOperator2D</a> - for translation and rotation only.</p>
    ///</div>
    ///</para>
    ///</summary>
    public class IfcAxis2Placement3D : IfcPlacement, IfcAxis2Placement
    {
        /// <summary>
        /// <para>
        /// The axis is given by the two points Location and Axis, which are attributes of the supertype IfcPlacement and subtype IfcAxis1Placement, respectively. If this attribute is not given, the local Z axis of the parent is used as Axis.
        /// </para> 
        /// HISTORY: Attribute has been optional.
        /// </summary>
        public IfcDirection Axis
        {
            // Axis is optional, so a null field returns null rather than a default Z direction.
            get
            {
                if (refAxis == null) return null;
                return ObjectStore.Get<IfcDirection>((IInstance)refAxis);
            }
            set
            {
                // The store update precedes caching, and that order holds for both direction
                // setters.
                ObjectStore.SetInstanceAttribute(this, @"Axis", value);
                refAxis = value;
            }
        }
        private IfcDirection refAxis;
        /// <summary>
        /// <para>
        /// The RefDirection is given a direction vector, which defines the x direction of a 3D Cartesian coordinate system. It is not necessarily normal to the orthogonal projection of the y axis from the reference x axis defined by the direction vector. If the attribute is not provided, the x axis of the parent system is used.
        /// </para> 
        /// HISTORY: Attribute has been optional.
        /// </summary>
        public IfcDirection RefDirection
        {
            // RefDirection is resolved independently of Axis. Either one may be present without
            // the other.
            get
            {
                if (refRefDirection == null) return null;
                return ObjectStore.Get<IfcDirection>((IInstance)refRefDirection);
            }
            set
            {
                // The store is written first, then the local reference is cached.
                ObjectStore.SetInstanceAttribute(this, @"RefDirection", value);
                refRefDirection = value;
            }
        }
        private IfcDirection refRefDirection;

        /// <summary>
        /// The base placement loads first, then Axis and RefDirection are each loaded only when
        /// their column is non-null.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            long? valAxis = row.Field<long?>("Axis");
            // Ids are narrowed from long to int for lookup. For example, a stored 42 resolves to
            // the instance with id 42.
            if (valAxis.HasValue) refAxis = ObjectStore.Get<IfcDirection>((int)valAxis.Value);
            long? valRefDirection = row.Field<long?>("RefDirection");
            // A null RefDirection column leaves the field null even when Axis was loaded.
            if (valRefDirection.HasValue) refRefDirection = ObjectStore.Get<IfcDirection>((int)valRefDirection.Value);
        }
    }
}
