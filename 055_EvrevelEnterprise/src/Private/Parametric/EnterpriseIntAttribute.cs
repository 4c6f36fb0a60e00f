/*
 * Integer attribute wrapper whose get and set each go straight to the native call for this
 * instance and attribute id, with nothing cached on the managed side.
 */
namespace Evrevel.Enterprise.Private.Parametric
{
    internal class EnterpriseIntAttribute : EnterpriseParametricAttribute, IntAttribute
    {
        public EnterpriseIntAttribute(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }
		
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
