using System.Runtime.CompilerServices;

namespace Ifc.Base.IfcClasses
{
    ///<summary>
    ///<para>
    ///This class represents a right cuboid with x, y, and z-axes parallel to those of the co-ordinate system and with a corner base on the placement origin.
    ///</para> 
    /// HISTORY attributes renamed to new separate dimensions
    ///</summary>
    public class IfcBlock : IfcCsgPrimitive3D
    {
        /// <summary>
        /// <para>
        /// The XLength defines the size of the block along the X axis of the local co-ordinate system.
        /// </para> 
        /// </summary>
        public IfcPositiveLengthMeasure XLength { get { return (IfcPositiveLengthMeasure)(double?)Attributes["XLength"]; } set { SetAttribute(@"XLength", (double?)value); } }

        /// <summary>
        /// <para>
        /// The YLength defines the size of the block along the Y axis of the local co-ordinate system.
        /// </para> 
        /// </summary>
        public IfcPositiveLengthMeasure YLength { get { return (IfcPositiveLengthMeasure)(double?)Attributes["YLength"]; } set { SetAttribute(@"YLength", (double?)value); } }

        /// <summary>
        /// <para>
        /// The ZLength defines the size of the block along the Z axis of the local co-ordinate system.
        /// </para> 
        /// </summary>
        public IfcPositiveLengthMeasure ZLength { get { return (IfcPositiveLengthMeasure)(double?)Attributes["ZLength"]; } set { SetAttribute(@"ZLength", (double?)value); } }
    }
}
