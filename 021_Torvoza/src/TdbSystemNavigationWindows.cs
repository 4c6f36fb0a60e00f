using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using RT = VulcanRTFuncs.Functions;
using Win32 = VulcanVOWin32APILibrary.Functions;
using LibFunctions = Library.Functions;
using TdbSystemTreeWindow = CsProjectLibrary.TdbSystemTreeWindow;

[StructLayout (LayoutKind.Auto, CharSet=CharSet.Auto)]
public class TdbSystemNavigationWindows : DialogWindow
{
	/// <summary>
	/// VO's Init(oTdbViewWindow, oProject) as TdbViewWindow makes its navigation pane: a tab control with the
	/// system tree (shown first), the standard components and the folders; TdbViewWindow hands itself on through
	/// the TdbViewWindow assign.
	/// </summary>
	public TdbSystemNavigationWindows(params Vulcan.__Usual[] args) : base(args)
	{
		if (args.Length < 2)
		{
			return;
		}
		oProject = (Torvoza.Galtenix.Classes.Project)__Usual.ToObject(args[1]);
		oTC = new MyTabControl(this, 100, new Point(0, 0), new Dimension(250, 500));
		oSystemTreeWindow = new TdbSystemTreeWindow(oTC, __Usual.op_Implicit(oProject));
		oTC.AppendTab(new __Symbol("SYSTEMTREE"), Languages.Language.GetLang("LANG_SYSTEMS"), oSystemTreeWindow, 0);
		oStandardComponentWindow = new TdbNavigateStandardComponentWindow(oTC, __Usual.op_Implicit(oProject));
		oTC.AppendTab(new __Symbol("STANDARDCOMPONENTS"), Languages.Language.GetLang("LANG_STANDARD_COMPONENT"), oStandardComponentWindow, 0);
		oFolderTreeWindow = new TdbFolderTreeWindow(oTC, __Usual.op_Implicit(oProject));
		oTC.AppendTab(new __Symbol("FOLDERTREE"), Languages.Language.GetLang("LANG_DOCUMENTS"), oFolderTreeWindow, 0);
		oTC.SelectTab(new __Symbol("SYSTEMTREE"));
		oTC.Show();
	}

	private const int IDC_ARROW = 32512;
	private const int IDC_NO = 32648;

	protected MyTabControl oTC;
	protected Torvoza.Galtenix.Classes.Project oProject;
	protected TdbSystemTreeWindow oSystemTreeWindow;
	protected TdbFolderTreeWindow oFolderTreeWindow;
	protected TdbNavigateStandardComponentWindow oStandardComponentWindow;
	protected TdbViewWindow oTdbViewWindow;

	public virtual void AddLevelItem(TdbLevelItem oLevelItem)
	{
		if (RT.IsInstanceOf(oLevelItem, "TDBSYSTEM"))
		{
			oSystemTreeWindow.AddLevelItem(oLevelItem);
		}
	}

	public virtual void AddSearchLevelToSysTree(string cSearch)
	{
		TreeViewItem oTVI;

		// This only acts while the system tree tab is shown; on other tabs the call is ignored.
		if (oTC.SelectedTabPage != oSystemTreeWindow || RT.Empty(oSystemTreeWindow))
		{
			return;
		}

		if (!RT.Empty(oSystemTreeWindow.TreeView))
		{
			TreeView oTV = oSystemTreeWindow.TreeView;
			oTVI = (TreeViewItem)__Usual.ToObject(oTV.GetSelectedItem());
			// If the SEARCH node is already selected, only its text is refreshed, which keeps its
			// existing SearchLevelItem.
			if (!RT.Empty(oTVI) && oTVI.NameSym == (__Usual)new __Symbol("SEARCH"))
			{
				oTVI.TextValue = Languages.Language.GetLang("LANG_SEARCH") + (!RT.Empty(cSearch) ? " - '" + cSearch + "'" : "");
				oTV.SetItemAttributes(oTVI);
			}
			else
			{
				oTVI = new TreeViewItem();
				oTVI.Bold = true;
				oTVI.NameSym = new __Symbol("SEARCH");
				oTVI.Value = __Usual.op_Implicit(new SearchLevelItem(0, "Search", oProject));
				oTVI.TextValue = Languages.Language.GetLang("LANG_SEARCH") + (!RT.Empty(cSearch) ? " - '" + cSearch + "'" : "");
				oTVI.StateImageIndex = 3;
				// Any old SEARCH node is deleted before the new one is added under ROOT, so at
				// most one search node exists.
				oTV.DeleteItem(new __Symbol("SEARCH"));
				oTV.AddItem(new __Symbol("ROOT"), oTVI);
				oTV.SelectItem(new __Symbol("SEARCH"));
				oTV.EnsureVisible(new __Symbol("SEARCH"));
			}
		}
	}

	public virtual TdbSystemClassification GetSystemClassification(string sLevelItemId)
	{
		if (RT.Empty(oSystemTreeWindow))
		{
			return null;
		}
		TreeViewItem oTVI = (TreeViewItem)__Usual.ToObject(oSystemTreeWindow.TreeView.GetItemAttributes(RT.String2Symbol(sLevelItemId)));
		if (RT.Empty(oTVI))
		{
			return null;
		}
		return (TdbSystemClassification)__Usual.ToObject(oTVI.Value);
	}

	public virtual void RefreshSystemTree()
	{
		if (oTC.SelectedTabPage != oSystemTreeWindow || RT.Empty(oSystemTreeWindow))
		{
			return;
		}
		oSystemTreeWindow.SetFilter("");
	}

	public virtual void BuildTreeViews()
	{
		oSystemTreeWindow.BuildTreeView();
	}

	[ClipperCallingConvention(new string[] { "oCNE" })]
	public override __Usual TabSelect(params __Usual[] args)
	{
		__Usual oCNE = default(__Usual);
		if (args != null && args.Length > 0)
		{
			oCNE = args[0];
		}
		base.TabSelect(oCNE);
		if (oTC.SelectedTabPage == oSystemTreeWindow)
		{
			// The view window is told about every tab change so it can follow the navigation pane;
			// the standard component tab also reloads its classifications each time it is shown.
			oTdbViewWindow.Notify(new __Symbol("NAVIGATIONTABCHANGED"), new __Symbol("SYSTEMTREE"));
		}
		else if (oTC.SelectedTabPage == oStandardComponentWindow)
		{
			oTdbViewWindow.Notify(new __Symbol("NAVIGATIONTABCHANGED"), new __Symbol("STANDARDCOMPONENTS"));
			oStandardComponentWindow.LoadClassificationsInUse();
		}
		else if (oTC.SelectedTabPage == oFolderTreeWindow)
		{
			oTdbViewWindow.Notify(new __Symbol("NAVIGATIONTABCHANGED"), new __Symbol("FOLDERTREE"));
		}
		return __Usual._NIL;
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void EndDragDrop(params __Usual[] args)
	{
		// Clears the drop highlight set by MouseDrag when a drag ends without a drop.
		oSystemTreeWindow.TreeView.SelectItem(__Usual._NIL, new __Symbol("DROPHIGHLIGHT"), false);
	}

	public virtual void RebuildSystemTree()
	{
		if (oTC.SelectedTabPage != oSystemTreeWindow || RT.Empty(oSystemTreeWindow))
		{
			return;
		}
		oSystemTreeWindow.RebuildSystemTree();
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void AddSystem(params __Usual[] args)
	{
		LevelItem oLevelItem;
		TdbSystem oSystem;
		LevelItemFactory oLIF;

		// ignore function if not main level

		if (oTC.CurrentPage != oSystemTreeWindow)
		{
			LibFunctions.DebugOutput("ERROR: only allowd for system tree");
			return;
		}

		// use the current level item as parent of the new system level item

		oLevelItem = (LevelItem)__Usual.ToObject(oSystemTreeWindow.GetSelectedValue());
		if (RT.Empty(__Usual.op_Implicit(oLevelItem)))
		{
			LibFunctions.DebugOutput("ERROR: empty levelitem - not adding system");
			return;
		}

		// if the current level item is a system, create sub system so use parent level
		if (RT.IsInstanceOf(oLevelItem, "TDBSYSTEM"))
		{
			// Systems are not nested, so a system selected as the target means the new system
			// becomes its sibling under the same parent.
			oLevelItem = oLevelItem.Parent;
		}

		oLIF = oLevelItem.Factory;
		// The new child is appended and added to the tree only if the factory returned one; an
		// empty result adds nothing.
		oSystem = (TdbSystem)__Usual.ToObject(__Usual.op_Implicit(oLIF.CreateChild(__Usual.op_Implicit(oLevelItem), __Usual.op_Implicit(oProject), 2)));
		if (RT.Empty(__Usual.op_Implicit(oSystem)))
		{
			return;
		}

		// if successful append to the right parent and update the treebox
		oLevelItem.AppendChild(oSystem);
		oSystemTreeWindow.AddLevelItem(oSystem);
	}

	public virtual void DeleteLevelItem(TdbLevelItem oLevelItem)
	{
		oSystemTreeWindow.TreeView.DeleteItem(RT.String2Symbol(oLevelItem.StrId));
	}

	public virtual void LevelItemChanged(LevelItem oLI, TreeViewItem oOldTVI, TreeViewItem oNewTVI)
	{
		RT.Send(Owner, new __Symbol("LEVELITEMCHANGED"), __Usual.op_Implicit(oLI), oOldTVI, oNewTVI);
	}

	[ClipperCallingConvention(new string[] { "oMouseEvent", "aObjects" })]
	public override __Usual MouseButtonUp(params __Usual[] args)
	{
		__Usual oMouseEvent = default(__Usual), aObjects = default(__Usual);
		if (args != null && args.Length > 0)
		{
			oMouseEvent = args[0];
			if (args.Length > 1)
			{
				aObjects = args[1];
			}
		}
		TreeViewItem oTVI;
		TdbLevelItem oLI;
		DBRecord oObj;

		base.MouseButtonUp(oMouseEvent);

		// only if the right tree box is active
		if (oTC.CurrentPage != oSystemTreeWindow)
		{
			return __Usual._NIL;
		}

		// only if an object are found
		if (RT.Empty(aObjects))
		{
			return __Usual._NIL;
		}

		// The Y coordinate is shifted up by 60 before hit-testing, the same offset MouseDrag uses,
		// so the drop target matches the item highlighted during the drag.
		Vulcan.VO.Point oPos = new Vulcan.VO.Point(
			RT.IVarGet(__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oMouseEvent), "Position")), "X"),
			RT.IVarGet(__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oMouseEvent), "Position")), "Y") - 60);
		oTVI = (TreeViewItem)__Usual.ToObject(oSystemTreeWindow.TreeView.GetItemAtPosition(oPos));

		if (!RT.Empty(oTVI))
		{
			oSystemTreeWindow.TreeView.SelectItem(__Usual._NIL, new __Symbol("DROPHIGHLIGHT"), false);

			__Array aObjectList = (__Array)aObjects;
			uint uCountTotal = RT.ALen(aObjectList);

			// no move to if not a level item
			if (!RT.IsInstanceOf(__Usual.ToObject(oTVI.Value), "LEVELITEM") || (uCountTotal == 0))
			{
				return __Usual._NIL;
			}

			oLI = (TdbLevelItem)__Usual.ToObject(oTVI.Value);

			// if target is headline, then classification can be added
			if (RT.Empty(oTVI.Parent) && !RT.IsInstanceOfUsual(aObjectList.__GetElement(0), "TDBSYSTEMCLASSIFICATION"))
			{
				LibFunctions.InformationBox(Languages.Language.GetLang("LANG_ERROR"), Languages.Language.GetLang("LANG_ONLY_CLASSIFICATION_CAN_BE_MOVED_TO_ROOT"), this);
				return __Usual._NIL;
			}

			// don't allow move to self or own child
			oObj = (DBRecord)__Usual.ToObject(aObjectList.__GetElement(0));
			if ((object)oObj == (object)oLI)
			{
				return __Usual._NIL;
			}

			// search level items can't be moved
			if (RT.IsInstanceOfUsual(__Usual.op_Implicit(oObj), "SEARCHLEVELITEM"))
			{
				return __Usual._NIL;
			}

			// do not allow move within itself or move on child
			if (RT.IsInstanceOfUsual(__Usual.op_Implicit(oObj), "LEVELITEM"))
			{
				TdbLevelItem oObjLI = (TdbLevelItem)oObj;
				// Dropping onto the current parent would change nothing, and dropping onto one of
				// its own descendants would create a cycle, so both are ignored.
				if ((object)((LevelItem)oObjLI).Parent == (object)oLI)
				{
					return __Usual._NIL;
				}
				if (((LevelItem)oLI)._IsAnyParent(oObjLI))
				{
					return __Usual._NIL;
				}
			}

			// not allow systems to be within another systems
			if (RT.IsInstanceOfUsual(__Usual.op_Implicit(oObj), "TDBSYSTEM"))
			{
				if (RT.IsInstanceOfUsual(__Usual.op_Implicit(oLI), "TDBSYSTEM"))
				{
					return __Usual._NIL;
				}
			}

			// Only allow system classifications for systems - not to dbobjects
			if (RT.IsInstanceOfUsual(__Usual.op_Implicit(oLI), "TDBSYSTEMCLASSIFICATION"))
			{
				TdbSystemClassification oSC = (TdbSystemClassification)oLI;
				// A classification that already has children that are not systems cannot also take
				// the dropped items. This matches the MouseDrag cursor rule for systems.
				if (oSC.HasChildren && !oSC.HasSystemChildren)
				{
					return __Usual._NIL;
				}
			}

			uint uCount;

			// check for same type of objects
			if (uCountTotal > 1)
			{
				// Compares each object with the one before it, so for 3 objects it compares
				// elements 0 with 1 and 1 with 2; any class change rejects the whole drop.
				for (uCount = 2; uCount <= uCountTotal; uCount++)
				{
					if (RT.ClassName(__Usual.ToObject(aObjectList.__GetElement((int)uCount - 2))) != RT.ClassName(__Usual.ToObject(aObjectList.__GetElement((int)uCount - 1))))
					{
						LibFunctions.InformationBox(Languages.Language.GetLang("LANG_ERROR"), Languages.Language.GetLang("LANG_CAN_ONLY_MOVE_SAME_TYPE_OF_OBJECTS"), this);
						return __Usual._NIL;
					}
				}
			}

			// generate confirm message for object(s) to move
			string cMessage = Languages.Language.GetLang("LANG_CONFIRM_MOVE_1") + "\r\n";

			for (uCount = 1; uCount <= uCountTotal; uCount++)
			{
				object oItem = __Usual.ToObject(aObjectList.__GetElement((int)uCount - 1));
				cMessage = (string)((__Usual)cMessage + ((__Usual)((uCount > 1 ? "\r\n" : "") + "    ") + RT.IVarGet(oItem, "Number") + " - " + RT.IVarGet(oItem, "Name")));
			}

			cMessage += string.Concat("\r\n", Languages.Language.GetLang("LANG_CONFIRM_MOVE_2"), "\r\n", "    ", oLI.Number, " - ", oLI.Name);

			if (!LibFunctions.YesNoBox(Languages.Language.GetLang("LANG_CONFIRM_CONTINUE"), cMessage, this))
			{
				return __Usual._NIL;
			}

			// do the move for all objects
			// start a process dialog to show progress
			ProgressBarDialog oDlg = new ProgressBarDialog(this);
			oDlg.Range = new Vulcan.VO.Range(0, uCountTotal);
			oDlg.Caption = Languages.Language.GetLang("LANG_MOVING");
			oDlg.Show(3);
			// A failed MoveTo stops the loop, so the objects before it stay moved and the rest are
			// not tried; the dialog is still closed and the target still selected afterwards.
			for (uCount = 1; uCount <= uCountTotal; uCount++)
			{
				oObj = (DBRecord)__Usual.ToObject(aObjectList.__GetElement((int)uCount - 1));
				// Position runs from 1 to uCountTotal inside the Range 0..uCountTotal, so the bar
				// is full after the last object.
				oDlg.Position = (int)uCount;
				oDlg.AppendProgress(oObj.Name);
				if (!((LevelItem)oLI).MoveTo(oObj))
				{
					LibFunctions.InformationBox(Languages.Language.GetLang("LANG_ERROR"), Languages.Language.GetLang("LANG_UNABLE_TO_MOVE_ITEM"), this);
					break;
				}

				// If the moved object was en levelitem, update the tree view
				if (RT.IsInstanceOf(oObj, "LEVELITEM"))
				{
					TdbLevelItem oMovedLI = (TdbLevelItem)oObj;

					// get the lVI of the moved object
					TreeViewItem oTVIMove = (TreeViewItem)__Usual.ToObject(oSystemTreeWindow.TreeView.GetItemAttributes(RT.String2Symbol(oMovedLI.StrId)));
					if (!RT.Empty(oTVIMove))
					{
						// if the old parent is empty - but has first child - klap row
						if (!RT.Empty(oTVI.FirstChild) && RT.IsInstanceOfUsual(RT.IVarGet(__Usual.ToObject(oTVI.FirstChild), "Value"), "DUMMYLEVELITEM"))
						{
							oSystemTreeWindow.TreeView.DeleteItem(oTVIMove);
						}
						else
						{
							// Make the treeview to re-arrange - to show it with right icon etc
							LibFunctions.TreeView_MoveItem(oSystemTreeWindow.TreeView, (__Symbol)oTVI.NameSym, oTVIMove);
						}
					}
					// Only systems are refreshed by UpdateItem; other level items keep the row
					// they got from TreeView_MoveItem.
					UpdateItem(oMovedLI);
				}
			}
			// The dialog must end on every path out of the loop, including the break after a
			// failed move.
			oDlg.EndDialog(1);

			// if not any errors to show - select the moved level
			oSystemTreeWindow.TreeView.SelectItem(oTVI);
		}
		return __Usual._NIL;
	}

	[ClipperCallingConvention(new string[] { "oMouseEvent", "aObjects" })]
	public override unsafe __Usual MouseDrag(params __Usual[] args)
	{
		// parameters:
		//		oMouseEvent = datatype:event - VO mousevent
		//		aObjects = list of selected objects
		//
		// description:
		//	This method is called when a mouse drag is detected, it's the first thing to happen in a
		//  drag/drop event, after only a onclick. This event makes sure that the user all the time
		//  know if the drop is allowed or not by showing the right cursor. This is done by checking
		//  both source and target in the TDBSystem tree.
		//
		// return value:
		//   no return value
		//
		__Usual oMouseEvent = default(__Usual), aObjects = default(__Usual);
		if (args != null && args.Length > 0)
		{
			oMouseEvent = args[0];
			if (args.Length > 1)
			{
				aObjects = args[1];
			}
		}

		base.MouseDrag(oMouseEvent);

		// only mouse drag within systemstructure window
		if (oTC.CurrentPage != oSystemTreeWindow)
		{
			Win32.SetCursor(Win32.LoadCursor(null, (__Psz)(void*)IDC_NO));
			return __Usual._NIL;
		}

		// not allow empty drag objects
		if (RT.Empty(aObjects))
		{
			return __Usual._NIL;
		}

		// Get treeviewitem from mouse position
		Vulcan.VO.Point oPos = new Vulcan.VO.Point(
			RT.IVarGet(__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oMouseEvent), "Position")), "X"),
			RT.IVarGet(__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oMouseEvent), "Position")), "Y") - 60);
		TreeViewItem oTVI = (TreeViewItem)__Usual.ToObject(oSystemTreeWindow.TreeView.GetItemAtPosition(oPos));
		if (oTVI != null)
		{
			oSystemTreeWindow.TreeView.EnsureVisible(oTVI.NameSym);
			oSystemTreeWindow.TreeView.SelectItem(oTVI.NameSym, new __Symbol("DROPHIGHLIGHT"));
		}
		else
		{
			Win32.SetCursor(Win32.LoadCursor(null, (__Psz)(void*)IDC_NO));
			return __Usual._NIL;
		}

		// get the class and all objects in drag must be of same id
		__Array aObjectList = (__Array)aObjects;
		uint uCountTotal = RT.ALen(aObjectList);
		__Symbol cFirstClass;
		if (uCountTotal != 0)
		{
			cFirstClass = (__Symbol)RT.ClassName(__Usual.ToObject(aObjectList.__GetElement(0)));
			uint uCount;
			// Starts at 2 because the first object (index 0) supplies cFirstClass; every later
			// object must have exactly that class name or the drop cursor is refused.
			for (uCount = 2; uCount <= uCountTotal; uCount++)
			{
				if (RT.ClassName(__Usual.ToObject(aObjectList.__GetElement((int)uCount - 1))) != (string)cFirstClass)
				{
					Win32.SetCursor(Win32.LoadCursor(null, (__Psz)(void*)IDC_NO));
					return __Usual._NIL;
				}
			}
		}
		else
		{
			Win32.SetCursor(Win32.LoadCursor(null, (__Psz)(void*)IDC_NO));
			return __Usual._NIL;
		}

		// TDBSYSTEM må være under TDBSystemClassification
		// TDBComponent må være under èn hovedsystem
		if (RT.IsInstanceOfUsual(oTVI.Value, "TDBSYSTEMCLASSIFICATION"))
		{
			if (cFirstClass == new __Symbol("TDBSYSTEM"))
			{
				TdbSystemClassification oCat = (TdbSystemClassification)__Usual.ToObject(oTVI.Value);
				if (!oCat.HasChildren || oCat.HasSystemChildren)
				{
					Win32.SetCursor(Win32.LoadCursor(null, (__Psz)(void*)IDC_ARROW));
					return __Usual._NIL;
				}
			}
			//TDBSYstemclassification må ligge som toppnivå
			else if (cFirstClass == new __Symbol("TDBSYSTEMCLASSIFICATION"))
			{
				TdbSystemClassification oSC = (TdbSystemClassification)__Usual.ToObject(oTVI.Value);
				if (!RT.IsInstanceOfUsual(__Usual.op_Implicit(oSC.FirstChild), "TDBSYSTEM"))
				{
					Win32.SetCursor(Win32.LoadCursor(null, (__Psz)(void*)IDC_ARROW));
					return __Usual._NIL;
				}
			}
		}
		else if (RT.IsInstanceOfUsual(oTVI.Value, "TDBSYSTEM"))
		{
			if (cFirstClass == new __Symbol("TDBCOMPONENT"))
			{
				Win32.SetCursor(Win32.LoadCursor(null, (__Psz)(void*)IDC_ARROW));
				return __Usual._NIL;
			}
		}
		else if (RT.IsInstanceOfUsual(oTVI.Value, "TDBSYSTEMTOPITEM"))
		{
			if (cFirstClass == new __Symbol("TDBSYSTEMCLASSIFICATION"))
			{
				Win32.SetCursor(Win32.LoadCursor(null, (__Psz)(void*)IDC_ARROW));
				return __Usual._NIL;
			}
		}
		Win32.SetCursor(Win32.LoadCursor(null, (__Psz)(void*)IDC_NO));
		return __Usual._NIL;
	}

	[ClipperCallingConvention(new string[] { "oControl", "lNext" })]
	public virtual __Usual OnTabKey(params __Usual[] args)
	{
		__Usual oControl = default(__Usual), lNext = default(__Usual);
		if (args != null && args.Length > 0)
		{
			oControl = args[0];
			if (args.Length > 1)
			{
				lNext = args[1];
			}
		}
		oTdbViewWindow.OnTabKey(this, lNext);
		return __Usual._NIL;
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void RemoveSearchLevelFromSysTree(params __Usual[] args)
	{
		if (!RT.Empty(oSystemTreeWindow) && !RT.Empty(oSystemTreeWindow.TreeView))
		{
			oSystemTreeWindow.TreeView.DeleteItem(new __Symbol("SEARCH"));
		}
	}

	public virtual bool SelectLevelItem(LevelItem oLevelItem)
	{
		if (RT.Empty(__Usual.op_Implicit(oLevelItem)))
		{
			LibFunctions.DebugOutput("ERROR: empty list item. Not selecting");
			return false;
		}

		LevelItemTreeWindow oTreeToUse = oFolderTreeWindow;
		// A folder already shown in the folder tab is selected there without switching. Otherwise
		// the system tree is used, and if another tab is open the user must agree to switch first;
		// saying no selects nothing.
		if (oTC.CurrentPage == oFolderTreeWindow && RT.IsInstanceOfUsual(__Usual.op_Implicit(oLevelItem), "TDBFOLDER"))
		{
		}
		else if (oTC.CurrentPage != oSystemTreeWindow)
		{
			if (!LibFunctions.YesNoBox(Languages.Language.GetLang("LANG_CHOOSE_SYSTEM_TREE"),
						Languages.Language.GetLang("LANG_CHOOSE_SYSTEM_TREE_DESC"), this))
			{
				return false;
			}
			oTC.SelectTab(new __Symbol("SYSTEMTREE"));
			oTdbViewWindow.Notify(new __Symbol("NAVIGATIONTABCHANGED"), new __Symbol("SYSTEMTREE"));
			oTreeToUse = oSystemTreeWindow;
		}
		else
		{
			oTreeToUse = oSystemTreeWindow;
		}
		__Symbol oTmpSym = RT.String2Symbol(oLevelItem.StrId);
		__Symbol oParentSym = RT.String2Symbol(oLevelItem.ParentStrId);
		// The parent is expanded first so a child row that has not been loaded yet exists before
		// EnsureVisible and SelectItem look it up.
		oTreeToUse.TreeView.Expand(oParentSym);
		oTreeToUse.TreeView.EnsureVisible(oTmpSym);
		oTreeToUse.TreeView.SelectItem(oTmpSym);
		// Returns true only if the item is actually found in the tree after expanding.
		return !RT.Empty(oTreeToUse.TreeView.GetItemAttributes(oTmpSym));
	}

	public virtual bool SelectStandardComponent(TdbStandardComponent oStdComp)
	{
		if (RT.Empty(__Usual.op_Implicit(oStdComp)))
		{
			LibFunctions.DebugOutput("ERROR: Empty component - not selecting");
			return false;
		}
		oTC.SelectTab(new __Symbol("STANDARDCOMPONENTS"));
		oTdbViewWindow.Notify(new __Symbol("NAVIGATIONTABCHANGED"), new __Symbol("STANDARDCOMPONENTS"));
		return true;
	}

	public virtual TdbViewWindow TdbViewWindow
	{
		set
		{
			oTdbViewWindow = value;
			((CsProjectLibrary.TdbTreeWindow)oSystemTreeWindow).TdbViewWindow = value;
		}
	}

	public virtual void UpdateItem(TdbLevelItem oLevelItem)
	{
		if (RT.IsInstanceOf(oLevelItem, "TDBSYSTEM"))
		{
			oSystemTreeWindow.UpdateTreeViewItem((TreeViewItem)__Usual.ToObject(oSystemTreeWindow.TreeView.GetItemAttributes(RT.String2Symbol(oLevelItem.StrId))));
		}
	}
}
