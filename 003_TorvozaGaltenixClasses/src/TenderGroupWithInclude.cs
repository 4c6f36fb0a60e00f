/*
 * Tender group with an Include flag that callers set and read; the flag starts false, and nothing
 * in this class acts on it, while construction passes id, name and project straight to
 * TenderGroup.
 */
using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class TenderGroupWithInclude : TenderGroup
    {
        public TenderGroupWithInclude(int nId, string cName, Project oProject) : base(nId, cName, oProject)
        {
        }


        protected bool lInclude;
        public virtual bool Include
        {
            get
            {
                bool CHECK_RESULT = default;
                while (true)
                {
                    CHECK_RESULT = lInclude;
                    break;
                }
                return CHECK_RESULT;
            }
            set
            {
                lInclude = value;
            }
        }
    }
}
