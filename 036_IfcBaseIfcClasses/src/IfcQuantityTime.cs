using System;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para> This IfcPhysicalSimpleQuantity defines the quantity of a duration. The IfcQuantityTime.TimeValue is provided by the applying application for calculating construction schedule and material activities.</para>
    /// 
    /// </summary>
    public class IfcQuantityTime : IfcPhysicalSimpleQuantity 
    {
        /// <summary>
        /// <para> The quantity value of the duration.</para>
        /// 
        /// </summary>
        public IfcTimeMeasure TimeValue
        {
            get
            {
                // The stored value must be a double or null; other numeric boxes fail this cast.
                return (IfcTimeMeasure)(System.Nullable<double>)Attributes["TimeValue"];
            }
            set
            {
                SetAttribute<System.Nullable<double>>("TimeValue", (System.Nullable<double>)value);
            }
        }
    }
}
