using Vulcan;

namespace Vo.ProjectLibrary
{
    /// <summary>
    /// The dynamic GUI's radio button and radio button group (GUIElementRadio draws them): the
    /// VO controls as they are, like the project library's _CheckBox.
    /// </summary>
    public class _RadioButton : Vulcan.VO.RadioButton
    {
        public _RadioButton(params __Usual[] args) : base(args)
        {
        }
    }

    public class _RadioButtonGroup : Vulcan.VO.RadioButtonGroup
    {
        public _RadioButtonGroup(params __Usual[] args) : base(args)
        {
        }
    }
}
