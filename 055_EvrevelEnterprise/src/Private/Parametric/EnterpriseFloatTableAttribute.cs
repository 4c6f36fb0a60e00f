/*
 * Reads and writes a native float table attribute one element at a time, addressed by the shared
 * instance handle and the attribute id.
 */
namespace Evrevel.Enterprise.Private.Parametric
{
    internal class EnterpriseFloatTableAttribute : EnterpriseParametricAttribute, FloatTableAttribute
    {
        public EnterpriseFloatTableAttribute(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        { }

        public int Length
        {
            get { return Native.Enterprise_Attribute_FloatTable_Size(enterpriseInstance.VerifiedPtr, id); }
        }

        public float[] GetValue()
        {
            // The length is queried once, then each element is fetched by index. A table of 3
            // entries costs one size call and three get calls.
            float[] table = new float[Length];
            for (int i = 0; i < table.Length; ++i)
            {
                table[i] = Native.Enterprise_Attribute_FloatTable_GetValueAt(enterpriseInstance.VerifiedPtr, id, i);
            }

            return table;
        }

        public void SetValue(float[] value)
        {
            // Writes value.Length entries starting at index 0, with no size query first. A null
            // array throws here before any native call is made.
            for (int i = 0; i < value.Length; ++i)
            {
                Native.Enterprise_Attribute_FloatTable_SetValueAt(enterpriseInstance.VerifiedPtr, id, i, value[i]);
            }
        }
    }
}
