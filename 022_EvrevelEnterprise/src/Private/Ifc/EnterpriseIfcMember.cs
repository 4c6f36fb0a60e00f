/*
 * IFC member wrapper that only passes the instance and id on to EnterpriseIfcProduct.
 */
using Evrevel.Enterprise.Ifc;
using Evrevel.Enterprise.Parametric;

namespace Evrevel.Enterprise.Private.Ifc
{
    class EnterpriseIfcMember : EnterpriseIfcProduct, IfcMember
    {
        public EnterpriseIfcMember(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id) { }
    }
}
