using Vulcan;

namespace Vo.ProjectLibrary
{
    /// <summary>
    /// The check box that the dynamic GUI draws for a logical field (owner, id, origin, size, caption, style).
    /// </summary>
    public class _CheckBox : Vulcan.VO.CheckBox
    {
        public _CheckBox(params __Usual[] args) : base(args)
        {
        }
    }
}
