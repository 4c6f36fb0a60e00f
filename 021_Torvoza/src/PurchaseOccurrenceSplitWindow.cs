using System;

using Library;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Vo.ProjectLibrary;
using Languages;
using PurchaseArticleOccurrenceWindow = Torvoza.Galtenix.PurchaseArticleOccurrenceWindow;
using PurchaseOccurrenceInRoomWindow = Torvoza.Galtenix.PurchaseOccurrenceInRoomWindow;
using VO = global::Vulcan.VO;

public class PurchaseOccurrenceSplitWindow : PurchaseExportSplitWindow
{
	/// <summary>
	/// VO's Init (owner, project, equipment list type) as the purchase tab windows make their article pages: the
	/// item's accumulated articles of that list (pane 1) over the occurrences of the one selected (pane 2), both
	/// windows made by the kind's subclass; the owner is kept for what its panes pass on (StartDrag).
	/// </summary>
	public PurchaseOccurrenceSplitWindow(params Vulcan.__Usual[] args) : base(args)
	{
		oRealOwner = (VO.Window)Vulcan.__Usual.ToObject(args[0]);
		oProject = (Project)Vulcan.__Usual.ToObject(args[1]);
		Layout = new VO.Dimension(1, 2);
	}

	/// <summary>
	/// Puts the kind's article window in pane 1 and its occurrence window in pane 2.
	/// </summary>
	protected void _SetPanes(PurchaseArticleOccurrenceWindow oArticles, PurchaseOccurrenceInRoomWindow oOccurrences)
	{
		oArticleWin = oArticles;
		oOccurrenceWin = oOccurrences;
		SetPaneClient(Vulcan.__Usual.op_Implicit(oArticleWin), (Vulcan.__Usual)1);
		SetPaneClient(Vulcan.__Usual.op_Implicit(oOccurrenceWin), (Vulcan.__Usual)2);
	}

    #region Public - functional methods

          public virtual void AggregatedOccurrenceChanged(Occurrence oO)
        {
            // This does nothing until the occurrence pane exists.
            if (!VulcanRTFuncs.Functions.Empty(oOccurrenceWin))
            {
                if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oO)))
                {
                    // An empty occurrence clears the occurrence pane with a forced reload.
                    oOccurrenceWin.Load(null, true);
                }
                else
                {
                    DBItem oItem2 = oO.Item;
                    if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oItem2)))
                    {
                        // If the occurrence has no item, the pane keeps showing what it showed
                        // before.
                        return;
                    }
                    else
                    {
                        oOccurrenceWin.Load(oItem2, false);
                    }
                }
            }
        }

    #endregion
    #region Window functions

            /// <summary>
            /// Destroy
            /// </summary>
            [CLSCompliant(false)]
    public override Vulcan.__Usual Destroy(params Vulcan.__Usual[] _p__table)
    {
        if (!VulcanRTFuncs.Functions.Empty(oOccurrenceWin))
        {
            // Child panes are destroyed before the base window so that they are not left referring
            // to a torn-down parent.
            oOccurrenceWin.Destroy();
        }
        if (!VulcanRTFuncs.Functions.Empty(oArticleWin))
        {
            oArticleWin.Destroy();
        }

        base.Destroy();

        return Vulcan.__Usual._NIL;
    }

    /// <summary>
    /// Reload this window
    /// </summary>
    [CLSCompliant(false)]
    public virtual void Reload(params Vulcan.__Usual[] _p__table)
    {
        // A forced reload always goes past the same-item shortcut in Load.
        this.Load(oItem, true);
    }

    /// <summary>
    /// Load a levelitem into the treewindow and the listwindow
    /// </summary>
    public virtual Boolean Load(LevelItem oLI, Boolean lForceReload)
    {
        // If this item is the same as the previous item and it should not be reloaded, return true
        if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oItem)))
        {
            if (!lForceReload)
            {
                // This checks object identity: the same item without a forced reload skips loading
                // both panes.
                if (oItem == oLI)
                {
                    return true;
                }
            }
        }

        // The new item for this window
        oItem = oLI;

        if (!oArticleWin.Load(oLI, lForceReload))
        {
            return false;
        }

        // The occurrence pane is cleared on every load; it is filled later through
        // AggregatedOccurrenceChanged.
        if (!oOccurrenceWin.Load(null, lForceReload))
        {
            return false;
        }

        return true;
    }

            /// <summary>
            /// All notification methods regarding updates of object states should use this method
            /// </summary>
            /// <param name="sEvent">The event this message informs of</param>
            [CLSCompliant(false)]
    public override Vulcan.__Usual Notify(params Vulcan.__Usual[] _p__table)
    {
        // The event argument is read but not acted on, so notifications go nowhere past this
        // window.
        if (_p__table != null && _p__table.Length > 0)
        {
            Vulcan.__Usual sEvent = _p__table[0];
        }

        return Vulcan.__Usual._NIL;
    }

            /// <summary>
            /// Tab
            /// </summary>
            /// <param name="oControl">Control that initiated the tab</param>
            /// <param name="lNext">true, tab forward, false, SHIFT-TAB</param>
            [CLSCompliant(false)]
    public virtual Vulcan.__Usual OnTabKey(params Vulcan.__Usual[] _p__table)
    {
        Vulcan.__Usual oControl = Vulcan.__Usual._NIL, lNext = Vulcan.__Usual._NIL;

        if (_p__table != null && _p__table.Length > 0)
        {
            oControl = _p__table[0];
            if (_p__table.Length > 1)
            {
                lNext = _p__table[1];
            }
        }

        // Tab switches focus between the two lists, and the direction argument does not matter.
        if (oControl == this.oArticleWin)
        {
            this.oOccurrenceWin.ListView.SetFocus();
        }
        else
        {
            this.oArticleWin.ListView.SetFocus();
        }

        return Vulcan.__Usual._NIL;
    }

    protected PurchaseArticleOccurrenceWindow oArticleWin;
    protected PurchaseOccurrenceInRoomWindow oOccurrenceWin;
    protected Project oProject;
    protected LevelItem oItem;
    protected VO.Window oRealOwner;


    #endregion
}
