using System;
using System.Linq;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para>Formal Propositions:</para>
    /// <list type="bullet">
    /// <item>
    /// <description><b>WR1:</b> : Position.Location.DimCount = 3</description>
    /// </item>
    /// </list>
    /// <para>Position. CoordinateSystem.Z axis       the value for the height is given as positive upward from the Position. CoordinateSystem.X-Y plane.</para>
    /// <para>Position. CoordinateSystem.X axis       Orthogonal to the Z axis,                           corresponds to XLength, parallel to X axis of the representation context.</para>
    /// <para>Position. CoordinateSystem.Y axis       Orthogonal to Z and X axis,                        corresponds to YLength, parallel to Y axis of the representation context.</para>
    /// 
    /// </summary>
    public class IfcRectangularPyramid : IfcCsgPrimitive3D 
    {
        /// <summary>
        /// <para>The x-axis length of the base.</para>
        /// 
        /// </summary>
        public IfcPositiveLengthMeasure XLength
        {
            get
            {
                // The stored value must be a boxed double or null to unbox here.
                return (IfcPositiveLengthMeasure)(System.Nullable<double>)Attributes["XLength"];
            }
            set
            {
                // Positivity is not checked when the value is set.
                SetAttribute<System.Nullable<double>>("XLength", (System.Nullable<double>)value);
            }
        }

        /// <summary>
        /// <para> The y-axis length of the base.</para>
        /// 
        /// </summary>
        public IfcPositiveLengthMeasure YLength
        {
            get
            {
                // Unboxes as a nullable double, like XLength.
                return (IfcPositiveLengthMeasure)(System.Nullable<double>)Attributes["YLength"];
            }
            set
            {
                SetAttribute<System.Nullable<double>>("YLength", (System.Nullable<double>)value);
            }
        }

        /// <summary>
        /// <para>The height of the pyramid.</para>
        /// 
        /// </summary>
        public IfcPositiveLengthMeasure Height
        {
            get
            {
                // Measured upward along the local Z axis from the base plane.
                return (IfcPositiveLengthMeasure)(System.Nullable<double>)Attributes["Height"];
            }
            set
            {
                // Stored as given; non-positive heights are not rejected.
                SetAttribute<System.Nullable<double>>("Height", (System.Nullable<double>)value);
            }
        }
    }
}
