/*
 * Declares the internal IFC energy conversion device type, which inherits all behaviour from the
 * IFC product base.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
    class EnterpriseIfcEnergyConversionDevice : EnterpriseIfcProduct, Enterprise.Ifc.IfcEnergyConversionDevice
    {
        public EnterpriseIfcEnergyConversionDevice(EnterpriseInstance enterpriseInstance, int id)
          : base(enterpriseInstance, id)
        {
        }
    }
}
