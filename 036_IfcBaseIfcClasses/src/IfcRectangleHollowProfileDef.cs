using System;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para>Formal Propositions:</para>
    /// <list type="bullet">
    /// <item>
    /// <description><b>WR1:</b> : WallThickness + BasisSurface
    /// ->rectangle_hollow_profile_width
    /// eneration_consistency: The wall thickness plus the fillets shall not be greater than
    /// 2 times the basis rectangle width.
    /// 
    /// 2 WallThickness + InnerFilletRadius + OuterFilletRadius =< BasisSurface.RectangleWidth
    /// </description>
    /// </item>
    /// <item>
    /// <description><b>WR2:</b> : BasisSurface->rectangle_hollow_profile_height_generation_consistency:
    ///   The wall thickness plus the fillets shall not be greater than 2 times the basis
    ///   rectangle height..
    /// 
    /// 2 WallThickness + InnerFilletRadius + OuterFilletRadius =< BasisSurface.RectangleHeight</description>
    /// </item>
    /// <item>
    /// <description><b>WR3:</b> : InnerFilletRadius ->zero_or_positive_internal_fillet_radius:   a fillet radius of zero means that actually no fillet radius is given.</description>
    /// </item>
    /// <item>
    /// <description><b>WR4:</b> : OuterFilletRadius ->zero_or_positive_external_fillet_radius:   a fillet radius of zero means that actually no fillet radius is given.</description>
    /// </item>
    /// </list>
    /// <para>Note: composite profiles are not provided in IFC2x Edition 2.</para>
    /// <para>Informal Propositions:</para>
    /// <list type="number">
    /// <item>
    /// <description>Applicable to IfcTee, AngleThickness <= FlangeWidth / 2</description>
    /// </item>
    /// <item>
    /// <description>Applicable to IfcL, AngleThickness <= FlangeDepth - WebThickness/2</description>
    /// </item>
    /// </list>
    /// 
    /// </summary>
    public class IfcRectangleHollowProfileDef : IfcRectangleProfileDef 
    {
        /// <summary>
        /// <para>Thickness of the wall of this hollow profile.</para>
        /// 
        /// </summary>
        public IfcPositiveLengthMeasure WallThickness
        {
            get
            {
                // Unboxes as a nullable double; the positive-measure type is not enforced by this
                // read.
                return (IfcPositiveLengthMeasure)(System.Nullable<double>)Attributes["WallThickness"];
            }
            set
            {
                // No check against XDim, YDim or the fillet radii is made when this is set; the
                // WR1 and WR2 limits are not applied here.
                SetAttribute<System.Nullable<double>>("WallThickness", (System.Nullable<double>)value);
            }
        }

        /// <summary>
        /// <para> The radius used in the fillet on the inner side of the wall. May not be used in combination with IfcQuadrilateralProfileDef.Corners.</para>
        /// 
        /// </summary>
        public IfcPositiveLengthMeasure InnerFilletRadius
        {
            get
            {
                // Read as a plain double; WR3 allows zero, which means no fillet.
                return (IfcPositiveLengthMeasure)(System.Nullable<double>)Attributes["InnerFilletRadius"];
            }
            set
            {
                // Negative radii are not rejected on assignment.
                SetAttribute<System.Nullable<double>>("InnerFilletRadius", (System.Nullable<double>)value);
            }
        }

        /// <summary>
        /// <para>The radius used in the fillet on the outer side of the wall. May not be used in combination with IfcQuadrilateralProfileDef.Corners.</para>
        /// 
        /// </summary>
        public IfcPositiveLengthMeasure OuterFilletRadius
        {
            get
            {
                // As with the inner radius, zero means no fillet, and the sign is not checked
                // here.
                return (IfcPositiveLengthMeasure)(System.Nullable<double>)Attributes["OuterFilletRadius"];
            }
            set
            {
                SetAttribute<System.Nullable<double>>("OuterFilletRadius", (System.Nullable<double>)value);
            }
        }
    }
}
