using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;

namespace Vo.ProjectLibrary
{
    public class ReadOnlyComboboxControl: SingleLineEdit
    {
    	public ReadOnlyComboboxControl(params Vulcan.__Usual[] args) : base(args) { }
        protected GUIElementComboBox oGuiElement;
        /// <summary>
        /// Value assignments are passed to the owning combo box element instead of setting the text
        /// directly.
        /// </summary>
        public override __Usual Value
        {
            set => oGuiElement.Value = value;
        }
    }
   
}
