/*
 * Boolean attribute wrapper whose get and set each go straight to the native call for this
 * instance and attribute id, with nothing cached on the managed side.
 */
namespace Evrevel.Enterprise.Private.Parametric
{
    internal class EnterpriseBoolAttribute : EnterpriseParametricAttribute, BoolAttribute
    {
        public EnterpriseBoolAttribute(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }
		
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
