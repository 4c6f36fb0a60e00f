/*
 * Supplies a highlight appearance with fixed starting material values: red diffuse, dark red
 * specular, black emissive, 0.2 ambient intensity and shininess, and 0.1 transparency. Callers may
 * overwrite any of them through plain auto-properties, which do no validation.
 */
using System.Drawing;

namespace Evrevel.Enterprise
{
    internal class PHighlightObjectAppearence : HighlightObjectAppearence
    {
        public PHighlightObjectAppearence()
        {
            this.AmbientIntensity = 0.2f;
            // The three-argument FromArgb gives full alpha (255), so only the red, green and blue
            // channels vary among these colors.
            this.DiffuseColor = Color.FromArgb(204, 0, 0);
            this.EmissiveColor = Color.FromArgb(0, 0, 0);
            this.Shininess = 0.2f;
            this.SpecularColor = Color.FromArgb(51, 0, 0);
            this.Transparency = 0.1f;
        }

        #region HighlightObjectAppearence Members

        public float AmbientIntensity { get; set; }

        public Color DiffuseColor { get; set; }

        public Color EmissiveColor { get; set; }

        public float Shininess { get; set; }

        public Color SpecularColor { get; set; }

        public float Transparency { get; set; }

        #endregion
    }
}
