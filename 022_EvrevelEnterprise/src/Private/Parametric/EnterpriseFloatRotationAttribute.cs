/*
 * Moves a Rotation4 across the native boundary as a four-float array ordered X, Y, Z, R. GetValue
 * passes a zeroed buffer for the native call to fill, and SetValue packs a fresh array in that
 * same order, so new Rotation4(0, 1, 0, 90) is sent as {0, 1, 0, 90}.
 */
using Evrevel.Enterprise.Math;

namespace Evrevel.Enterprise.Private.Parametric
{
    class EnterpriseFloatRotationAttribute : EnterpriseParametricAttribute, Enterprise.FloatRotationAttribute
    {
        public EnterpriseFloatRotationAttribute(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }

        public Rotation4 GetValue()
        {
            float[] rot = new float[4];
            for (int i = 0; i < 4; i++)
            {
                rot[i] = 0;
            }
            Native.Enterprise_Attribute_FloatRotation_GetValue(enterpriseInstance.VerifiedPtr, id, rot);
            return new Rotation4(rot[0], rot[1], rot[2], rot[3]);
        }

        public void SetValue(Rotation4 value)
        {
            float[] rot = new float[] { value.X, value.Y, value.Z, value.R };
            Native.Enterprise_Attribute_FloatRotation_SetValue(enterpriseInstance.VerifiedPtr, id, rot);
        }
    }
}
