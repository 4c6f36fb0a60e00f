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
    ///<para>
    ///Alternative formulation for IfcAxis2Placement2D:
    ///<pre>
    ///ENTITY IfcAxis2Placement2D
    /// SUBTYPE OF (IfcPlacement);
    ///WHERE
    ///  WR1: HIINDEX (SELF\IfcPlacement.Location.Coordinates) = 1;
    ///  WR2: HIINDEX (SELF\IfcPlacement.RefDirection.DirectionRatios) &lt;= 2;
    ///  WR3: SELF\IfcPlacement.RefDirection.DirectionRatios [1] &lt;&gt; 0.0
    ///    OR SELF\IfcPlacement.RefDirection.DirectionRatios [2] &lt;&gt; 0.0;
    ///END_ENTITY;
    ///<pre>
    ///</para>
    ///</summary>
    public class IfcAxis2Placement2D : IfcPlacement, IfcAxis2Placement
    {
        /// <summary>
        /// <para>
        /// The RefDirection is given a direction vector, which defines the x direction of a 2D Cartesian coordinate system. It is not necessarily normal to the orthogonal projection of the y axis from the reference x axis defined by the direction vector. If the attribute is not provided, the x axis of the parent system is used.
        /// </para> 
        /// HISTORY: Attribute has been optional.
        /// </summary>
        public IfcDirection RefDirection
        {
            // A null result means no RefDirection was stored. This class does not substitute the
            // parent's x axis.
            get
            {
                if (refRefDirection == null) return null;
                return ObjectStore.Get<IfcDirection>((IInstance)refRefDirection);
            }
            set
            {
                // The attribute is written to the store before the cached reference is replaced.
                ObjectStore.SetInstanceAttribute(this, @"RefDirection", value);
                refRefDirection = value;
            }
        }
        private IfcDirection refRefDirection;

        /// <summary>
        /// Location is loaded by IfcPlacement first. This method adds only the optional
        /// RefDirection.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            long? valRefDirection = row.Field<long?>("RefDirection");
            // The id is narrowed from long to int. A null column keeps the direction absent.
            if (valRefDirection.HasValue) refRefDirection = ObjectStore.Get<IfcDirection>((int)valRefDirection.Value);
        }
    }
}
