/*
 * Converts a native color attribute between System.Drawing.Color bytes and four floats in red,
 * green, blue, alpha order, each scaled to the range 0 to 1.
 */
using System.Drawing;

namespace Evrevel.Enterprise.Private.Parametric
{
    internal class EnterpriseColorAttribute : EnterpriseParametricAttribute, ColorAttribute
    {
        public EnterpriseColorAttribute(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        { }

        public Color GetValue()
        {
            float[] floatRgba = new float[4];
            for (int i = 0; i < 4; ++i)
            {
                floatRgba[i] = 0f;
            }

            Native.Enterprise_Attribute_FloatColor4_GetValue(enterpriseInstance.VerifiedPtr, id, floatRgba);

            // Each channel is multiplied by 255 and truncated, so 0.5 becomes 127. The native
            // order is RGBA, but FromArgb takes alpha first, so index 3 is passed first.
            return Color.FromArgb((int)(floatRgba[3] * 255), (int)(floatRgba[0] * 255), (int)(floatRgba[1] * 255), (int)(floatRgba[2] * 255));
        }

        public void SetValue(Color value)
        {
            // Each byte is divided by 255, so 255 becomes 1.0 and 128 about 0.502. Alpha goes last
            // to match the native RGBA order.
            float[] floatArray = new float[] { value.R / 255f, value.G / 255f, value.B / 255f, value.A / 255f };
            Native.Enterprise_Attribute_FloatColor4_SetValue(enterpriseInstance.VerifiedPtr, id, floatArray);
        }
    }
}
