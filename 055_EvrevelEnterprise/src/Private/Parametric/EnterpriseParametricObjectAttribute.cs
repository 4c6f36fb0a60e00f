/*
 * Attribute that refers to another parametric object; reading it fetches the referenced object's
 * native id and turns it into a wrapper through EnterpriseParametricObjectFactory.
 */
namespace Evrevel.Enterprise.Private.Parametric
{
    internal class EnterpriseParametricObjectAttribute : EnterpriseParametricAttribute, ParametricObjectAttribute
    {
        public EnterpriseParametricObjectAttribute(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }		
		
		public ParametricObject GetValue()
		{
            return EnterpriseParametricObjectFactory.CreateParametricObject(enterpriseInstance, Native.Enterprise_Attribute_ParametricObjectHandle_GetObject(enterpriseInstance.VerifiedPtr, id));
		}
    }
}
