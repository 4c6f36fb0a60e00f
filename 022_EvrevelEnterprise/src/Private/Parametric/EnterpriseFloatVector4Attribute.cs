/*
 * Reads and writes a four-float vector attribute through native calls, keyed by the owning
 * instance's verified pointer and the attribute id, and maps between a float array and Vec4.
 */
using System;

namespace Evrevel.Enterprise.Private.Parametric
{
    internal class EnterpriseFloatVector4Attribute : EnterpriseParametricAttribute, FloatVector4Attribute
    {
        public EnterpriseFloatVector4Attribute(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }
        public Evrevel.Enterprise.Math.Vec4 GetValue()
        {
            // The native getter fills this four-slot buffer, which starts at all zeros.
            float[] f = new float[4];
            for (int i = 0; i < 4; i++)
                f[i] = 0;
            Native.Enterprise_Attribute_FloatVector4_GetValue(enterpriseInstance.VerifiedPtr, id, f);
            return new Evrevel.Enterprise.Math.Vec4(f[0], f[1], f[2], f[3]);
        }

        public void SetValue(Evrevel.Enterprise.Math.Vec4 value)
        {
            // The X, Y, Z, W order matches the order GetValue unpacks, so a set followed by a get
            // keeps each component in place.
            float[] f = new float[] { value.X, value.Y, value.Z, value.W };
            Native.Enterprise_Attribute_FloatVector4_SetValue(enterpriseInstance.VerifiedPtr, id, f);
        }
    }
}
