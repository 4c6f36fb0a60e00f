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
        /// <summary>
        /// VO's Init(oOwner, oProject) as FunctionProgramTopWindow._SetEditLayout makes it: the info text its Load
        /// writes (what to choose in the tree, or that the function program has no settings).
        /// </summary>
        public FunctionProgramInfoWindow(params Vulcan.__Usual[] args) : base(args)
        {
            this.oInfoText = new Vulcan.VO.FixedText(this, -1, new Vulcan.VO.Point(10, 10), new Vulcan.VO.Dimension(400, 40), "");
        }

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
