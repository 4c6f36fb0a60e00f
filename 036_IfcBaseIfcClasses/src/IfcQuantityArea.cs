using System;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para> This IfcPhysicalSimpleQuantity defines the quantity of an area. The IfcQuantityArea.AreaValue is provided by the applying application for calculating quantities and counting of physical objects.</para>
    /// 
    /// </summary>
    public class IfcQuantityArea : IfcPhysicalSimpleQuantity 
    {
        /// <summary>
        /// <para> The quantity value of an area a physical IfcObject.</para>
        /// 
        /// </summary>
        public IfcAreaMeasure AreaValue
        {
            get
            {
                // The stored value must be a double or null; other numeric boxes, such as a boxed
                // float, fail this unboxing cast.
                return (IfcAreaMeasure)(System.Nullable<double>)Attributes["AreaValue"];
            }
            set
            {
                // Stored as a nullable double, so the getter can unbox it back the same way.
                SetAttribute<System.Nullable<double>>("AreaValue", (System.Nullable<double>)value);
            }
        }
    }
}
