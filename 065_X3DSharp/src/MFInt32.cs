using System.Collections.Generic;

namespace X3DSharp
{
    /// <summary>
    /// MFInt32: list of integers (e.g. coordinate indices) with a comma-separated text form.
    /// </summary>
    public class MFInt32 : List<int>
    {
        public MFInt32() { }

        public MFInt32(IEnumerable<int> items) : base(items) { }

        public override string ToString()
        {
            return string.Join(", ", this);
        }
    }
}
