using System.Runtime.CompilerServices;

namespace Ifc.Base.IfcClasses
{
    ///<summary>
    ///<para>
    ///A support stiffness for boundaries which are defined by an edge. Such support conditions are similar to nodal support conditions, but they are defined on edges by stiffness per unit length. The boundary is assumed to be represented by a mesh-based model, such as a line topology results model. An edge condition may be specified for a generic analysis model surface boundary.
    ///</para> 
    /// NOTE: Li - ‘LengthX’ means that unit length is defined in X direction.
    ///<para>
    ///HISTORY: New entity in IFC4.
    ///</para>
    ///</summary>
    public class IfcBoundaryEdgeCondition : IfcBoundaryCondition
    {
        /// <summary>
        /// <para>
        /// Linear stiffness defined per unit length - stiffness per unit length defined along X axis.
        /// </para> 
        /// </summary>
        public IfcModulusOfLinearSubgradeReactionMeasure LinearStiffnessByLengthX { get { return (IfcModulusOfLinearSubgradeReactionMeasure)(double?)Attributes["LinearStiffnessByLengthX"]; } set { SetAttribute(@"LinearStiffnessByLengthX", (double?)value); } }

        /// <summary>
        /// <para>
        /// Linear stiffness defined per unit length - stiffness per unit length defined along Y axis.
        /// </para> 
        /// </summary>
        public IfcModulusOfLinearSubgradeReactionMeasure LinearStiffnessByLengthY { get { return (IfcModulusOfLinearSubgradeReactionMeasure)(double?)Attributes["LinearStiffnessByLengthY"]; } set { SetAttribute(@"LinearStiffnessByLengthY", (double?)value); } }

        /// <summary>
        /// <para>
        /// Linear stiffness defined per unit length - stiffness per unit length defined along Z axis.
        /// </para> 
        /// </summary>
        public IfcModulusOfLinearSubgradeReactionMeasure LinearStiffnessByLengthZ { get { return (IfcModulusOfLinearSubgradeReactionMeasure)(double?)Attributes["LinearStiffnessByLengthZ"]; } set { SetAttribute(@"LinearStiffnessByLengthZ", (double?)value); } }

        /// <summary>
        /// <para>
        /// Rotational stiffness defined per unit length - stiffness per unit length defined along X axis.
        /// </para> 
        /// </summary>
        public IfcModulusOfRotationalSubgradeReactionMeasure RotationalStiffnessByLengthX { get { return (IfcModulusOfRotationalSubgradeReactionMeasure)(double?)Attributes["RotationalStiffnessByLengthX"]; } set { SetAttribute(@"RotationalStiffnessByLengthX", (double?)value); } }

        /// <summary>
        /// <para>
        /// Rotational stiffness defined per unit length - stiffness per unit length defined along Y axis.
        /// </para> 
        /// </summary>
        public IfcModulusOfRotationalSubgradeReactionMeasure RotationalStiffnessByLengthY { get { return (IfcModulusOfRotationalSubgradeReactionMeasure)(double?)Attributes["RotationalStiffnessByLengthY"]; } set { SetAttribute(@"RotationalStiffnessByLengthY", (double?)value); } }

        /// <summary>
        /// <para>
        /// Rotational stiffness defined per unit length - stiffness per unit length defined along Z axis.
        /// </para> 
        /// </summary>
        public IfcModulusOfRotationalSubgradeReactionMeasure RotationalStiffnessByLengthZ { get { return (IfcModulusOfRotationalSubgradeReactionMeasure)(double?)Attributes["RotationalStiffnessByLengthZ"]; } set { SetAttribute(@"RotationalStiffnessByLengthZ", (double?)value); } }
    }
}
