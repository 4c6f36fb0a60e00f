/*
 * Reads a native float-vector table into managed Vec3 values: Length asks the native layer for the
 * entry count, and GetValue fills a new array component by component, one native call per float.
 */
namespace Evrevel.Enterprise.Private.Parametric
{
    using Evrevel.Enterprise;
    using Evrevel.Enterprise.Math;

    internal class EnterpriseFloatVectorTableAttribute : EnterpriseParametricAttribute, FloatVectorTableAttribute
    {
        public EnterpriseFloatVectorTableAttribute(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id) { }

        public int Length
        {
            get
            {
                return Native.Enterprise_Attribute_FloatVectorTable_Size(enterpriseInstance.VerifiedPtr, id);
            }
        }

        /// <summary>
        /// Example: a table of 2 vectors makes 6 GetValueAt calls, (i, j) from (0,0) to (1,2); an
        /// empty table returns an empty array. Length is re-read at each outer loop test.
        /// </summary>
        public Vec3[] GetValue()
        {
            Vec3[] result = new Vec3[Length];
            for (int i = 0; i < Length; i++)
            {
                result[i] = new Vec3();
                for (int j = 0; j < 3; j++)
                {
                    result[i][j] = Native.Enterprise_Attribute_FloatVectorTable_GetValueAt(enterpriseInstance.VerifiedPtr, id, i, j);
                }
            }

            return result;
        }
    }
}
