/*
 * Pairs one geometry node with one appearance node under an optional DEF name. ToString renders
 * the shape as an X3D-style text block, nesting each child's own ToString output.
 */
using System;
using System.Text;

namespace X3DSharp
{
    public class Shape : X3DNode
    {
        private X3DNode appearance;
        private X3DNode geometry;

        //==========================================================================================================
        private String _defName = "";
        /// <summary>
        /// Starts as an empty string. It must not be set to null, because ToString reads its
        /// Length.
        /// </summary>
        public string DefName
        {
            get
            {
                return _defName;
            }
            set
            {
                _defName = value;
            }
        }

        //==========================================================================================================
        public X3DNode Appearance
        {
            get
            {
                return appearance;
            }
            set
            {
                appearance = value;
            }
        }
        //==========================================================================================================
        public X3DNode Geometry
        {
            get
            {
                return geometry;
            }
            set
            {
                geometry = value;
            }
        }
        //==========================================================================================================
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // The DEF prefix appears only for a non-empty name; for example, the name box gives
            // 'DEF box Shape {'.
            sb.Append((_defName.Length > 0 ? "DEF " + _defName + " " : "" )+ "Shape {\n");
            // A child that is not set is left out of the text. Geometry is written before
            // appearance.
            if (geometry != null)
            {
                sb.Append(String.Format("\tgeometry {0}\n", geometry.ToString()));
            }
            if (appearance != null)
            {
                sb.Append(String.Format("\tappearance {0}\n", appearance.ToString()));
            }
            sb.Append("}\n");
            return sb.ToString();
        }
    }
}
