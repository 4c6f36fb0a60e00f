using System.Collections.Generic;

namespace X3DSharp
{
    /// <summary>
    /// TextureCoordinateGenerator node: texture coordinates computed by the viewer from a mode and
    /// its parameters.
    /// </summary>
    public class TextureCoordinateGenerator : X3DTextureCoordinateNode
    {
        private string mode = "SPHERE";
        private List<float> parameter = new List<float>();

        public string Mode { get { return mode; } set { mode = value; } }
        public List<float> Parameter { get { return parameter; } set { parameter = value; } }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "TextureCoordinateGenerator {{\n\tmode \"{0}\"\n\tparameter [{1}]\n}}\n", mode, string.Join(", ", parameter));
        }
    }
}
