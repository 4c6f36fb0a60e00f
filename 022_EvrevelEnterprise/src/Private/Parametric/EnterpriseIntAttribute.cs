/*
 * Reads and writes one int through native calls keyed by the instance's VerifiedPtr and this
 * attribute's id; nothing is cached, so every GetValue goes to the native side.
 */
namespace Evrevel.Enterprise.Private.Parametric
{
	internal class EnterpriseIntAttribute : EnterpriseParametricAttribute, Evrevel.Enterprise.IntAttribute
    {
        public EnterpriseIntAttribute(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }

        public int GetValue()
        {
            return Native.Enterprise_Attribute_Int_GetValue(enterpriseInstance.VerifiedPtr, id);
        }

        public void SetValue(int value)
        {
            Native.Enterprise_Attribute_Int_SetValue(enterpriseInstance.VerifiedPtr, id, value);
        }
    }
}
