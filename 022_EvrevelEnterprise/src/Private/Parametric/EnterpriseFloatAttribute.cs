/*
 * Reads and writes one float through native calls keyed by the instance's VerifiedPtr and this
 * attribute's id; nothing is cached, so every GetValue goes to the native side.
 */
namespace Evrevel.Enterprise.Private.Parametric
{
	internal class EnterpriseFloatAttribute : EnterpriseParametricAttribute, Evrevel.Enterprise.FloatAttribute
    {
        public EnterpriseFloatAttribute(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }

        public float GetValue()
        {
            return Native.Enterprise_Attribute_Float_GetValue(enterpriseInstance.VerifiedPtr, id);
        }

        public void SetValue(float value)
        {
            Native.Enterprise_Attribute_Float_SetValue(enterpriseInstance.VerifiedPtr, id, value);
        }
    }
}
