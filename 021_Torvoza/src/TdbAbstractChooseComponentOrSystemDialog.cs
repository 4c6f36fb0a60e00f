/*
 * Dialog base for choosing components or systems. Along the bottom of the base's list it lays out
 * a number search field and a name search field, each with its label, and puts a Search button to
 * their right. The number field gets focus first. Setting DefaultItems fills the list; when the
 * list is not empty it also moves focus there and changes the default button. SearchOnlyEditable
 * stores a flag that subclasses pass to their searches.
 */
using System.Windows;
using Microsoft.VisualBasic;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;

using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Midafen;
using Vo.Library;
using Languages;

using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbAbstractChooseComponentOrSystemDialog : TdbAbstractChooseItemsDialog
{
    /// <summary>
    /// VO's Init(oOwner, oProject) as the system and component choosers make it: the base's list and buttons
    /// under the number and name search fields (_DrawSearchFields) with the Search button (100) at their right.
    /// </summary>
    public TdbAbstractChooseComponentOrSystemDialog(params Vulcan.__Usual[] args) : base(args)
    {
        // 550 is the total width the search row may use. With it the fields come out 184 and 276
        // wide and end at x 550, so the button at x 555 sits just past them.
        _DrawSearchFields(550);
        oSearchPB = new PushButton(__Usual.op_Implicit(this), 100, (__Usual)new Vulcan.VO.Point(555, 475), (__Usual)new Vulcan.VO.Dimension(90, 20), "", 65536);
        oSearchPB.HyperLabel = new HyperLabel(new __Symbol("SEARCH"), Languages.Language.GetLang("LANG_SEARCH"));
    }

    protected SingleLineEdit oSearchNameSLE;
    protected SingleLineEdit oSearchNumberSLE;
    protected bool lSearchOnlyEditable;

    public virtual void _DrawSearchFields(int nWidth)
    {
        FixedText oFixedText;
        // Labels and fields share this one row, 25 units above the canvas area's height.
        int nY = (int)(Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height") - 25);
        int nX = 5;
        oFixedText = new FixedText(__Usual.op_Implicit(this), -1, (__Usual)new Vulcan.VO.Point(nX, nY), (__Usual)new Vulcan.VO.Dimension(40, 20), Languages.Language.GetLang("LANG_NO"));
        oFixedText.Show();
        nX = (int)(nX + Functions.IVarGet(__Usual.ToObject(oFixedText.Size), "Width"));
        // The two fields split the width less 90 (two 40-wide labels and two 5-wide gaps) as
        // 40:60. For nWidth 550 that is 460 × 0.4 = 184, so the name label starts at 45 + 184 + 5
        // = 234.
        oSearchNumberSLE = new TdbComponentDialogSearch(__Usual.op_Implicit(this), -1, (__Usual)new Vulcan.VO.Point(nX, nY), (__Usual)new Vulcan.VO.Dimension((nWidth - 90) * 0.4, 20), 65664);
        oSearchNumberSLE.Show();
        nX = (int)(nX + (Functions.IVarGet(__Usual.ToObject(oSearchNumberSLE.Size), "Width") + 5));
        oFixedText = new FixedText(__Usual.op_Implicit(this), -1, (__Usual)new Vulcan.VO.Point(nX, nY), (__Usual)new Vulcan.VO.Dimension(40, 20), Languages.Language.GetLang("LANG_NAME"));
        oFixedText.Show();
        nX = (int)(nX + Functions.IVarGet(__Usual.ToObject(oFixedText.Size), "Width"));
        // Only the name field gets the SEARCH symbol, the same one the Search button's HyperLabel
        // uses.
        oSearchNameSLE = new TdbComponentDialogSearch(__Usual.op_Implicit(this), -1, (__Usual)new Vulcan.VO.Point(nX, nY), (__Usual)new Vulcan.VO.Dimension((nWidth - 90) * 0.6, 20), 65664, new __Symbol("SEARCH"));
        oSearchNameSLE.Show();
        oSearchNameSLE.OwnerAlignment = 1152U;
        oSearchNumberSLE.SetFocus();
    }

    public virtual __Array DefaultItems
    {
        set
        {
            oListWin.Items = value;
            // An empty list leaves focus and the default button as they were.
            if (!(Functions.Empty((__Usual)value)))
            {
                oListWin.SetFocus();
                Library.Functions.DialogWindow_ChangeDefaultPB(this, 1);
            }
        }
    }

    public virtual bool SearchOnlyEditable
    {
        set
        {
            lSearchOnlyEditable = value;
        }
    }

}
