/*
 * Shows a project's purchase structure as a two-pane window: a tree of level items in pane 1 and,
 * in pane 2, a tab window chosen by the class of the selected item. Each kind of tab window is
 * created the first time it is needed and kept in a field. When a new item of that kind is
 * selected, the same window is loaded with it, so switching between items of one kind reuses one
 * window. Records can be dragged in from a record list window. StartDrag accepts and stores the
 * source, MouseDrag moves the drag image and drop-highlights the tree node under the cursor, and
 * MouseButtonUp moves the selected records under that node. Closing is vetoed while the shown tab
 * refuses to close.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vo.Library;
using Vo.ProjectLibrary;

/// <summary>
/// Pane 1 is set only in the constructor and holds the tree window. Pane 2 holds whichever tab
/// window the last successful selection put there, and the methods below read the current tab back
/// from pane 2.
/// </summary>
public class PurchaseViewWindow : FixedSplitWindow
{
	/// <summary>
	/// VO's Init (owner, project): the purchase tree in the left pane; the right pane takes the tab window of the
	/// item selected in the tree (LevelItemChanged).
	/// </summary>
	public PurchaseViewWindow(params Vulcan.__Usual[] args) : base(args)
	{
		// args[0] is the owner, passed on to the base constructor. args[1] must hold the project,
		// which the tree window and every tab window created later also receive.
		oProject = (Torvoza.Galtenix.Classes.Project)__Usual.ToObject(args[1]);
		Layout = new Dimension(2, 1);
		oPurchaseTreeWindow = new Vo.ProjectLibrary.PurchaseTreeWindow(new __Usual(this), new __Usual(oProject));
		SetPaneClient(new __Usual(oPurchaseTreeWindow), (__Usual)1);
	}

	protected Torvoza.Galtenix.Classes.Project oProject;
	protected Vo.ProjectLibrary.PurchaseTreeWindow oPurchaseTreeWindow;
	/// <summary>
	/// Cached tab windows, one per item kind. Each is created in LevelItemChanged on the first
	/// selection of its kind and reused afterwards.
	/// </summary>
	protected TenderGroupTabWindow oTenderGroupTabWindow;
	protected TenderSubGroupTabWindow oTenderSubGroupTabWindow;
	protected TenderGroupTopLevelTabWindow oTenderGroupTopLevelTabWindow;
	protected PurchaseTabWindow oTenderTabWindow;
	protected OfferTabWindow oOfferTabWindow;
	protected AgreementTabWindow oAgreementTabWindow;
	protected OrderTabWindow oOrderTabWindow;
	protected AdditionOrderTabWindow oAdditionOrderTabWindow;
	protected TopPurchaseTabWindow oTopPurchaseWin;
	/// <summary>
	/// Set by StartDrag to the source list window. While it is null, MouseDrag and MouseButtonUp
	/// only do the base handling.
	/// </summary>
	protected DBRecordListWindow oDragWindow;
	/// <summary>
	/// True from StartDrag until the first MouseDrag, which then re-enters the drag image relative
	/// to this window once.
	/// </summary>
	protected bool lDragFirst;

	[ClipperCallingConvention(new string[] { "oWin" })]
	public virtual __Usual StartDrag(params __Usual[] a)
	{
		__Usual oWin = default(__Usual);
		if (a != null && a.Length > 0)
		{
			oWin = a[0];
		}
		// Only a source of that class is accepted. Returning this window makes it the drop target,
		// while returning NIL declines the drag and leaves oDragWindow unchanged.
		if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(oWin), "TENDERGROUPAOWIN")) //tältä ikkunalta voi myös tiputtaa suoraan!
		{
			lDragFirst = true;
			oDragWindow = (DBRecordListWindow)__Usual.ToObject(oWin);
			return new __Usual(this);
		}
		else
		{
			return new __Usual((object)null);
		}
	}

	public virtual void LevelItemChanged(Torvoza.Galtenix.Classes.LevelItem oLI, TreeViewItem oOldTVI, TreeViewItem oNewTVI)
	{
		Library.Functions.ShowWaitCursor();

		// Pane 2 is empty before the first selection, so oCurrentTab can be null.
		PurchaseTabWindow oCurrentTab = (PurchaseTabWindow)__Usual.ToObject(GetPaneClient((__Usual)2));
		PurchaseTabWindow oTab;

		// The tab is asked to close only when a previous tree item existed, that is, when it was
		// showing data that may hold edits.
		if (oCurrentTab != null && oOldTVI != null)
		{
			oCurrentTab.QueryClose(); // This will ask to save data, and then set the oData of window to null_object rendering the window useless
		}

		if (oCurrentTab != null)
		{
			// This runs after QueryClose, so the refresh of the old node follows any save made
			// there.
			oPurchaseTreeWindow.UpdateTreeViewItem(oOldTVI);
		}

		if (VulcanRTFuncs.Functions.IsInstanceOf(oLI, "TENDERGROUP"))
		{
			Torvoza.Galtenix.Classes.TenderGroup oTenderGroup = (Torvoza.Galtenix.Classes.TenderGroup)oLI;
			// Type 2 selects the group tab and type 4 the sub-group tab. Any other type, for
			// example 0 or 3, gets the top-level group tab.
			if (oTenderGroup.Type == 2)
			{
				if (oTenderGroupTabWindow == null)
				{
					oTenderGroupTabWindow = new TenderGroupTabWindow(new __Usual(this), new __Usual(oProject));
				}
				oTab = oTenderGroupTabWindow;
			}
			else if (oTenderGroup.Type == 4)
			{
				if (oTenderSubGroupTabWindow == null)
				{
					oTenderSubGroupTabWindow = new TenderSubGroupTabWindow(new __Usual(this), new __Usual(oProject));
				}
				oTab = oTenderSubGroupTabWindow;
			}
			else
			{
				if (oTenderGroupTopLevelTabWindow == null)
				{
					oTenderGroupTopLevelTabWindow = new TenderGroupTopLevelTabWindow(new __Usual(this), new __Usual(oProject));
				}
				oTab = oTenderGroupTopLevelTabWindow;
			}
		}
		else if (VulcanRTFuncs.Functions.IsInstanceOf(oLI, "TENDER"))
		{
			if (oTenderTabWindow == null)
			{
				oTenderTabWindow = new TenderTabWindow(new __Usual(this), new __Usual(oProject));
			}
			oTab = oTenderTabWindow;
		}
		else if (VulcanRTFuncs.Functions.IsInstanceOf(oLI, "OFFER"))
		{
			if (oOfferTabWindow == null)
			{
				oOfferTabWindow = new OfferTabWindow(new __Usual(this), new __Usual(oProject));
			}
			oTab = oOfferTabWindow;
		}
		else if (VulcanRTFuncs.Functions.IsInstanceOf(oLI, "AGREEMENT"))
		{
			if (oAgreementTabWindow == null)
			{
				oAgreementTabWindow = new AgreementTabWindow(new __Usual(this), new __Usual(oProject));
			}
			oTab = oAgreementTabWindow;
		}
		else if (VulcanRTFuncs.Functions.IsInstanceOf(oLI, "ADDITIONORDER"))
		{
			if (oAdditionOrderTabWindow == null)
			{
				oAdditionOrderTabWindow = new AdditionOrderTabWindow(new __Usual(this), new __Usual(oProject));
			}
			oTab = oAdditionOrderTabWindow;
		}
		else if (VulcanRTFuncs.Functions.IsInstanceOf(oLI, "ORDER"))
		{
			if (oOrderTabWindow == null)
			{
				oOrderTabWindow = new OrderTabWindow(new __Usual(this), new __Usual(oProject));
			}
			oTab = oOrderTabWindow;
		}
		else
		{
			// An item matching none of the classes above gets the top-purchase tab.
			if (oTopPurchaseWin == null)
			{
				oTopPurchaseWin = new TopPurchaseTabWindow(new __Usual(this), new __Usual(oProject));
			}
			oTab = oTopPurchaseWin;
		}

		if (oTab != null)
		{
			// A failed load shows the error and leaves pane 2 as it was. After a successful load,
			// pane 2 is switched only when the kind of tab changed; a reused tab already in place
			// just holds the new item.
			if (!oTab.Load(new __Usual(oLI), (__Usual)true)) // Loads data / Initializes tab for actions
			{
				Library.Functions.ErrorMsgBox(Languages.Language.GetLang("LANG_ERROR"), Languages.Language.GetLang("LANG_DATA_DELETED"), this);
			}
			else if (oTab != oCurrentTab)
			{
				// Put window to view:
				SetPaneClient(new __Usual(oTab), (__Usual)2);
				oTab.Show();
			}
			// Focus goes back to the tree after each selection, whether or not the load succeeded.
			oPurchaseTreeWindow.SetFocus();
		}
		Library.Functions.ShowNormalCursor();
	}

	[ClipperCallingConvention(new string[] { })]
	public override __Usual Show(params __Usual[] a)
	{
		base.Show();
		// Once the window is shown, the tree gets the keyboard focus rather than the tab pane.
		oPurchaseTreeWindow.SetFocus();
		return __Usual._NIL;
	}

	[ClipperCallingConvention(new string[] { "oEvent" })]
	public override __Usual MenuCommand(params __Usual[] a)
	{
		__Usual oEvent = default(__Usual);
		if (a != null && a.Length > 0)
		{
			oEvent = a[0];
		}
		// Base handling runs first. The tab is then read from pane 2, so the paging and focus ids
		// below act on the tab of the last selected item.
		base.MenuCommand(oEvent);
		PurchaseTabWindow oTab = (PurchaseTabWindow)__Usual.ToObject(GetPaneClient((__Usual)2));

		if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") == (__Usual)1123) //DescendPage === CTRL-PageDown
		{
			oTab.SelectNextTab(true);
		}
		else if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") == (__Usual)1124) //AscendPage === CTRL-PageUp
		{
			oTab.SelectNextTab(false);
		}
		else if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") == (__Usual)1092) // CTRL-ArrowLeft
		{
			oPurchaseTreeWindow.TreeView.SetFocus();
		}
		else if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "ItemID") == (__Usual)1091) // CTRL-ArrowRight
		{
			oTab.TabControl.SetFocus();
		}
		return __Usual._NIL;
	}

	[ClipperCallingConvention(new string[] { "oEvt" })]
	public override __Usual MouseButtonUp(params __Usual[] a)
	{
		__Usual oEvent = default(__Usual);
		if (a != null && a.Length > 0)
		{
			oEvent = a[0];
		}
		__Usual uResult = base.MouseButtonUp(oEvent);

		// Without both the tree and a stored drag source, this is an ordinary mouse-up and only
		// the base result is returned.
		if (oPurchaseTreeWindow == null || oDragWindow == null)
		{
			return uResult;
		}

		if (oDragImageList != null)
		{
			oDragImageList.EndDrag();
		}

		// The drop position is hit-tested against the tree. A drop outside any node skips the move
		// but still clears the drop highlight and releases mouse capture.
		TreeViewItem oItem = (TreeViewItem)__Usual.ToObject(oPurchaseTreeWindow.TreeView.GetItemAtPosition(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "Position")));

		if (oItem != null)
		{
			__Array aData = oDragWindow.GetSelectedDBRecords();
			uint nCount = VulcanRTFuncs.Functions.ALen(aData);
			if (!VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(oItem.Value), "LEVELITEM") || nCount == 0) //Target must be LevelItem and we must have some items
			{
				return uResult;
			}
			ProgressBarDialog oProgress = new ProgressBarDialog(new __Usual(this));
			// The range is 0 to nCount and Position is set to the 1-based index, so the bar is
			// full when the last record is processed.
			oProgress.Range = new Range((__Usual)0, (__Usual)nCount);
			oProgress.Caption = Languages.Language.GetLang("LANG_MOVING");
			oProgress.Show((__Usual)3);
			Torvoza.Galtenix.Classes.LevelItem oTarget = (Torvoza.Galtenix.Classes.LevelItem)__Usual.ToObject(oItem.Value);
			// nPos runs from 1 to nCount, while __GetElement takes a zero-based index, hence nPos
			// - 1. The first MoveTo that returns false ends the loop: with 3 records and a failure
			// on the second, the first stays moved and the third is never tried.
			uint nPos = 1;
			while (true)
			{
				if (nPos > nCount)
				{
					break;
				}
				Torvoza.Galtenix.Classes.DBRecord oDBRecord = (Torvoza.Galtenix.Classes.DBRecord)__Usual.ToObject(aData.__GetElement((int)nPos - 1));
				oProgress.Position = (int)nPos;
				oProgress.AppendProgress(oDBRecord.Name);
				if (!oTarget.MoveTo(oDBRecord))
				{
					break;
				}
				nPos += 1;
			}
			oProgress.EndDialog((__Usual)1); // Ends the AWAIT state
			oPurchaseTreeWindow.TreeView.SelectItem(new __Usual(oItem)); // Activates the item that was dropped
		}
		oPurchaseTreeWindow.TreeView.SelectItem(__Usual._NIL, (__Usual)new __Symbol("DROPHIGHLIGHT"), (__Usual)false); // Cleans out the highlight
		// Mouse capture is released after every drop that reached this point, whether it landed on
		// a node or not.
		VulcanVOWin32APILibrary.Functions.ReleaseCapture();

		return uResult;
	}

	[ClipperCallingConvention(new string[] { "oEvt" })]
	public override __Usual MouseDrag(params __Usual[] a)
	{
		__Usual oEvent = default(__Usual);
		if (a != null && a.Length > 0)
		{
			oEvent = a[0];
		}
		TreeViewItem oItem;

		if (oPurchaseTreeWindow == null || oDragWindow == null)
		{
			return base.MouseDrag(oEvent);
		}

		// The image list is fetched again from the source window on every move, and MouseButtonUp
		// ends the drag on it.
		oDragImageList = (ImageList)__Usual.ToObject(oDragWindow.DragImageList);
		if (__Usual.ToObject(DragImageList) != null)
		{
			// On the first move, the image is left and entered again with this window as
			// reference, so later DragMove positions are taken relative to this window.
			if (lDragFirst)
			{
				VulcanRTFuncs.Functions.__InternalSend(DragImageList, "DragLeave");
				VulcanRTFuncs.Functions.__InternalSend(DragImageList, "DragEnter", VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "Position"), new __Usual(this));
				lDragFirst = false;
			}

			oDragImageList.DragMove(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "Position"), new __Usual(this));
		}

		oItem = (TreeViewItem)__Usual.ToObject(oPurchaseTreeWindow.TreeView.GetItemAtPosition(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "Position")));

		if (oItem != null)
		{
			// The image is hidden while the node is expanded, scrolled into view and
			// drop-highlighted, then shown again, so the tree redraws without the drag image
			// painted over it.
			if (__Usual.ToObject(DragImageList) != null)
				VulcanRTFuncs.Functions.__InternalSend(DragImageList, "DragLeave");

			//make sure the item is visible
			oPurchaseTreeWindow.TreeView.Expand(oItem.NameSym);
			oPurchaseTreeWindow.TreeView.EnsureVisible(oItem.NameSym);
			oPurchaseTreeWindow.TreeView.SelectItem(oItem.NameSym, (__Usual)new __Symbol("DROPHIGHLIGHT"));

			if (__Usual.ToObject(DragImageList) != null)
				VulcanRTFuncs.Functions.__InternalSend(DragImageList, "DragEnter", VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "Position"), new __Usual(this));
		}
		return base.MouseDrag(oEvent);
	}

	[ClipperCallingConvention(new string[] { "sEvent", "oItem" })]
	public override __Usual Notify(params __Usual[] a)
	{
		__Usual oItem = default(__Usual);
		if (a != null && a.Length > 1)
		{
			oItem = a[1];
		}
		// A level item refreshes only its own node, found by converting its StrId to the symbol
		// the tree uses as the node name. Any other value is passed on as a null item.
		if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oItem, "LEVELITEM"))
		{
			Torvoza.Galtenix.Classes.LevelItem oLI = (Torvoza.Galtenix.Classes.LevelItem)__Usual.ToObject(oItem);
			TreeViewItem oTVItem = (TreeViewItem)__Usual.ToObject(oPurchaseTreeWindow.TreeView.GetItemAttributes((__Usual)VulcanRTFuncs.Functions.String2Symbol(oLI.StrId)));
			oPurchaseTreeWindow.UpdateTreeViewItem(oTVItem);
		}
		else
		{
			oPurchaseTreeWindow.UpdateTreeViewItem((TreeViewItem)null);
		}
		return __Usual._NIL;
	}

	[ClipperCallingConvention(new string[] { "oEvent" })]
	public override __Usual QueryClose(params __Usual[] a)
	{
		__Usual oEvent = default(__Usual);
		if (a != null && a.Length > 0)
		{
			oEvent = a[0];
		}
		// Tarkistetaan ettei tabeilla ole muokkauksia
		PurchaseTabWindow oTab = (PurchaseTabWindow)__Usual.ToObject(GetPaneClient((__Usual)2));
		// A refusal from the shown tab vetoes closing the whole view, and the owner's flag is left
		// unchanged.
		if (oTab != null && !(bool)oTab.QueryClose(oEvent))
		{
			return (__Usual)false;
		}

		// The owner's PurchaseViewIsActive is set to false only after closing has been allowed.
		VulcanRTFuncs.Functions.IVarPut(__Usual.ToObject(Owner), "PurchaseViewIsActive", (__Usual)false);
		return (__Usual)true;
	}
}
