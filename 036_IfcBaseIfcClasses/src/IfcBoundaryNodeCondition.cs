using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ifc.Base.IfcClasses
{
    ///<summary>
    ///<para>
    ///Nodes boundary conditions defines boundary condition at a point represented by support stiffness matrix. The boundary node condition is defined using a global definition of stiffness, expressed as a force or moment required to produce unit translational or rotational displacement.
    ///</para> 
    /// NOTE: This representation of a nodal support is based on the definition of the support condition provided in CIS/2 Version 2.0, the STEP Application Protocol for structural analysis (ISO/DIS 10303-wd, ap 209).
    ///<para>
    ///HISTORY: New entity in IFC Release 2x2.
    ///</para>
    ///</summary>
    public class IfcBoundaryNodeCondition : IfcBoundaryCondition
    {
        /// <summary>
        /// <para>
        /// Linear stiffness defined per X axis.
        /// </para> 
        /// HISTORY Changed in IFC2x2 from TranslationalStiffnessX to LinearStiffnessX
        /// </summary>
        public IfcLinearStiffnessMeasure LinearStiffnessX { get { return (IfcLinearStiffnessMeasure)(double?)Attributes["LinearStiffnessX"]; } set { SetAttribute(@"LinearStiffnessX", (double?)value); } }

        /// <summary>
        /// <para>
        /// Linear stiffness defined per Y axis.
        /// </para> 
        /// </summary>
        public IfcLinearStiffnessMeasure LinearStiffnessY { get { return (IfcLinearStiffnessMeasure)(double?)Attributes["LinearStiffnessY"]; } set { SetAttribute(@"LinearStiffnessY", (double?)value); } }

        /// <summary>
        /// <para>
        /// Linear stiffness defined per Z axis.
        /// </para> 
        /// HISTORY Changed in IFC2x2 from TranslationalStiffnessZ to LinearStiffnessZ
        /// </summary>
        public IfcLinearStiffnessMeasure LinearStiffnessZ { get { return (IfcLinearStiffnessMeasure)(double?)Attributes["LinearStiffnessZ"]; } set { SetAttribute(@"LinearStiffnessZ", (double?)value); } }

        /// <summary>
        /// <para>
        /// Rotational stiffness defined per X axis.
        /// </para> 
        /// </summary>
        public IfcRotationalStiffnessMeasure RotationalStiffnessX { get { return (IfcRotationalStiffnessMeasure)(double?)Attributes["RotationalStiffnessX"]; } set { SetAttribute(@"RotationalStiffnessX", (double?)value); } }

        /// <summary>
        /// <para>
        /// Rotational stiffness defined per Y axis.
        /// </para> 
        /// </summary>
        public IfcRotationalStiffnessMeasure RotationalStiffnessY { get { return (IfcRotationalStiffnessMeasure)(double?)Attributes["RotationalStiffnessY"]; } set { SetAttribute(@"RotationalStiffnessY", (double?)value); } }

        /// <summary>
        /// <para>
        /// Rotational stiffness defined per Z axis.
        /// </para> 
        /// </summary>
        public IfcRotationalStiffnessMeasure RotationalStiffnessZ { get { return (IfcRotationalStiffnessMeasure)(double?)Attributes["RotationalStiffnessZ"]; } set { SetAttribute(@"RotationalStiffnessZ", (double?)value); } }
    }
}
