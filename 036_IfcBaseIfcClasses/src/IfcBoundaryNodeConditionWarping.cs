using System.Linq;
using System.Runtime.CompilerServices;

namespace Ifc.Base.IfcClasses
{
    ///<summary>
    ///<para>
    ///This specialization defines a boundary condition supporting warping (nodal warping degree of freedom).
    ///</para> 
    /// HISTORY Modify in IFC2x2: IfcBoundaryNodeCondition changed from subtype to supertype.
    ///<para>
    ///Changed to new attributes names for alignment with new names at supertype. If WarpingStiffness is given, then the LinearStiffnessZ must no be provided.
    ///</para>
    ///</summary>
    public class IfcBoundaryNodeConditionWarping : IfcBoundaryNodeCondition
    {
        /// <summary>
        /// <para>
        /// Warping stiffness.
        /// </para> 
        /// </summary>
        public IfcWarpingMomentMeasure WarpingStiffness { get { return (IfcWarpingMomentMeasure)(double?)Attributes["WarpingStiffness"]; } set { SetAttribute(@"WarpingStiffness", (double?)value); } }
    }
}
