/*
 * Holds one material node for an appearance and renders it as a brace-delimited text block with
 * the material's own text nested inside.
 */
namespace X3DSharp
{
    public class Appearance : X3DAppearanceNode, X3DNode
    {
        private X3DMaterialNode material;
        public X3DMaterialNode Material {
            get { return material; }
            set { material = value; }
        }

        public override string ToString()
        {
            // Doubled braces become literal braces in string.Format; material.ToString is called
            // directly, so a null material throws here.
            return string.Format("Appearance {{\n\tmaterial {0}\n}}\n", material.ToString());
        }
    }
}
