/*
 * IFC building element proxy wrapper with no members of its own; its behaviour and native id come
 * from EnterpriseIfcProduct.
 */
using Evrevel.Enterprise.Ifc;
using Evrevel.Enterprise.Parametric;

namespace Evrevel.Enterprise.Private.Ifc
{
    class EnterpriseIfcBuildingElementProxy : EnterpriseIfcProduct, IfcBuildingElementProxy
    {
        public EnterpriseIfcBuildingElementProxy(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id) { }
    }
}
