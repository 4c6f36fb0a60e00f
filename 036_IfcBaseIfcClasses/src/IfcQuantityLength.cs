using System;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para> This IfcPhysicalSimpleQuantity defines the quantity of wide, depth, height or length. The IfcQuantityLength.LengthValue is provided by the applying application for calculating quantities of a physical object.</para>
    /// 
    /// </summary>
    public class IfcQuantityLength : IfcPhysicalSimpleQuantity 
    {
        /// <summary>
        /// <para> The quantity value of a length of a physical IfcObject.</para>
        /// 
        /// </summary>
        public IfcLengthMeasure LengthValue
        {
            get
            {
                // Unboxes as a nullable double, so the stored attribute must be a boxed double or
                // null.
                return (IfcLengthMeasure)(System.Nullable<double>)Attributes["LengthValue"];
            }
            set
            {
                SetAttribute<System.Nullable<double>>("LengthValue", (System.Nullable<double>)value);
            }
        }
    }
}
