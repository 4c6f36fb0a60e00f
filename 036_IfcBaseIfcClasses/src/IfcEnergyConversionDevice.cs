/*
 * Concrete flow element subtype adding no members to IfcDistributionFlowElement.
 */
namespace Ifc.Base.IfcClasses
{
    public class IfcEnergyConversionDevice : IfcDistributionFlowElement
    {
    }
}
