using System;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para> This IfcPhysicalSimpleQuantity defines the quantity of a volume. The IfcQuantityVolume.VolumeValue is provided by the applying application for calculating quantities and counting of physical objects.</para>
    /// 
    /// </summary>
    public class IfcQuantityVolume : IfcPhysicalSimpleQuantity 
    {
        /// <summary>
        /// <para> The quantity value of a volume of a physical IfcObject.</para>
        /// 
        /// </summary>
        public IfcVolumeMeasure VolumeValue
        {
            get
            {
                // Unboxes as a nullable double; a stored value of another numeric type throws.
                return (IfcVolumeMeasure)(System.Nullable<double>)Attributes["VolumeValue"];
            }
            set
            {
                SetAttribute<System.Nullable<double>>("VolumeValue", (System.Nullable<double>)value);
            }
        }
    }
}
