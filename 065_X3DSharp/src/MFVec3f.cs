using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace X3DSharp
{
    /// <summary>
    /// List of 3D vectors with a comma-separated text form.
    /// </summary>
    public class MFVec3f : List<Vec3f>
    {
        /// <summary>
        /// Items are joined by ", " with no trailing separator; empty lists give "".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < Count; i++)
            {
                sb.Append(this[i]);
                if (i < Count - 1)
                    sb.Append(", ");
            }
            return sb.ToString();
        }
    }
}
