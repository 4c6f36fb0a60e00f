using System;
using System.Data;
using System.Runtime.CompilerServices;

namespace Ifc.Base.IfcClasses
{
    ///<summary>
    ///<para>
    ///The IfcAxis1Placement is used to place the main axes (X and Z) of one Cartesian coordinate system (or local placement) relative to a main axis (X) of another Cartesian coordinate system (or the relative placement).
    ///</para> 
    ///<para>
    ///<div style="background:#eeeeee;padding:10px;border:1px solid silver">
    ///<p><a href="https://standards.buildingsmart.org/IFC/RELEASE/IFC4/ADD2_TC1/HTML/link/ifccartesiantransformationoperator3dnonuniform.htm">IfcCartesianTransformationOperator3DnonUniform</a> - for scaling of the geometry.</p>
    ///<p><a href="https://standards.buildingsmart.org/IFC/RELEASE/IFC4/ADD2_TC1/HTML/link/ifccartesiantransformationoperator3d.htm">IfcCartesianTransformationOperator3D</a> - for translation and rotation only.</p>
    ///</div>
    ///</para>
    ///</summary>
    public class IfcAxis1Placement : IfcPlacement
    {
        /// <summary>
        /// <para>
        /// The axis is given by the two points Location and Axis, which are attributes of the supertype IfcPlacement and the IfcAxis1Placement, respectively. If this attribute is not provided, the local Z axis of the parent is used as Axis.
        /// </para> 
        /// HISTORY: Attribute has been optional.
        /// </summary>
        public IfcDirection Axis
        {
            // When Axis is null the getter returns null. Any fallback to the parent's Z axis is up
            // to the caller.
            get
            {
                if (refAxis == null) return null;
                return ObjectStore.Get<IfcDirection>((IInstance)refAxis);
            }
            set
            {
                // The store write comes before the field assignment, so the cache only changes
                // after the store accepts the value.
                ObjectStore.SetInstanceAttribute(this, @"Axis", value);
                refAxis = value;
            }
        }
        private IfcDirection refAxis;

        /// <summary>
        /// Location comes from IfcPlacement via base.LoadValues. Only Axis is read here.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            long? valAxis = row.Field<long?>("Axis");
            // A null Axis column leaves refAxis null, which the getter reports as absent.
            if (valAxis.HasValue) refAxis = ObjectStore.Get<IfcDirection>((int)valAxis.Value);
        }
    }
}
