/*
 * IFC element assembly adding no members; its constructor forwards instance and id to
 * EnterpriseIfcProduct.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
    using Evrevel.Enterprise.Ifc;

    internal class EnterpriseIfcElementAssembly : EnterpriseIfcProduct, IfcElementAssembly
    {
        public EnterpriseIfcElementAssembly(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id) { }
    }
}
