using System;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para>    A round bar is defined as an IfcBuildingElementComponent and specialized to define element types for reinforcing bars. Instances of the reinforcing bars IfcReinforcingBar are associated with the element type.</para>
    /// 
    /// </summary>
    public class IfcReinforcingBar : IfcReinforcingElement 
    {
        /// <summary>
        /// <para>    Nominal diameter of the cross section of a reinforcing bar.</para>
        /// 
        /// </summary>
        public IfcPositiveLengthMeasure NominalDiameter
        {
            get
            {
                // Stored independently of CrossSectionArea; the two are not kept consistent.
                return (IfcPositiveLengthMeasure)(System.Nullable<double>)Attributes["NominalDiameter"];
            }
            set
            {
                SetAttribute<System.Nullable<double>>("NominalDiameter", (System.Nullable<double>)value);
            }
        }

        /// <summary>
        /// <para>    Cross-sectional area of a reinforcing bar.</para>
        /// 
        /// </summary>
        public IfcAreaMeasure CrossSectionArea
        {
            get
            {
                // Not derived from NominalDiameter; for a 20 mm bar, π·10² is about 314.16 mm²
                // only if the caller stores it.
                return (IfcAreaMeasure)(System.Nullable<double>)Attributes["CrossSectionArea"];
            }
            set
            {
                SetAttribute<System.Nullable<double>>("CrossSectionArea", (System.Nullable<double>)value);
            }
        }

        /// <summary>
        /// <para>    Size of the straight bar along its axis.</para>
        /// 
        /// </summary>
        public IfcPositiveLengthMeasure BarLength
        {
            get
            {
                // Unboxes as a nullable double; zero or negative lengths are not rejected on set.
                return (IfcPositiveLengthMeasure)(System.Nullable<double>)Attributes["BarLength"];
            }
            set
            {
                SetAttribute<System.Nullable<double>>("BarLength", (System.Nullable<double>)value);
            }
        }

        /// <summary>
        /// <para>   Role of the reinforcing bar.</para>
        /// 
        /// </summary>
        public IfcReinforcingBarRoleEnum BarRole
        {
            get
            {
                // Accepts an exact enum name string or a typed enum value.
                object t = Attributes["BarRole"];
                if (t is string && !string.IsNullOrEmpty((String)t) &&
                Enum.IsDefined(typeof(IfcReinforcingBarRoleEnum), t))
                    {
                        return (IfcReinforcingBarRoleEnum)Enum.Parse(typeof(IfcReinforcingBarRoleEnum), (string)t);
                    }
                else if (t is IfcReinforcingBarRoleEnum)
                    {
                        return (IfcReinforcingBarRoleEnum)t;
                    }
            else
                return IfcReinforcingBarRoleEnum.MAIN;
            }
            set
            {
                SetAttribute<IfcReinforcingBarRoleEnum>("BarRole", (IfcReinforcingBarRoleEnum)value);
            }
        }

        /// <summary>
        /// <para>    Type of surface on reinforcing bar.</para>
        /// 
        /// </summary>
        public System.Nullable<IfcReinforcingBarSurfaceEnum> BarSurface
        {
            get
            {
                // Same parse as BarRole, but here the fallback is null instead of a default
                // member.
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
                SetAttribute<System.Nullable<IfcReinforcingBarSurfaceEnum>>("BarSurface", (System.Nullable<IfcReinforcingBarSurfaceEnum>)value);
            }
        }
    }
}
