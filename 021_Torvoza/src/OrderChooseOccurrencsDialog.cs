using System;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;

using Torvoza.Galtenix.Classes;
using Library;
using Vo.Library;
using Vo.ProjectLibrary;
using Languages;
using Resources;

/// <summary>
/// Ends with 1 on OK and 0 on Cancel; callers read the result through Occurrences.
/// </summary>
public class OrderChooseOccurrencsDialog : DialogWindow
{
	public OrderChooseOccurrencsDialog(params Vulcan.__Usual[] args) : base(args) { }

    protected Project oProject;

    protected OrderChooseAOWin oArticleWin;
    protected OrderChooseOIRWin oOccurrenceWin;
    protected Torvoza.Galtenix.Classes.Order oOrder;

    protected OKCancelButtonDrawer oBD;

    protected GUIElementComboBox oGEOwner;

    /// <summary>
    /// A null occurrence is passed on as is, so the room list shows nothing.
    /// </summary>
    public virtual void AggregatedOccurrenceChanged(Occurrence oO)
    {
        if (!((this.oOccurrenceWin)).Empty())
        {
            oOccurrenceWin.Load(oO, false);
        }
    }

    public virtual Vulcan.__Usual Cancel(params Vulcan.__Usual[] a)
    {
        Vulcan.__Usual xRetValue;

        EndDialog(0);

        xRetValue = __Usual._NIL;
        return xRetValue;
    }

    public virtual Vulcan.__Usual OK(params Vulcan.__Usual[] a)
    {

        Vulcan.__Usual xRetValue;

        EndDialog(1);

        xRetValue = __Usual._NIL;
        return xRetValue;
    }

    public virtual Vulcan.__Array Occurrences
    {
        get
        {
            Vulcan.__Array xRetValue;
            xRetValue = oArticleWin.Items;
            return xRetValue;
        }
    }

    public override Vulcan.__Usual ListBoxSelect(params Vulcan.__Usual[] a)
    {
        Vulcan.__Usual xRetValue;
        Vulcan.__Usual oControlEvent = a != null && a.Length > 0 ? a[0] : __Usual._NIL;

        base.ListBoxSelect(oControlEvent);

        if (((this.oGEOwner).Empty() == false) && ((oControlEvent).Empty() == false) && (__Usual)oGEOwner.Control == VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control"))
        {
            // Choosing the no-restriction entry clears the owner filter to an empty string.
            oOrder.RestrictToOwner = (System.String)((oGEOwner.Value == (__Usual)Language.GetLang("LANG_NO_RESTRICTION") ? ((__Usual)"") : oGEOwner.Value));
            // A forced reload is needed because the order object stays the same while its owner
            // filter has changed.
            oArticleWin.Load(oOrder, true);

            // Selecting the first row refreshes the room list; with no rows, the room list is
            // cleared.
            if (oArticleWin.ListView.ItemCount > 0)
            {
                oArticleWin.ListView.SelectItem(1);
            }
            else
            {
                AggregatedOccurrenceChanged(null);
            }
        }

		xRetValue = __Usual._NIL;
        return xRetValue;
    }
}
