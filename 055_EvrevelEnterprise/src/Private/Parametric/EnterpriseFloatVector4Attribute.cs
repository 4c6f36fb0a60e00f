/*
 * Transfers a four-float vector attribute between native code and Vec4 through a four-element
 * float array kept in X, Y, Z, W order.
 */
using Evrevel.Enterprise.Math;


namespace Evrevel.Enterprise.Private.Parametric
{
    internal class EnterpriseFloatVector4Attribute : EnterpriseParametricAttribute, FloatVector4Attribute
    {
        public EnterpriseFloatVector4Attribute(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }
		
		public Vec4 GetValue()
		{
			float[] temp = new float[4];

            // The array is zeroed before the native read, so any component the call leaves
            // unwritten comes back as 0.
            for (int i = 0; i < 4; i++)
            {
                temp[i] = 0.0f;
            }

			Native.Enterprise_Attribute_FloatVector4_GetValue(enterpriseInstance.VerifiedPtr, id, temp);
			return new Vec4(temp[0], temp[1], temp[2], temp[3]);
		}
		
		public void SetValue(Vec4 value)
		{
            float[] temp = new float[] { value.X, value.Y, value.Z, value.W };
			Native.Enterprise_Attribute_FloatVector4_SetValue(enterpriseInstance.VerifiedPtr, id, temp);
		}
    }
}
