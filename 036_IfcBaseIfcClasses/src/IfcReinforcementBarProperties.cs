using System;
using System.Linq;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para>    IfcReinforcementBarProperties references a class type defined for a straight bar (IfcReinforcingBar) for defining a section (IfcSectionReinforcementProperties) of an element. The bar properties apply to the cross-sectional perspective of the reinforcing bars. For further details, see  IfcSectionReinforcementProperties.</para>
    /// <para>    NOTE   IfcReinforcementBarProperties does not have a separate ObjectType. However, an ObjectType can be assigned to the definition distribution port, IfcDistributionPort.ObjectType, of the reinforcing distribution element.         </para>
    /// 
    /// </summary>
    public class IfcReinforcementBarProperties : Instance 
    {
        /// <summary>
        /// <para>    Total cross-sectional area that is occupied by the reinforcing bars within a section profile. </para>
        /// 
        /// </summary>
        public IfcAreaMeasure TotalCrossSectionArea
        {
            get
            {
                // Not checked against NominalBarDiameter or BarCount; all three are stored
                // independently.
                return (IfcAreaMeasure)(System.Nullable<double>)Attributes["TotalCrossSectionArea"];
            }
            set
            {
                SetAttribute<System.Nullable<double>>("TotalCrossSectionArea", (System.Nullable<double>)value);
            }
        }

        /// <summary>
        /// <para>    Grade of steel used to form the reinforcing bar within a section profile. </para>
        /// 
        /// </summary>
        public IfcLabel SteelGrade
        {
            get
            {
                // Throws if a non-string value was stored under this key.
                return (IfcLabel)(String)Attributes["SteelGrade"];
            }
            set
            {
                SetAttribute<String>("SteelGrade", (String)value);
            }
        }

        /// <summary>
        /// <para>    Surface condition on reinforcing bar within a reinforced section.           If not supplied then "ribbed" should be implied.</para>
        /// 
        /// </summary>
        public System.Nullable<IfcReinforcingBarSurfaceEnum> BarSurface
        {
            get
            {
                // Accepts an exact enum name string or a typed value.
                object t = Attributes["BarSurface"];
                if (t is string && !string.IsNullOrEmpty((String)t) &&
                Enum.IsDefined(typeof(IfcReinforcingBarSurfaceEnum), t))
                    {
                        return (IfcReinforcingBarSurfaceEnum)Enum.Parse(typeof(IfcReinforcingBarSurfaceEnum), (string)t);
                    }
                else if (t is IfcReinforcingBarSurfaceEnum)
                    {
                        return (IfcReinforcingBarSurfaceEnum)t;
                    }
            else
                return null;
            }
            set
            {
                // Assigning null stores null, which reads back as null.
                SetAttribute<System.Nullable<IfcReinforcingBarSurfaceEnum>>("BarSurface", (System.Nullable<IfcReinforcingBarSurfaceEnum>)value);
            }
        }

        /// <summary>
        /// <para>    Effective (average) depth from the compression edge to the tensile reinforcing bars within a reinforced section where the percentage of tensile reinforcing bars is in excess of 25% of the total, for shear calculations.</para>
        /// 
        /// </summary>
        public IfcLengthMeasure EffectiveDepth
        {
            get
            {
                // A plain length measure with no positivity rule, unlike the diameter below.
                return (IfcLengthMeasure)(System.Nullable<double>)Attributes["EffectiveDepth"];
            }
            set
            {
                SetAttribute<System.Nullable<double>>("EffectiveDepth", (System.Nullable<double>)value);
            }
        }

        /// <summary>
        /// <para>    Bar diameter. This should be the nominal size of the bar.</para>
        /// 
        /// </summary>
        public IfcPositiveLengthMeasure NominalBarDiameter
        {
            get
            {
                // Unboxes as a nullable double; the positive-length type is not validated on set.
                return (IfcPositiveLengthMeasure)(System.Nullable<double>)Attributes["NominalBarDiameter"];
            }
            set
            {
                SetAttribute<System.Nullable<double>>("NominalBarDiameter", (System.Nullable<double>)value);
            }
        }

        /// <summary>
        /// <para>    Total number of bars present at a section of the reinforced concrete element</para>
        /// 
        /// </summary>
        public IfcCountMeasure BarCount
        {
            get
            {
                // Requires a boxed int or null; a double stored here throws on read.
                return (IfcCountMeasure)(System.Nullable<int>)Attributes["BarCount"];
            }
            set
            {
                // Count stored as a nullable int; negative counts are not rejected.
                SetAttribute<System.Nullable<int>>("BarCount", (System.Nullable<int>)value);
            }
        }
    }
}
