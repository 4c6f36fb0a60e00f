/*
 * Tracks which row of a list window the owning window is showing, and moves that row forward or
 * back while skipping rows the owner rejects. The owner creates the container and hands it the
 * list through ListWindow, which reads the selected row and refreshes the toolbar. GoNext, GoPrev
 * and MenuCommand then pick a new index, and NextItem loads and selects that row. The container
 * reaches the owner only by name, sending it CHECKLISTITEMDESC, FILLDATASAVINGFIRST and
 * ENABLEACCELERATORS, and it toggles the owner's toolbar items 1091 (next) and 1092 (previous).
 */
using System;
using Vulcan;
using Vulcan.VO;
using Vo.Library;
using RT = VulcanRTFuncs.Functions;

#pragma warning disable 1591
namespace Vo.ProjectLibrary
{
	public class NextPrevContainer
	{
		protected __Usual oWin;						// Pointer to owning window
		protected ListWindowCommon oListWindow;		// Pointer to ListWindow from that window
		protected int nListIndex;					// Index of Currently Displayed List Item

		/// <summary>
		/// The index is set before NextItem runs, so NextItem loads the row at the new nListIndex.
		/// When no further row qualifies, the index stays put and the current row is loaded again.
		/// </summary>
		public virtual void GoNext()
		{
			nListIndex = FindNextItemIndex(true);
			NextItem();
		}

		/// <summary>
		/// True only when a qualifying row lies after the current one, because FindNextItemIndex
		/// returns the current index when none does.
		/// </summary>
		public virtual bool CanGoNext()
		{
			return FindNextItemIndex(true) > nListIndex;
		}

		public virtual void DisableEnableToolBarItems()
		{
			if (RT.Empty(RT.IVarGet(__Usual.ToObject(oWin), "ToolBar")))
				return;
			// Both buttons start disabled, and each is enabled again only if a qualifying row lies
			// in its direction, so a missing list or list view leaves both off.
			RT.__InternalSend(RT.IVarGet(__Usual.ToObject(oWin), "ToolBar"), "DisableItem", new __Usual[] { (__Usual)1091 });			// There must be a function to do this automatically !!
			RT.__InternalSend(RT.IVarGet(__Usual.ToObject(oWin), "ToolBar"), "DisableItem", new __Usual[] { (__Usual)1092 });
			if (ListWindow != null)
			{
				ListView oListView = ListWindow.ListView;
				if (oListView != null)
				{
					if (FindNextItemIndex(true) > nListIndex)
						RT.__InternalSend(RT.IVarGet(__Usual.ToObject(oWin), "ToolBar"), "EnableItem", new __Usual[] { (__Usual)1091 });
					if (FindNextItemIndex(false) < nListIndex)
						RT.__InternalSend(RT.IVarGet(__Usual.ToObject(oWin), "ToolBar"), "EnableItem", new __Usual[] { (__Usual)1092 });
				}
			}
			RT.Send(new __Usual[] { oWin, (__Usual)new __Symbol("ENABLEACCELERATORS") });
		}

		public virtual ListWindowCommon ListWindow
		{
			set
			{
				// The list is stored before the checks, so null clears it. When there is no list
				// view or no selected row, nListIndex keeps its old value and the toolbar is not
				// refreshed.
				oListWindow = value;
				if (oListWindow == null)
					return;
				ListView oListView = oListWindow.ListView;
				if (oListView == null)
					return;
				ListViewItem oLI = (ListViewItem)__Usual.ToObject(oListView.GetSelectedItem());
				if (oLI == null)
					return;
				nListIndex = (int)oLI.ItemIndex;
				DisableEnableToolBarItems();
			}
			get
			{
				return oListWindow;
			}
		}

		/// <summary>
		/// Walks the list one row at a time from nListIndex, asking the owner through
		/// CHECKLISTITEMDESC whether each row counts. Example: at index 3, with row 4 rejected and
		/// row 5 accepted, it returns 5; if the list runs out first it returns 3. With no list
		/// window it returns 0.
		/// </summary>
		public virtual int FindNextItemIndex(bool lNext)
		{
			if (oListWindow == null)
				return 0;
			int nIndex = nListIndex;
			int nFound = nIndex;
			while (true)
			{
				__Array aFound = oListWindow.GetNextListItems(lNext, 1, nFound);
				if (RT.Empty((__Usual)aFound))
					return nIndex;
				ListItemDesc oLID = (ListItemDesc)__Usual.ToObject(aFound.__GetElement(0));
				if (oLID == null)
					return nIndex;
				nFound = oLID.Index;
				if ((bool)RT.Send(new __Usual[] { oWin, (__Usual)new __Symbol("CHECKLISTITEMDESC"), new __Usual((object)oLID) }))
					return nFound;
			}
		}

		public NextPrevContainer(params __Usual[] args)
		{
			__Usual oOwner = default(__Usual);
			if (args != null && args.Length > 0)
				oOwner = args[0];
			oWin = oOwner;
		}

		/// <summary>
		/// The owning window passes on its controls' notifications: the list's selection may have
		/// moved, so the position and the toolbar are read again from the list (as when the list is set).
		/// </summary>
		public virtual void ControlNotify(ControlNotifyEvent oEvent)
		{
			ListWindow = oListWindow;
		}

		public virtual void GoPrev()
		{
			nListIndex = FindNextItemIndex(false);
			NextItem();
		}

		public virtual bool CanGoPrev()
		{
			return FindNextItemIndex(false) < nListIndex;
		}

		public virtual __Usual MenuCommand(params __Usual[] args)
		{
			__Usual oEvent = default(__Usual);
			if (args != null && args.Length > 0)
				oEvent = args[0];
			// ItemIds above 50000 carry a row index offset by 50000, so 50007 shows row 7.
			if (RT.IVarGet(__Usual.ToObject(oEvent), "ItemId") == (__Usual)1091)
			{
				GoNext();
			}
			else if (RT.IVarGet(__Usual.ToObject(oEvent), "ItemId") == (__Usual)1092)
			{
				GoPrev();
			}
			else if (RT.IVarGet(__Usual.ToObject(oEvent), "ItemId") > (__Usual)50000)
			{
				nListIndex = (int)(RT.IVarGet(__Usual.ToObject(oEvent), "ItemId") - (__Usual)50000);
				NextItem();
			}
			return __Usual._NIL;
		}

		/// <summary>
		/// NextItem gets called from all different kinds of methods.
		/// </summary>
		public virtual void NextItem()
		{
			global::Library.Functions.ShowWaitCursor();
			if (oListWindow == null)
			{
				global::Library.Functions.ShowNormalCursor();
				return;
			}
			ListView oListView = oListWindow.ListView;
			if (oListView == null)
			{
				global::Library.Functions.ShowNormalCursor();
				return;
			}
			ListViewItem oLI = (ListViewItem)__Usual.ToObject(oListView.GetItemAttributes((__Usual)nListIndex));
			if (oLI == null)
			{
				global::Library.Functions.ShowNormalCursor();
				return;
			}
			// A numeric ID is used as it is and a string ID is parsed with Val. Any other ID
			// prints an error and leaves nId at 0, which is still sent to the owner.
			int nId = 0;
			if (RT.IsNumeric(oLI.GetValue((__Usual)new __Symbol("ID"))))
				nId = (int)oLI.GetValue((__Usual)new __Symbol("ID"));
			else if (RT.IsString(oLI.GetValue((__Usual)new __Symbol("ID"))))
				nId = (int)RT.Val((string)oLI.GetValue((__Usual)new __Symbol("ID")));
			else
				RT.QOut((__Usual)"ERROR: NextPrevContainer:NextItem() id is not numeric or string");
			// The owner loads the record before the list selection moves, so the highlight changes
			// only after the load returns.
			RT.Send(new __Usual[] { oWin, (__Usual)new __Symbol("FILLDATASAVINGFIRST"), (__Usual)nId });
			// Deselect
			ListViewItem oCurrent = (ListViewItem)__Usual.ToObject(oListView.GetSelectedItem());
			if (oCurrent != null)
			{
				oCurrent.Selected = (__Usual)false;
				oCurrent.Focused = (__Usual)false;
				oListView.SetItemAttributes(new __Usual((object)oCurrent));
			}
			oLI.Selected = (__Usual)true;
			oLI.Focused = (__Usual)true;
			oListView.SetItemAttributes(new __Usual((object)oLI));
			// Select the current item
			global::Library.Functions.ShowNormalCursor();
		}
	}
}
