/*
 * A dialog that lets the user pick which of an order's occurrences to include, with args[1] the
 * project and args[2] the order. Its article pane notifies it through AggregatedOccurrenceChanged,
 * which loads the rooms pane for that article. Changing the owner combo in ListBoxSelect sets the
 * order's RestrictToOwner and reloads the articles. OK and Cancel end the dialog with 1 and 0, and
 * Occurrences hands back the article pane's Items.
 */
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

public class OrderChooseOccurrencsDialog : DialogWindow
{
	/// <summary>
	/// VO's Init(oOwner, oProject, oOrder) as OrderAOWin's Add makes it: the owner filter (no restriction, not set or
	/// one of the project's owners; ListBoxSelect restricts the order's list to it) over the agreement's articles not
	/// yet ordered (OrderChooseAOWin, ticked to include), the rooms of the one selected below them
	/// (OrderChooseOIRWin), and the OK and Cancel buttons; the list opens with its first article selected.
	/// </summary>
	public OrderChooseOccurrencsDialog(params Vulcan.__Usual[] args) : base(args)
	{
		oProject = (Project)__Usual.ToObject(args[1]);
		oOrder = (Torvoza.Galtenix.Classes.Order)__Usual.ToObject(args[2]);
		Caption = Language.GetLang("LANG_OCCURRENCES") + " - " + oOrder.Name;
		int nWidth = (int)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Width");
		int nHeight = (int)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Height");
		// The first two entries are always No restriction and Not set, followed by the project's
		// ArticleOwner entries.
		__Array aOwners = global::Library.Functions.ArrayMerge(new __Array(new __Usual[] { new __Array(new __Usual[] { Language.GetLang("LANG_NO_RESTRICTION") }), new __Array(new __Usual[] { Language.GetLang("LANG_NOT_SET") }) }), oProject.ArticleOwner);
		oGEOwner = new GUIElementComboBox(aOwners, __Usual._NIL, __Usual._NIL, __Usual._NIL, false);
		DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
		oDrawer.Add(Language.GetLang("LANG_OWNER"), oGEOwner);
		oDrawer.Draw(this, new Point(10, nHeight - 10));
		oArticleWin = new OrderChooseAOWin(__Usual.op_Implicit(this), args[1], null);
		// The panes split the canvas. For a height of 600, the articles start at 300 and the rooms
		// at 40, each 260 high, so together they cover 40 to 560.
		oArticleWin.Origin = new Point(0, nHeight / 2);
		oArticleWin.Size = new Dimension(nWidth, nHeight / 2 - 40);
		oArticleWin.Show();
		oOccurrenceWin = new OrderChooseOIRWin(__Usual.op_Implicit(this), args[1]);
		oOccurrenceWin.Origin = new Point(0, 40);
		oOccurrenceWin.Size = new Dimension(nWidth, nHeight / 2 - 40);
		oOccurrenceWin.Show();
		oBD = new OKCancelButtonDrawer(this);
		// The order is loaded only after both panes exist, since selecting the first article may
		// notify this dialog, which then loads the rooms pane.
		oArticleWin.Load(oOrder, true);
		if (oArticleWin.ListView.ItemCount > 0)
		{
			oArticleWin.ListView.SelectItem(1);
		}
	}

    protected Project oProject;

    protected OrderChooseAOWin oArticleWin;
    protected OrderChooseOIRWin oOccurrenceWin;
    protected Torvoza.Galtenix.Classes.Order oOrder;

    protected OKCancelButtonDrawer oBD;

    protected GUIElementComboBox oGEOwner;

    public virtual void AggregatedOccurrenceChanged(Occurrence oO)
    {
        // ListBoxSelect passes null here when the filtered list is empty, so the rooms pane is
        // asked to load null instead of keeping the previous article.
        if (!((this.oOccurrenceWin)).Empty())
        {
            oOccurrenceWin.Load(oO, false);
        }
    }

    public virtual Vulcan.__Usual Cancel(params Vulcan.__Usual[] a)
    {
        Vulcan.__Usual xRetValue;

        // A result of 0 tells the caller the choice was cancelled; OK ends with 1.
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
            // These are the article pane's Items, whose Include flags hold the user's ticks.
            xRetValue = oArticleWin.Items;
            return xRetValue;
        }
    }

    public override Vulcan.__Usual ListBoxSelect(params Vulcan.__Usual[] a)
    {
        Vulcan.__Usual xRetValue;
        Vulcan.__Usual oControlEvent = a != null && a.Length > 0 ? a[0] : __Usual._NIL;

        base.ListBoxSelect(oControlEvent);

        // Reacts only when the event comes from the owner combo; other list boxes get just the
        // base handling.
        if (((this.oGEOwner).Empty() == false) && ((oControlEvent).Empty() == false) && (__Usual)oGEOwner.Control == VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control"))
        {
            // No restriction becomes an empty string; every other entry, Not set included, is
            // stored as its shown text.
            oOrder.RestrictToOwner = (System.String)((oGEOwner.Value == (__Usual)Language.GetLang("LANG_NO_RESTRICTION") ? ((__Usual)"") : oGEOwner.Value));
            // The reload is forced because the order is the same object as before, and Load would
            // otherwise return early.
            oArticleWin.Load(oOrder, true);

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
