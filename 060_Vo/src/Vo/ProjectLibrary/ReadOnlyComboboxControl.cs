using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;

namespace Vo.ProjectLibrary
{
    public class ReadOnlyComboboxControl: SingleLineEdit
    {
        /// <summary>
        /// VO's Init(oOwner, nId, oPoint, oDimension, kStyle, oGuiElement) as GUIElementComboBox.Draw makes it: the
        /// edit's own arguments, and the combo box element whose value a set Value goes to.
        /// </summary>
        public ReadOnlyComboboxControl(params Vulcan.__Usual[] args) : base(args.Length > 5 ? new __Usual[] { args[0], args[1], args[2], args[3], args[4] } : args)
        {
            oGuiElement = args.Length > 5 ? __Usual.ToObject(args[5]) as GUIElementComboBox : null;
        }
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
