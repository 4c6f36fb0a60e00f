/*
 * Converts between a System.Drawing.Color and a four-float colour that is read and written through
 * the Native calls under this attribute's id, with each channel scaled to the range 0 to 1.
 */
using System.Drawing;

namespace Evrevel.Enterprise.Private.Parametric
{
    class EnterpriseColorAttribute : EnterpriseParametricAttribute, ColorAttribute
    {
        public EnterpriseColorAttribute(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {

        }

        /// <summary>
        /// The Native call fills the array in red, green, blue, alpha order. Each float is
        /// multiplied by 255 and truncated, so 0.5 gives 127, and alpha comes from index 3 as
        /// FromArgb's first argument. A channel outside 0 to 1 yields a value outside 0 to 255, and
        /// FromArgb rejects that with ArgumentException.
        /// </summary>
        public Color GetValue()
        {
            float[] value = new float[4];
            for (int i = 0; i < 4; i++) value[i] = 0.0f;
            Native.Enterprise_Attribute_FloatColor4_GetValue(enterpriseInstance.VerifiedPtr, id, value);
            return Color.FromArgb((int)(value[3] * 255.0f), (int)(value[0] * 255.0f), (int)(value[1] * 255.0f), (int)(value[2] * 255.0f));
        }

        /// <summary>
        /// Reverses GetValue: each byte channel is divided by 255, so 255 becomes 1.0 and 0 stays
        /// 0.0, and alpha goes last to match the order used when reading.
        /// </summary>
        public void SetValue(Color value)
        {
            float[] val = { ((float)value.R) / 255.0f, ((float)value.G) / 255.0f, ((float)value.B) / 255.0f, ((float)value.A) / 255.0f };
            Native.Enterprise_Attribute_FloatColor4_SetValue(enterpriseInstance.VerifiedPtr, id, val);
        }
    }
}
