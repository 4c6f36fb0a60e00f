using System.Runtime.CompilerServices;

namespace Ifc.Base.IfcClasses
{
    ///<summary>
    ///<para>
    ///A translational support stiffness for boundaries which are defined by a surface. Such support conditions are similar to nodal support conditions, but they are defined on surfaces by stiffness per unit area. The boundary is assumed to be represented by a mesh-based model, such as a surface topology results model. A face condition may be specified for a generic analysis model surface boundary.
    ///</para> 
    /// NOTE: Li - ‘AreaByX’ means that unit area is defined in X direction.
    ///<para>
    ///HISTORY: New entity in IFC4.
    ///</para>
    ///</summary>
    public class IfcBoundaryFaceCondition : IfcBoundaryCondition
    {
        /// <summary>
        /// <para>
        /// Linear stiffness defined per unit area - stiffness per unit area defined along X axis.
        /// </para> 
        /// </summary>
        public IfcModulusOfSubgradeReactionMeasure LinearStiffnessByAreaX { get { return (IfcModulusOfSubgradeReactionMeasure)(double?)Attributes["LinearStiffnessByAreaX"]; } set { SetAttribute(@"LinearStiffnessByAreaX", (double?)value); } }

        /// <summary>
        /// <para>
        /// Linear stiffness defined per unit area - stiffness per unit area defined along Y axis.
        /// </para> 
        /// </summary>
        public IfcModulusOfSubgradeReactionMeasure LinearStiffnessByAreaY { get { return (IfcModulusOfSubgradeReactionMeasure)(double?)Attributes["LinearStiffnessByAreaY"]; } set { SetAttribute(@"LinearStiffnessByAreaY", (double?)value); } }

        /// <summary>
        /// <para>
        /// Linear stiffness defined per unit area - stiffness per unit area defined along Z axis.
        /// </para> 
        /// </summary>
        public IfcModulusOfSubgradeReactionMeasure LinearStiffnessByAreaZ { get { return (IfcModulusOfSubgradeReactionMeasure)(double?)Attributes["LinearStiffnessByAreaZ"]; } set { SetAttribute(@"LinearStiffnessByAreaZ", (double?)value); } }
    }
}
