/*
 * Stores a coordinate node's point list and writes it as a braced text block.
 */
#region


#endregion

namespace X3DSharp
{
    /// <summary>
    /// Coordinate node
    /// </summary>
    public class Coordinate : X3DCoordinateNode
    {
        public MFVec3f Point
        {
            get { return point; }
            set { point = value; }
        }

        public override string ToString()
        {
            // Doubled braces are literal braces for string.Format, not placeholders.
            return string.Format("Coordinate {{\n\tpoint [{0}]\n}}\n",
                   point.ToString());
        }

        private MFVec3f point = new MFVec3f();
    }
}
