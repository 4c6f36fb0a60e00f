/*
 * Moves a native string attribute's value as UTF-8 bytes in both directions.
 */
using System.Text;

namespace Evrevel.Enterprise.Private.Parametric
{
    class EnterpriseStringAttribute : EnterpriseParametricAttribute, StringAttribute
    {
        public EnterpriseStringAttribute(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }

        public string GetValue()
        {
            byte[] value = null;
            int strLength = 0;

            // The first call passes a null buffer only to get the byte length in strLength. The
            // second call fills a buffer of that size, and every byte of it is decoded.
            Native.Enterprise_Attribute_String_GetString(enterpriseInstance.VerifiedPtr, id, value, ref strLength);
            value = new byte[strLength];
            Native.Enterprise_Attribute_String_GetString(enterpriseInstance.VerifiedPtr, id, value, ref strLength);

            return Encoding.UTF8.GetString(value);
        }

        public void SetValue(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);

            Native.Enterprise_Attribute_String_SetString(enterpriseInstance.VerifiedPtr, id, bytes);
        }
    }
}
