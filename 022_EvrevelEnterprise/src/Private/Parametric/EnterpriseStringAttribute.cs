/*
 * Converts a string attribute to and from UTF-8 bytes exchanged with the native side. Reading uses
 * two native calls, the first to learn the size and the second to fill a buffer of that size.
 */
namespace Evrevel.Enterprise.Private.Parametric
{
	internal class EnterpriseStringAttribute : EnterpriseParametricAttribute, Evrevel.Enterprise.StringAttribute
    {
        public EnterpriseStringAttribute(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }

        public string GetValue()
        {
            // Get a value from native side.
            byte[] str_bytes = null;
            int len = 0;
            // With a null buffer and len at 0, this call is used only to report the needed byte
            // count through ref len.
            Native.Enterprise_Attribute_String_GetString(enterpriseInstance.VerifiedPtr, id, str_bytes, ref len);
            str_bytes = new byte[len];
            // Every byte received is decoded, so a reported length of 5 yields a 5-byte array
            // decoded as UTF-8 in full.
            Native.Enterprise_Attribute_String_GetString(enterpriseInstance.VerifiedPtr, id, str_bytes, ref len);
            
            // Set value to STRING attribute value.
            return System.Text.Encoding.UTF8.GetString(str_bytes);
        }

        public void SetValue(string value)
        {
            // A null value makes GetBytes throw ArgumentNullException before any native call.
            byte[] str_bytes = System.Text.Encoding.UTF8.GetBytes(value);
            Native.Enterprise_Attribute_String_SetString(enterpriseInstance.VerifiedPtr, id, str_bytes);
        }
    }
}
