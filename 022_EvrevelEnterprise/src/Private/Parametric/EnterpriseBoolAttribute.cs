/*
 * Reads and writes one bool through native calls keyed by the instance's VerifiedPtr and this
 * attribute's id; nothing is cached, so every GetValue goes to the native side.
 */
namespace Evrevel.Enterprise.Private.Parametric
{
    class EnterpriseBoolAttribute : EnterpriseParametricAttribute, Evrevel.Enterprise.BoolAttribute
    {
        public EnterpriseBoolAttribute(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }

        public bool GetValue()
        {
            return Native.Enterprise_Attribute_Bool_GetValue(enterpriseInstance.VerifiedPtr, id);
        }

        public void SetValue(bool value)
        {
            Native.Enterprise_Attribute_Bool_SetValue(enterpriseInstance.VerifiedPtr, id, value);
        }
    }
}
