using System.Runtime.InteropServices;
using Torvoza.Galtenix.Library;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class VulcanSystem : DBItem
    {
        public VulcanSystem(int nId, Project oProject) : base(nId, oProject)
        {
        }

        /// <summary>
        /// Reads nothing of its own (VO called the base Load, which DBRecord leaves abstract), so
        /// loading always succeeds, as Save does.
        /// </summary>
        public override bool Load(Vo.Library.SQLQuery oQuery)
        {
            return true;
        }

        /// <summary>
        /// Has nothing of its own to store; Save always reports success.
        /// </summary>
        public override bool Save()
        {
            return true;
        }
    }
}
