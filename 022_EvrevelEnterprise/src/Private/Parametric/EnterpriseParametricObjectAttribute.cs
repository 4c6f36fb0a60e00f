/*
 * Attribute that refers to another parametric object. GetValue asks native for the referenced
 * object's id on every call and wraps it through the object factory.
 */
using Evrevel.Enterprise.Parametric;

namespace Evrevel.Enterprise.Private.Parametric
{
    class EnterpriseParametricObjectAttribute : EnterpriseParametricAttribute, ParametricObjectAttribute
    {
        public EnterpriseParametricObjectAttribute(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id) { }

        #region ParametricObjectAttribute Methods
        public ParametricObject GetValue()
        {
            int objId = Native.Enterprise_Attribute_ParametricObjectHandle_GetObject(enterpriseInstance.VerifiedPtr, id);
            return EnterpriseParametricObjectFactory.CreateParametricObject(enterpriseInstance, objId);
        }
        #endregion
    }
}
