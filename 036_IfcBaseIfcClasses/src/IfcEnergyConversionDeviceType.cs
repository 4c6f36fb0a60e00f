/*
 * Abstract device type base adding nothing to IfcDistributionFlowElementType.
 */
namespace Ifc.Base.IfcClasses
{
    public abstract class IfcEnergyConversionDeviceType : IfcDistributionFlowElementType
    {
    }
}
