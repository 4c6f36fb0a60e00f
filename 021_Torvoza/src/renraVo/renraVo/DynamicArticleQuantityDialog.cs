/*
 * Lets the user edit one article occurrence's quantity as text. FillData must run first: it stores
 * the occurrence and its project and seeds the dialog's single value. OKButton writes the parsed
 * value back and ends the dialog with 1.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using static VulcanRTFuncs.Functions;


namespace renraVo.renraVo
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class DynamicArticleQuantityDialog : _DialogWindow
    {
        protected ArticleOccurrence oArticleOccurrence;
        protected Project oProject;

        public virtual void FillData(ArticleOccurrence oAO)
        {
            oProject = oAO.Item.Project;
            oArticleOccurrence = oAO;
            this.Values = new __Array(new __Usual[] { AsString(oArticleOccurrence.Quantity) });
        }

        public override void OKButton()
        {
            __Array aValues = this.Values;
            // Index 0 is the quantity string that FillData placed in Values.
            oArticleOccurrence.Quantity = (int)Val((string)aValues[0]);
            this.EndDialog(1);
        }
    }
}
