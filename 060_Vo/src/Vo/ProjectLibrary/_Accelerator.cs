using Vulcan;

namespace Vo.ProjectLibrary
{
    /// <summary>
    /// The windows' accelerator table, chosen by number (the windows pass the table of their own keys).
    /// </summary>
    public class _Accelerator : Vulcan.VO.Accelerator
    {
        public _Accelerator(params __Usual[] args) : base(args)
        {
        }
    }
}
