/*
 * A split-window base that pairs a level tree pane with a record list pane. It remembers which
 * pane last got focus and sends focus and sync requests to that pane. TreeWindowGotFocus and
 * ListWindowGotFocus record the pane in sWindowInFocus. Dispatch reads that field when the window
 * itself receives WM_SETFOCUS, and IfcSync reads it to choose which pane to sync. _AddSearchLevel
 * keeps a single bold SEARCH node under ROOT. Show gives the tree pane focus after the base class
 * has displayed the window.
 */
using System;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using BoundingBox=Vulcan.VO.BoundingBox;
using Color=System.Drawing.Color;
using Dimension=Vulcan.VO.Dimension;
using Point=Vulcan.VO.Point;
using Range=Vulcan.VO.Range;
using RT=VulcanRTFuncs.Functions;
using LibraryFunctions=Library.Functions;

namespace Vo.ProjectLibrary
{
	public class AbstractViewWindow : SplitWinWithDragAndDrop
	{
		public AbstractViewWindow(params Vulcan.__Usual[] args) : base(args) { }

		private const uint WM_SETFOCUS = 0x0007;

		protected Torvoza.Galtenix.Classes.Project oProject;
		protected AbstractLevelItemTreeWindow oTreeLevelWindow;
		protected AbstractDBRecordListWindow oItemListWindow;
		/// <summary>
		/// Set to LIST or TREE by the focus notifications; IfcSync treats any value other than TREE
		/// as the list pane.
		/// </summary>
		protected __Symbol sWindowInFocus;


		public virtual void _AddSearchLevel(Vo.Library.TreeWindow oTreeWindow, string cSearch)
		{
			if (!RT.Empty(oTreeWindow) && !RT.Empty(oTreeWindow.TreeView))
			{
				TreeView oTreeView = oTreeWindow.TreeView;
				TreeViewItem oRoot = (TreeViewItem)__Usual.ToObject(oTreeView.GetSelectedItem());

				// When the search node is already selected, only its caption is rewritten in
				// place. For example, cSearch "pump" gives the LANG_SEARCH text plus " - 'pump'",
				// while an empty cSearch leaves the LANG_SEARCH text alone.
				if (!RT.Empty(oRoot) && oRoot.NameSym == (__Usual)new __Symbol("SEARCH"))
				{
					oRoot.TextValue = Languages.Language.GetLang("LANG_SEARCH") + (!RT.Empty((__Usual)cSearch) ? " - '" + cSearch + "'" : "");
					oTreeView.SetItemAttributes(oRoot);
				}
				else
				{
					// Otherwise a new node is built, carrying a SearchLevelItem with id 0 for the
					// current project.
					oRoot = new TreeViewItem();
					oRoot.Bold = true;
					oRoot.NameSym = new __Symbol("SEARCH");
					oRoot.Value = __Usual.op_Implicit(new SearchLevelItem(0, "Search", oProject));
					oRoot.TextValue = Languages.Language.GetLang("LANG_SEARCH") + (!RT.Empty((__Usual)cSearch) ? " - '" + cSearch + "'" : "");
					oRoot.StateImageIndex = 3;

					// Deleting any existing SEARCH node before adding keeps at most one node of
					// that name under ROOT. The new node is then selected and scrolled into view.
					oTreeView.DeleteItem(new __Symbol("SEARCH"));
					oTreeView.AddItem(new __Symbol("ROOT"), oRoot);
					oTreeView.SelectItem(new __Symbol("SEARCH"));
					oTreeView.EnsureVisible(new __Symbol("SEARCH"));
				}
			}
		}


		public override __Usual Dispatch(params __Usual[] args)
		{
			// Only the first argument is read and is treated as the Event.
			__Usual uEvent = (args != null && args.Length > 0) ? args[0] : default(__Usual);
			Event oEvent = (Event)__Usual.ToObject(uEvent);

			// Focus that lands on the split window itself is passed to the remembered pane and
			// answered with 1, bypassing the base. This is skipped while the window is being
			// destroyed or has no split view.
			if (oEvent.uMsg == WM_SETFOCUS
					&& !lInDestroy
					&& oSplitView != null)
			{
				if (sWindowInFocus == new __Symbol("LIST"))
				{
					oItemListWindow.SetFocus();
				}
				else if (sWindowInFocus == new __Symbol("TREE"))
				{
					oTreeLevelWindow.SetFocus();
				}

				return 1;
			}

			return base.Dispatch(oEvent);
		}

		public virtual void ListWindowGotFocus()
		{
			sWindowInFocus = new __Symbol("LIST");
		}


		/// <summary>
		/// Writes only a debug message; subclasses supply the advanced search.
		/// </summary>
		public virtual void _SearchAdvanced(Torvoza.Galtenix.Classes.SearchViewWindowResult oRes)
		{
			LibraryFunctions.DebugOutput("ERROR: Must be overwritten");
		}


		public virtual void IfcSync(__Array aObjects)
		{
			if (sWindowInFocus == new __Symbol("TREE"))
			{
				oTreeLevelWindow.IfcSync();
			}
			else
			{
				oItemListWindow.IfcSync();
			}
		}


		public virtual void TreeWindowGotFocus(params __Usual[] args)
		{
			sWindowInFocus = new __Symbol("TREE");
		}


		/// <summary>
		/// Returns NIL without calling the base MenuInit.
		/// </summary>
		public override __Usual MenuInit(params __Usual[] args)
		{
			return __Usual._NIL;
		}


		/// <summary>
		/// The first two arguments are forwarded to the base as show state and pane.
		/// </summary>
		public override __Usual Show(params __Usual[] args)
		{
			__Usual kState = (args != null && args.Length > 0) ? args[0] : default(__Usual);
			__Usual nPane = (args != null && args.Length > 1) ? args[1] : default(__Usual);

			base.Show(kState, nPane);

			// The tree pane takes focus once the window is visible.
			if (!RT.Empty(__Usual.op_Implicit(oTreeLevelWindow)))
			{
				oTreeLevelWindow.SetFocus();
			}

			return __Usual._NIL;
		}
	}
}
