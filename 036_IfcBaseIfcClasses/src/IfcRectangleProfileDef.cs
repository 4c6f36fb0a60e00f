using System;
using System.Linq;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para>Formal Propositions:</para>
    /// <list type="bullet">
    /// <item>
    /// <description><b>WR1:</b> : XDim -> rectangle_profile_xdim_generation_consistency: The XDim value shall equal the length of the local X axis.
    /// 
    ///  (SELF\IfcParameterizedProfileDef.Position.RefDirection.DirectionRatios)[1] * XDim = BasisSurface.UDirection.DirectionRatios)[1]</description>
    /// </item>
    /// <item>
    /// <description><b>WR2:</b> : YDim -> rectangle_profile_ydim_generation_consistency: The YDim value shall equal the length of the local Y axis.
    /// 
    ///  (SELF\IfcParameterizedProfileDef.Position.RefDirection.DirectionRatios)[2] * YDim = BasisSurface.VDirection.DirectionRatios)[2]</description>
    /// </item>
    /// </list>
    /// <para>Note: rectangle extends in local X direction from -XDim/2 .. XDim/2. Rectangle extends in local Y direction from -YDim/2 .. YDim/2.</para>
    /// <para>Note: composite profiles are not provided in IFC2x Edition 2.</para>
    /// 
    /// </summary>
    public class IfcRectangleProfileDef : IfcParameterizedProfileDef 
    {
        /// <summary>
        /// <para>Length of the rectangle in the direction (parallel to the XY plane) defined by the RefDirection attribute.</para>
        /// 
        /// </summary>
        public IfcPositiveLengthMeasure XDim
        {
            get
            {
                // With XDim = 200 the rectangle spans -100..100 along local X, as the class note
                // describes.
                return (IfcPositiveLengthMeasure)(System.Nullable<double>)Attributes["XDim"];
            }
            set
            {
                // The positive-length type is not validated on write; zero or negative values are
                // stored as given.
                SetAttribute<System.Nullable<double>>("XDim", (System.Nullable<double>)value);
            }
        }

        /// <summary>
        /// <para>Length of the rectangle in the Y direction. The Y direction is given by the cross product of vectors ZDim * XDim.</para>
        /// 
        /// </summary>
        public IfcPositiveLengthMeasure YDim
        {
            get
            {
                // With YDim = 50 the rectangle spans -25..25 along local Y.
                return (IfcPositiveLengthMeasure)(System.Nullable<double>)Attributes["YDim"];
            }
            set
            {
                // Stored without validation against any basis surface.
                SetAttribute<System.Nullable<double>>("YDim", (System.Nullable<double>)value);
            }
        }
    }
}
