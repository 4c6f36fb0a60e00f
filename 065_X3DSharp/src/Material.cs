/*
 * Stores the six lighting values of a material node as plain get/set properties with no validation
 * or range checks, so any float or color is accepted as given. ToString writes out only the
 * diffuse color; the other five values can be read by callers but are never rendered.
 */
namespace X3DSharp
{
    public class Material : X3DMaterialNode, X3DNode
    {
        private float ambientIntensity;
        private Color diffuseColor;
        private Color emissiveColor;
        private float shininess;
        private Color specularColor;
        private float transparency;

        public float AmbientIntensity {
            get { return ambientIntensity; }
            set { ambientIntensity = value; }
        }

        public Color DiffuseColor {
            get { return diffuseColor; }
            set { diffuseColor = value; }
        }

        public Color EmissiveColor {
            get { return emissiveColor; }
            set { emissiveColor = value; }
        }

        public float Shininess {
            get { return shininess; }
            set { shininess = value; }
        }

        public Color SpecularColor {
            get { return specularColor; }
            set { specularColor = value; }
        }

        public float Transparency {
            get { return transparency; }
            set { transparency = value; }
        }

        public override string ToString()
        {
            // Doubled braces produce literal braces around the block in the formatted output.
            return string.Format("Material {{\n\tdiffuseColor {0}\n}}\n", diffuseColor.ToString());
        }
    }
}
