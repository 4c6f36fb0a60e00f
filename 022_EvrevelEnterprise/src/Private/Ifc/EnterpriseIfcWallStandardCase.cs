/*
 * Gives EnterpriseIfcProduct the IfcWallStandardCase interface without adding members; the
 * constructor only forwards the instance and id.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
	internal class EnterpriseIfcWallStandardCase : EnterpriseIfcProduct, Enterprise.Ifc.IfcWallStandardCase
    {
        public EnterpriseIfcWallStandardCase(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }
    }
}
