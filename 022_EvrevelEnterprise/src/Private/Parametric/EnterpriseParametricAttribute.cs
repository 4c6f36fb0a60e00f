/*
 * Reads an attribute's type name and name from the native side as UTF-8 text. Each string is
 * fetched with a size query followed by a call that fills the buffer.
 */
using System.Text;
using Evrevel.Enterprise.Parametric;

namespace Evrevel.Enterprise.Private.Parametric
{
    class EnterpriseParametricAttribute : BaseObject, ParametricAttribute
    {
        public EnterpriseParametricAttribute(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id) { }

        #region Methods
        public string GetTypeName()
        {
            byte[] chars = null;
            int charCount = 0;

            // The first call passes a null buffer, so only charCount is set. For example, a 5-byte
            // name sets charCount to 5, a 5-byte array is allocated, and the second call fills it.
            Native.Enterprise_Attribute_GetTypeName(enterpriseInstance.VerifiedPtr, id, chars, ref charCount);
            chars = new byte[charCount];
            Native.Enterprise_Attribute_GetTypeName(enterpriseInstance.VerifiedPtr, id, chars, ref charCount);

            return Encoding.UTF8.GetString(chars);
        }

        public string GetName()
        {
            byte[] chars = null;
            int charCount = 0;

            Native.Enterprise_Attribute_GetName(enterpriseInstance.VerifiedPtr, id, chars, ref charCount);
            chars = new byte[charCount];
            Native.Enterprise_Attribute_GetName(enterpriseInstance.VerifiedPtr, id, chars, ref charCount);

            return Encoding.UTF8.GetString(chars);
        }
        #endregion
    }
}
