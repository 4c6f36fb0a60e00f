using Vulcan;
using Vulcan.Internal;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Vulcan.Runtime;
using Vulcan.VO;

using Torvoza.Galtenix.Classes;
using Domain.DynGui;
using Languages;
namespace renraVo
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class FunctionProgramInfoWindow : Vulcan.VO.DialogWindow
    {
        public FunctionProgramInfoWindow(params Vulcan.__Usual[] args) : base(args) { }

        protected Vulcan.VO.FixedText oInfoText;

        /// <summary>
        /// Sets the text of the info label; oInfoText must already be created.
        /// </summary>
        public virtual void SetInfoText(string cText)
        {
            this.oInfoText.TextValue = cText;
        }
    }
}
