/*
 * Reads and writes a float attribute value by calling the native instance with this attribute's
 * id. Each call goes straight to native code, with no managed cache.
 */
namespace Evrevel.Enterprise.Private.Parametric
{
	internal class EnterpriseFloatAttribute : EnterpriseParametricAttribute, FloatAttribute
	{
		public EnterpriseFloatAttribute(EnterpriseInstance enterpriseInstance, int id) : base (enterpriseInstance, id)
		{
		}
		
		// -------------------- FloatAttribute -------------------- //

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
