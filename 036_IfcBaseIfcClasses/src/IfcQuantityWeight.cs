using System;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para> This IfcPhysicalSimpleQuantity defines the quantity of a weight or a mass. The IfcQuantityWeight.WeightValue is provided by the applying application for calculating weight.</para>
    /// 
    /// </summary>
    public class IfcQuantityWeight : IfcPhysicalSimpleQuantity 
    {
        /// <summary>
        /// <para> The quantity value of the weight or the mass of a physical IfcObject. </para>
        /// 
        /// </summary>
        public IfcMassMeasure WeightValue
        {
            get
            {
                // The attribute must hold a double or null for this unboxing to succeed.
                return (IfcMassMeasure)(System.Nullable<double>)Attributes["WeightValue"];
            }
            set
            {
                SetAttribute<System.Nullable<double>>("WeightValue", (System.Nullable<double>)value);
            }
        }
    }
}
