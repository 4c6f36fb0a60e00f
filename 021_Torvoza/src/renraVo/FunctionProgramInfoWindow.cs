using Vulcan;
using Vulcan.Internal;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Vulcan.WinForms.Constants;
using Vulcan.WinForms;
using Vulcan.XPP;
using Vulcan.Runtime;
using Vulcan.VO;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Flags;
using Torvoza.Galtenix.Classes.Exceptions;
using Domain.DynGui;
using Torvoza.Galtenix.Classes.Constants;
using Vulcan.Data;
using Languages;
namespace renraVo
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class FunctionProgramInfoWindow : Vulcan.VO.DialogWindow
    {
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
