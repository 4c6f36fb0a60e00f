using System.Collections.Generic;

namespace X3DSharp
{
    /// <summary>
    /// Rotation value stored as a plain list of floats.
    /// </summary>
    public class SFRotation : List<float>
    {
        public SFRotation()
            : base()
        {
        }
    }
}
