/*
 * Hosts the function-program editor for a room level or the project, with a field tree in pane 1
 * and, in pane 2, an info text, a single-element editor or a filtered multi-element view. Load
 * builds a tree of flags, groups and group elements from the project's function-program window
 * cache and hands it to the tree window. It also marks notes and images and puts elements the data
 * filter rejects into separate not-added lists. Tree selections come back through LevelItemChanged
 * and SetFilterFromLevelItem, which save pending edits and switch pane 2 through _SetEditLayout.
 * oPreviosLoadedLI remembers the last edited or filtered item so the next Load reopens it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using Vulcan;
using VulcanRTFuncs;
using Vulcan.Internal;
using Vulcan.VO;
using FunctionProgramElementFlatWindow = renraVo.FunctionProgramElementFlatWindow;
using FunctionProgramInfoWindow = renraVo.FunctionProgramInfoWindow;
using FunctionProgramWindow = renraVo.FunctionProgramWindow;
using GUICacheContainerLevel = renraVo.GUICacheContainerLevel;
using GroupElementCacheContainerLevel = renraVo.GroupElementCacheContainerLevel;
using GUICacheContainerTopLevel = renraVo.GUICacheContainerTopLevel;
using OnlyWithDataFilter = renraVo.OnlyWithDataFilter;
using SimpleDynCacheFilter = renraVo.SimpleDynCacheFilter;
namespace galteNix2
{
	/// <summary>
	/// Keeps the tree pane, the three lazily created pane-2 windows and the toolbar in step. The
	/// pane-2 window currently in oFlatWindow gets _QuerySave before anything replaces or reloads
	/// its content. Toolbar button ids are stored when the toolbar is built and later used to
	/// enable, disable, click or hide those buttons.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class FunctionProgramTopWindow : global::DynFlatTabPageWrapper
	{
		/// <summary>
		/// VO's Init(oOwner, oProject) as StartFunctionProgramTopWindow makes it: the field tree in pane 1; pane 2
		/// takes the info, element or function-program pane _SetEditLayout makes when a room or the project is
		/// loaded, and the first Load puts the tree left or above as last stored.
		/// </summary>
		public FunctionProgramTopWindow(params Vulcan.__Usual[] args) : base(args)
		{
			// With fewer than two arguments there is no project, so the method returns before any
			// child window is created and every field keeps its default value.
			if (args.Length < 2)
			{
				return;
			}
			this.oProject = (Torvoza.Galtenix.Classes.Project)__Usual.ToObject(args[1]);
			// A layout of 1 by 2 is the tree-above arrangement that DoShowLeft also uses; the
			// stored choice is applied on the first Load.
			this.Layout = (__Usual)new Dimension(new __Usual[]{(__Usual)1, (__Usual)2});
			this.oFieldTreeWin = new FPFieldTreeSelectorWin(this, __Usual.op_Implicit(this.oProject));
			this.SetPaneClient(new __Usual[]{__Usual.op_Implicit(this.oFieldTreeWin), (__Usual)1});
			// Tells Load to read the stored tree position from the registry once, the first time
			// an item is loaded.
			this.lFirstLoad = true;
		}

		protected FPFieldTreeSelectorWin oFieldTreeWin;
	
		protected FunctionProgramElementFlatWindow oEditWin;
	
		protected FunctionProgramWindow oFunctionProgramWin;
	
		protected FunctionProgramInfoWindow oInfoWin;
	
		protected global::FPAddItemDynMenu oAddFieldDropDownMenu;
	
		protected int nRemoveFieldMenuId;
	
		protected int nShowAboveMenuId;
	
		protected int nShowLeftMenuId;
	
		protected int nShowTreeExpandedMenuId;
	
		protected int nShowNoteWinMenuId;
	
		protected int nShowPictureWinMenuId;
	
		/// <summary>
		/// The group element last opened for editing, or the level item last used as a filter; Load
		/// uses it to reopen the same view after rebuilding the tree. LevelItemChanged clears it,
		/// and the edit or filter call that follows sets it again.
		/// </summary>
		protected GUICacheContainerLevel oPreviosLoadedLI;
	
		/// <summary>
		/// The item most recently passed to LevelItemChanged; RemoveSelectedElement deletes data
		/// for this item.
		/// </summary>
		protected GUICacheContainerLevel oSelectedLI;
	
		protected bool lFirstLoad;
	
		/// <summary>
		/// Holds the last symbol given to _SetEditLayout (SINLGEELEMENT, MULTIPLEELEMENT or INFO)
		/// and is empty until the first call, so a repeated request for the same layout can return
		/// early.
		/// </summary>
		protected __Usual symCurrentEditLayout;
	
		[ClipperCallingConvention(new string[] { })]
		public override void _AddToolbar(params __Usual[] a)
		{
			// Load calls this on every load. After the first call the toolbar already exists, so
			// only the element-specific buttons are disabled again, because no group element is
			// being edited right after a reload.
			if (this.lToolbarAdded)
			{
				Functions.__InternalSend(this.ToolBar, "DisableItem", new __Usual[]{(__Usual)this.nRemoveFieldMenuId});
				Functions.__InternalSend(this.ToolBar, "DisableItem", new __Usual[]{(__Usual)this.nShowNoteWinMenuId});
				Functions.__InternalSend(this.ToolBar, "DisableItem", new __Usual[]{(__Usual)this.nShowPictureWinMenuId});
				return;
			}
			this.lToolbarAdded = true;
			// The item menu is passed to every button so that the button commands route through
			// the same menu.
			Vo.ProjectLibrary._Menu oItemMenu = new Vo.ProjectLibrary._Menu(this.oProject, 888);
			this.Menu = (__Usual)oItemMenu;
			Vo.ProjectLibrary._ToolbarWithIcons oTB = new Vo.ProjectLibrary._ToolbarWithIcons(__Usual.op_Implicit(this.oProject), 2);
			oTB.AppendItemAID(1223, (ResourceID)new Resource_IDT_DOCUMENT_ADD(new __Usual[0]), null);
			oTB.AppendItemAID(1225, (ResourceID)new Resource_IDT_DISC_BLUE(new __Usual[0]), oItemMenu);
			// The returned ids are kept so that the remove, note and picture buttons can be turned
			// on later by EditGroupElementCacheLevel and turned off again by LevelItemChanged.
			this.nRemoveFieldMenuId = oTB.AppendItemParams(new __Symbol("REMOVESELECTEDELEMENT"), Languages.Language.GetLang("LANG_DELETE"), "", (ResourceID)new Resource_IDT_X(new __Usual[0]), 2, 2, 0, oItemMenu);
			this.nShowNoteWinMenuId = oTB.AppendItemParams(new __Symbol("SWITCHSHOWNOTE"), string.Concat(Languages.Language.GetLang("LANG_SHOW_OR_HIDE"), " ", Functions.Lower(Languages.Language.GetLang("LANG_NOTE"))), "", (ResourceID)new Resource_IDT_DOCUMENT_NOTE_16(new __Usual[0]), 3, 2, 0, oItemMenu);
			this.nShowPictureWinMenuId = oTB.AppendItemParams(new __Symbol("SWITCHSHOWPICTURE"), string.Concat(Languages.Language.GetLang("LANG_SHOW_OR_HIDE"), " ", Functions.Lower(Languages.Language.GetLang("LANG_PICTURES"))), "", (ResourceID)new Resource_IDT_IMAGES(new __Usual[0]), 3, 2, 0, oItemMenu);
			oTB.DisableItem(new __Usual[]{(__Usual)this.nRemoveFieldMenuId});
			oTB.DisableItem(new __Usual[]{(__Usual)this.nShowNoteWinMenuId});
			oTB.DisableItem(new __Usual[]{(__Usual)this.nShowPictureWinMenuId});
			oTB.AppendSeperator(new __Usual[0]);
			oTB.AppendItemAID(1224, (ResourceID)new Resource_IDT_LOG(new __Usual[0]), oItemMenu);
			oTB.AppendItemAID(1226, (ResourceID)new Resource_IDT_PRINTER(new __Usual[0]), null);
			oTB.AppendSeperator(new __Usual[0]);
			this.nShowLeftMenuId = oTB.AppendItemParams(new __Symbol("SHOWLEFT"), Languages.Language.GetLang("LANG_CHANGE_VIEW"), Languages.Language.GetLang("LANG_SHOW_TREE_PANE_LEFT"), (ResourceID)new Resource_IDT_SHOW_PANE_LEFT(new __Usual[0]), 3, 2, 0, oItemMenu);
			this.nShowAboveMenuId = oTB.AppendItemParams(new __Symbol("SHOWABOVE"), Languages.Language.GetLang("LANG_CHANGE_VIEW"), Languages.Language.GetLang("LANG_SHOW_TREE_PANE_ABOVE"), (ResourceID)new Resource_IDT_SHOW_PANE_ABOVE_16(new __Usual[0]), 3, 2, 0, oItemMenu);
			this.nShowTreeExpandedMenuId = oTB.AppendItemParams(new __Symbol("SWITCHEXPANDTREE"), Languages.Language.GetLang("LANG_SHOW_EXPANDED_TREE"), "", (ResourceID)new Resource_IDT_TREE_VIEW_EXPANDED(new __Usual[0]), 3, 2, 0, oItemMenu);
			// Clicks the expand button at creation time if the tree already starts expanded, so
			// the button state matches the tree.
			if (this.oFieldTreeWin.TreeIsExpanded)
			{
				Functions.__InternalSend(oTB, "ClickItem", new __Usual[]{(__Usual)this.nShowTreeExpandedMenuId});
			}
			this.ToolBar = oTB;
			Vo.ProjectLibrary._Menu oAddMenu = new Vo.ProjectLibrary._Menu(this.oProject, 2);
			// The add drop-down is filled when the menu opens (see MenuInit), using the level tree
			// that Load assigns to BuildAddMenuForItem.
			this.oAddFieldDropDownMenu = new global::FPAddItemDynMenu(this.oProject, 2, oItemMenu);
			oAddMenu.AppendItem(new __Usual[]{(__Usual)this.oAddFieldDropDownMenu, (__Usual)3, (__Usual)"AddMenu"});
			oTB.EnableButtonDropDown(1223, oAddMenu, true);
			List<Torvoza.Galtenix.Classes.JrxmlReportInfo> oReports = new List<Torvoza.Galtenix.Classes.JrxmlReportInfo>();
			// Both entries use report id 50. The RTF entry differs only by the extra option
			// string, which PrintReport passes on to the report manager.
			oReports.Add(new Torvoza.Galtenix.Classes.JrxmlReportInfo(50, string.Concat(Languages.Language.GetLang("LANG_FUNCTION_PROGRAM"), " (PDF)")));
			oReports.Add(new Torvoza.Galtenix.Classes.JrxmlReportInfo(50, string.Concat(Languages.Language.GetLang("LANG_FUNCTION_PROGRAM"), " (RTF)"), "&output-format=application/rtf&output-file=report.rtf"));
			oTB.EnablePrintDropDown(1226, oItemMenu, oReports, Torvoza.Galtenix.Classes.JrxmlReportInfo.GetCustomFunctionProgramReports(this.oProject), false);
		}
		
		public virtual GUICacheContainerLevel _BuildLevelItemTreeFromCache(Domain.DynGui.WindowCache oCache, Vo.ProjectLibrary.DynamicCacheFilter oDynamicCacheFilter, Torvoza.Galtenix.Classes.AbstractRoomLevel oRoomLevelItem)
		{
			GUICacheContainerLevel result;
			// An empty cache yields null. Load reads oLI.Children right after this call, so it
			// depends on the project always having a cache.
			if (Functions.Empty(__Usual.op_Implicit(oCache)))
			{
				result = null;
			}
			else
			{
				// Collects the numbers of the group elements that have pictures, skipping diagram
				// pictures. A number is added only when it differs from the previous picture's
				// number, so consecutive duplicates collapse; for example, pictures on elements 7,
				// 7, 3 give the list 7, 3.
				__Array oData = oRoomLevelItem.ImagesAssignedToGroupElements;
				string cCurrentGroupElementNo = "";
				__Array aOnlyIncludeGroupElementNos = new __Array(new __Usual[0]);
				int nCount = (int)Functions.ALen(oData);
				for (int i = 1; i <= nCount; i++)
				{
					Torvoza.Galtenix.Classes.DBItemPicture oIcon = (Torvoza.Galtenix.Classes.DBItemPicture)__Usual.ToObject(oData.__GetElement(i - 1));
					if (Functions.IsInstanceOf(oIcon, "FUNCTIONPROGRAMDIAGRAMPICTURE"))
					{
						continue;
					}
					Torvoza.Galtenix.Classes.DBItemPictureWithGUICacheElement oImage = (Torvoza.Galtenix.Classes.DBItemPictureWithGUICacheElement)oIcon;
					if (oImage.CacheElementNo != cCurrentGroupElementNo)
					{
						cCurrentGroupElementNo = oImage.CacheElementNo;
						Functions.AAdd(aOnlyIncludeGroupElementNos, (__Usual)cCurrentGroupElementNo);
					}
				}
				// Sorting is needed because AScanBinExact below does a binary search; continuing
				// the example, 7, 3 becomes 3, 7 and a lookup of 7 returns a nonzero position.
				Functions.ASort(new __Usual[]{(__Usual)aOnlyIncludeGroupElementNos});
				__Array aGroupElementNotes = oRoomLevelItem.GetAllFunctionProgramElementNotes();
				GUICacheContainerTopLevel oTopLI = new GUICacheContainerTopLevel(this.oProject);
				// Builds the levels flag, then group, then group element. A parent is attached
				// only when it has children, so flags and groups with nothing below them never
				// appear in the tree.
				foreach (Domain.DynGui.FlagCache oFlagCache in oCache.Flags)
				{
					GUICacheContainerLevel oFlagLI = new GUICacheContainerLevel(oFlagCache, this.oProject);
					foreach (Domain.DynGui.GroupCache oGroupCache in oFlagCache.Groups)
					{
						GUICacheContainerLevel oGroupLI = new GUICacheContainerLevel(oGroupCache, this.oProject);
						foreach (Domain.DynGui.GroupElementCache oGroupElementCache in oGroupCache.GroupElements)
						{
							bool lHasNonGuiFields = false;
							// A group element becomes a tree node only if at least one of its
							// fields is not a GUI field; elements with only GUI fields are left
							// out entirely.
							foreach (Domain.DynGui.FieldCache oFieldCache in oGroupElementCache.Fields)
							{
								if (!oFieldCache.IsGui)
								{
									lHasNonGuiFields = true;
									break;
								}
							}
							if (lHasNonGuiFields)
							{
								GroupElementCacheContainerLevel oGroupElementLevelItem = new GroupElementCacheContainerLevel(oGroupElementCache, this.oProject);
								// Falls back to the group's label when the element has no label of
								// its own.
								oGroupElementLevelItem.Name = (Functions.Empty(oGroupElementCache.Label) ? oGroupCache.Label : oGroupElementCache.Label);
								oGroupElementLevelItem.RoomLevelItem = oRoomLevelItem;
								cCurrentGroupElementNo = oGroupElementCache.No;
								// FindNoteForGroupElement returns a 1-based position or 0, so the
								// element is read at position minus one.
								uint nIndex = (uint)this.FindNoteForGroupElement(cCurrentGroupElementNo, aGroupElementNotes);
								if (nIndex > 0u)
								{
									oGroupElementLevelItem.Note = (Torvoza.Galtenix.Classes.FunctionProgramElementNote)__Usual.ToObject(aGroupElementNotes.__GetElement((int)nIndex - 1));
								}
								nIndex = Functions.AScanBinExact(aOnlyIncludeGroupElementNos, (__Usual)cCurrentGroupElementNo);
								if (nIndex > 0u)
								{
									oGroupElementLevelItem.HasImages = true;
								}
								// With no filter every element is added. Otherwise, elements the
								// filter rejects (for Load, those without data) go into the
								// not-added list rather than being dropped.
								if (!Functions.Empty(oDynamicCacheFilter) && !oDynamicCacheFilter.Include(oGroupElementCache))
								{
									oGroupLI.AppendChildNotAdded(oGroupElementLevelItem);
								}
								else
								{
									oGroupLI.AppendChild(oGroupElementLevelItem);
								}
							}
						}
						// A group with exactly one element in total is not shown as its own node.
						// That element is moved straight under the flag, into the matching added
						// or not-added list.
						if (checked(Functions.ALen(oGroupLI.Children) + Functions.ALen(oGroupLI.ChildrenNotAdded)) == 1u)
						{
							if (Functions.ALen(oGroupLI.Children) == 1u)
							{
								oFlagLI.AppendChild((Torvoza.Galtenix.Classes.LevelItem)__Usual.ToObject(oGroupLI.Children.__GetElement(0)));
							}
							else
							{
								oFlagLI.AppendChildNotAdded((Torvoza.Galtenix.Classes.LevelItem)__Usual.ToObject(oGroupLI.ChildrenNotAdded.__GetElement(0)));
							}
						}
						else
						{
							// A group with elements in both lists is attached to the flag twice,
							// once as added and once as not added, so it can show up in both parts
							// of the tree.
							if (Functions.ALen(oGroupLI.Children) != 0u)
							{
								oFlagLI.AppendChild(oGroupLI);
							}
							if (Functions.ALen(oGroupLI.ChildrenNotAdded) != 0u)
							{
								oFlagLI.AppendChildNotAdded(oGroupLI);
							}
						}
					}
					if (Functions.ALen(oFlagLI.Children) != 0u)
					{
						oTopLI.AppendChild(oFlagLI);
					}
					if (Functions.ALen(oFlagLI.ChildrenNotAdded) != 0u)
					{
						oTopLI.AppendChildNotAdded(oFlagLI);
					}
				}
				result = oTopLI;
			}
			return result;
		}
		
		public virtual bool _SetEditLayout(__Symbol symType)
		{
			// Pending edits in the current flat window are offered for saving before the layout
			// check, so even a request for the same layout triggers the save prompt.
			if (!Functions.Empty(this.oFlatWindow))
			{
				this.oFlatWindow._QuerySave(new __Usual[0]);
			}
			bool result;
			if ((__Usual)symType == this.symCurrentEditLayout)
			{
				result = true;
			}
			else
			{
				// Each pane-2 window is created on first use and then reused, so switching back
				// keeps the same window object.
				if (symType == new __Symbol("SINLGEELEMENT"))
				{
					if (Functions.Empty(this.oEditWin))
					{
						this.oEditWin = new FunctionProgramElementFlatWindow(new __Usual[]{__Usual.op_Implicit(this), __Usual.op_Implicit(this.oProject)});
					}
					this.oFlatWindow = this.oEditWin;
					this.SetPaneClient(new __Usual[]{(__Usual)this.oEditWin, (__Usual)2});
				}
				// This is a separate if rather than an else-if. After the SINLGEELEMENT branch,
				// the else part below is still evaluated but does not match INFO.
				if (symType == new __Symbol("MULTIPLEELEMENT"))
				{
					if (Functions.Empty(this.oFunctionProgramWin))
					{
						this.oFunctionProgramWin = new FunctionProgramWindow(new __Usual[]{__Usual.op_Implicit(this), __Usual.op_Implicit(this.oProject)});
					}
					this.oFlatWindow = this.oFunctionProgramWin;
					this.SetPaneClient(new __Usual[]{(__Usual)this.oFunctionProgramWin, (__Usual)2});
				}
				else
				{
					if (symType == new __Symbol("INFO"))
					{
						if (Functions.Empty(this.oInfoWin))
						{
							this.oInfoWin = new FunctionProgramInfoWindow(new __Usual[]{__Usual.op_Implicit(this), __Usual.op_Implicit(this.oProject)});
						}
						// The info pane has no edits, so oFlatWindow is cleared and later calls
						// skip _QuerySave.
						this.oFlatWindow = null;
						this.SetPaneClient(new __Usual[]{(__Usual)this.oInfoWin, (__Usual)2});
					}
				}
				// The symbol is stored even if it matched none of the three branches, in which
				// case pane 2 stays unchanged.
				this.symCurrentEditLayout = (__Usual)symType;
				result = true;
			}
			return result;
		}
		
		public virtual unsafe void DoShowLeft(bool lLeft, bool lReadFromRegistry)
		{
			// The second argument is the registry root, passed as a raw handle value.
			Vo.Library.FabRegistry oReg = new Vo.Library.FabRegistry("Software\\\\galteNix\\\\", (void*)2147483649u);
			string cRegSection = string.Concat("Windows\\", Functions.Symbol2String((__Symbol)Functions.ClassName(this)));
			if (lReadFromRegistry)
			{
				// Any stored value other than "Left", including a missing one (which defaults to
				// "Above"), puts the tree above.
				lLeft = (oReg.GetString(cRegSection, "ShowTreeIndex", "Above") == "Left");
			}
			// Window redraw is locked while the panes are rearranged and is released at the end of
			// the method by passing null.
			VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.Handle(new __Usual[0]));
			// Pane 2's client is read before the layout changes so it can be put back into pane 2
			// of the new layout, next to the tree in pane 1.
			Window oPaneClient = (Window)__Usual.ToObject(this.GetPaneClient(new __Usual[]{(__Usual)2}));
			Dimension dimTree;
			if (lLeft)
			{
				this.Layout = (__Usual)new Dimension(new __Usual[]{(__Usual)2, (__Usual)1});
				// Only the button for the other position stays visible, so the toolbar always
				// offers the change away from the current position.
				Functions.__InternalSend(this.ToolBar, "HideItem", new __Usual[]{(__Usual)this.nShowLeftMenuId});
				Functions.__InternalSend(this.ToolBar, "ShowItem", new __Usual[]{(__Usual)this.nShowAboveMenuId});
				// With the tree on the left, the tree pane is 200 wide and as tall as the canvas.
				dimTree = new Dimension(new __Usual[]
				{
					(__Usual)200,
					Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height")
				});
			}
			else
			{
				this.Layout = (__Usual)new Dimension(new __Usual[]{(__Usual)1, (__Usual)2});
				Functions.__InternalSend(this.ToolBar, "HideItem", new __Usual[]{(__Usual)this.nShowAboveMenuId});
				Functions.__InternalSend(this.ToolBar, "ShowItem", new __Usual[]{(__Usual)this.nShowLeftMenuId});
				// With the tree above, it spans the canvas width and gets 30% of the canvas
				// height, capped at 200. For example, a 500-high canvas gives 150 and a 1000-high
				// canvas gives min(200, 300) = 200.
				dimTree = new Dimension(new __Usual[]
				{
					Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width"),
					Functions.Min((__Usual)200, Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height") * (__Usual)30 / (__Usual)100)
				});
			}
			this.SetPaneClient(new __Usual[]{__Usual.op_Implicit(this.oFieldTreeWin), (__Usual)1});
			if (!Functions.Empty(oPaneClient))
			{
				this.SetPaneClient(new __Usual[]
				{
					(__Usual)oPaneClient,
					(__Usual)2
				});
			}
			this.SetPaneSize(new __Usual[]
			{
				(__Usual)dimTree,
				(__Usual)1
			});
			// The choice is written back on every call, so the next first load of this window
			// class restores it. The section name is built from the runtime class name, so a
			// derived window class stores its setting separately.
			oReg = new Vo.Library.FabRegistry("Software\\\\galteNix\\\\", (void*)2147483649u);
			cRegSection = string.Concat("Windows\\", Functions.Symbol2String((__Symbol)Functions.ClassName(this)));
			oReg.WriteString(cRegSection, "ShowTreeIndex", lLeft ? "Left" : "Above");
			VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
		}
		
		private int FindNoteForGroupElement(string cGroupElementNo, __Array aGroupElementNotes)
		{
			// Linear search that returns the 1-based position of the first note whose element
			// number matches, or 0 when there is none or the array is empty.
			int nCount = (int)Functions.ALen(aGroupElementNotes);
			for (int nI = 1; nI <= nCount; nI++)
			{
				Torvoza.Galtenix.Classes.FunctionProgramElementNote oGEN = (Torvoza.Galtenix.Classes.FunctionProgramElementNote)__Usual.ToObject(aGroupElementNotes.__GetElement(nI - 1));
				if (oGEN.CacheElementNo.Equals(cGroupElementNo))
				{
					return nI;
				}
			}
			return 0;
		}
		
		[ClipperCallingConvention(new string[] { "oME" })]
		public override __Usual MenuInit(params __Usual[] a)
		{
			__Usual aParam = default(__Usual);
			if (a != null && a.Length > 0)
			{
				aParam = a[0];
			}
			// The add-item drop-down is cleared and rebuilt each time its menu is opened, so it
			// reflects the level tree from the latest Load.
			if (Functions.IsInstanceOfUsual(Functions.IVarGet(__Usual.ToObject(aParam), "Menu"), "FPADDITEMDYNMENU"))
			{
				global::FPAddItemDynMenu oM = (global::FPAddItemDynMenu)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(aParam), "Menu"));
				((Vo.ProjectLibrary._Menu)oM).ClearMenu(new __Usual[0]);
				oM.BuildMenu(null);
			}
			return base.MenuInit(new __Usual[]
			{
				aParam
			});
		}
		
		/// <summary>
		/// Sets the pressed state of a toggle button. The callers pass the window's current state,
		/// so the button ends up matching it rather than flipping.
		/// </summary>
		public virtual void _ClickToolbarItem(int nMenuItemId, bool lClick)
		{
			if (lClick)
			{
				Functions.__InternalSend(this.ToolBar, "ClickItem", new __Usual[]{(__Usual)nMenuItemId});
				return;
			}
			Functions.__InternalSend(this.ToolBar, "UnClickItem", new __Usual[]{(__Usual)nMenuItemId});
		}
		
		public virtual void AddGroupElementsFromLevelItem(Torvoza.Galtenix.Classes.LevelItem oLevelItem)
		{
			// Only group element nodes can be added. Any other item is logged and ignored.
			if (!Functions.IsInstanceOfUsual(__Usual.op_Implicit(oLevelItem), "GROUPELEMENTCACHECONTAINERLEVEL"))
			{
				Library.Functions.DebugOutput(new __Usual[]
				{
					(__Usual)"ERROR - unable to add group element from object other than GroupElementCacheContainerLevel! Got:",
					__Usual.op_Implicit(oLevelItem)
				});
				return;
			}
			GroupElementCacheContainerLevel oGELevel = (GroupElementCacheContainerLevel)oLevelItem;
			// The node and any missing parents are put into the tree first. LevelItemChanged then
			// opens it in the single-element editor because it is a group element node.
			this.oFieldTreeWin.AddLevelItemAndParents(oGELevel);
			oGELevel.IsNew = true;
			this.LevelItemChanged(oGELevel);
			// Focus is moved to the editor after LevelItemChanged, since that method ends by
			// focusing the tree.
			this.oEditWin.SetFocus(new __Usual[0]);
		}
		
		public virtual void EditGroupElementCacheLevel(GroupElementCacheContainerLevel oCL)
		{
			// Clears every other bold node so that only the edited element is shown in bold.
			this.oFieldTreeWin.ClearAllBold(new __Usual[0]);
			this.oFieldTreeWin.SetStrIdBold(oCL.StrId, true, false);
			this._SetEditLayout(new __Symbol("SINLGEELEMENT"));
			// oCurrentItem must already be set by Load, because the editor edits this element for
			// that room level or project.
			this.oEditWin.EditGroupElementCacheLevel(oCL, this.oCurrentItem);
			Functions.__InternalSend(this.ToolBar, "EnableItem", new __Usual[]{(__Usual)this.nRemoveFieldMenuId});
			Functions.__InternalSend(this.ToolBar, "EnableItem", new __Usual[]{(__Usual)this.nShowNoteWinMenuId});
			Functions.__InternalSend(this.ToolBar, "EnableItem", new __Usual[]{(__Usual)this.nShowPictureWinMenuId});
			// The note and picture buttons are pressed or released to match whether the editor
			// currently shows those windows.
			this._ClickToolbarItem(this.nShowNoteWinMenuId, this.oEditWin.NoteWindowIsShown);
			this._ClickToolbarItem(this.nShowPictureWinMenuId, this.oEditWin.PictureWindowIsShown);
			// Remembered so the next Load can find the same cache element in the rebuilt tree and
			// reopen it.
			this.oPreviosLoadedLI = oCL;
		}
		
		public override void PrintReport(Torvoza.Galtenix.Classes.JrxmlReportInfo oReport)
		{
			// Printing needs a loaded room level or project; before the first Load nothing
			// happens.
			if (Functions.Empty(this.oCurrentItem))
			{
				return;
			}
			JrxmlReportManager oRM = (JrxmlReportManager)this.oProject.ReportManager;
			oRM.RunReport(oReport.ReportID, oReport.ExtraOption);
		}
		
		public virtual void LevelItemChanged(Torvoza.Galtenix.Classes.LevelItem oLevelItem)
		{
			// Cleared first; EditGroupElementCacheLevel or SetFilterFromLevelItem sets it again
			// when the new selection is opened.
			this.oPreviosLoadedLI = null;
			// The item is cast to GUICacheContainerLevel, so every item passed in must be a node
			// of that type.
			this.oSelectedLI = (GUICacheContainerLevel)oLevelItem;
			// Saves pending edits of the open pane before the selection changes what it shows.
			if (!Functions.Empty(this.oFlatWindow))
			{
				this.oFlatWindow._QuerySave(new __Usual[0]);
			}
			Functions.__InternalSend(this.ToolBar, "EnableItem", new __Usual[]{(__Usual)this.nRemoveFieldMenuId});
			// A group element opens in the single-element editor. Any other node disables and
			// releases the note and picture buttons but leaves pane 2 as it is.
			if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oLevelItem), "GROUPELEMENTCACHECONTAINERLEVEL"))
			{
				GroupElementCacheContainerLevel oGELevel = (GroupElementCacheContainerLevel)oLevelItem;
				this.EditGroupElementCacheLevel(oGELevel);
			}
			else
			{
				Functions.__InternalSend(this.ToolBar, "DisableItem", new __Usual[]{(__Usual)this.nShowNoteWinMenuId});
				Functions.__InternalSend(this.ToolBar, "DisableItem", new __Usual[]{(__Usual)this.nShowPictureWinMenuId});
				this._ClickToolbarItem(this.nShowNoteWinMenuId, false);
				this._ClickToolbarItem(this.nShowPictureWinMenuId, false);
			}
			this.oFieldTreeWin.SetFocus(new __Usual[0]);
		}
		
		public virtual unsafe bool Load(Torvoza.Galtenix.Classes.DBItem oItem, bool lForceReload)
		{
			bool result;
			// Only room-level items can be loaded; anything else is logged and false is returned
			// without touching the window.
			if (!Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "ABSTRACTROOMLEVEL"))
			{
				Library.Functions.DebugOutput(new __Usual[]
				{
					(__Usual)"ERROR - unknown item to load function program with",
					__Usual.op_Implicit(oItem)
				});
				result = false;
			}
			else
			{
				Library.Functions.ShowWaitCursor();
				VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.Handle(new __Usual[0]));
				this._AddToolbar(new __Usual[0]);
				// Each load starts in the info pane with navigation help. The pane changes only if
				// a previous selection is restored below.
				this._SetEditLayout(new __Symbol("INFO"));
				this.oInfoWin.SetInfoText(Languages.Language.GetLang("LANG_NAVIGATE_FUNCTION_PROGRAM"));
				// The stored tree position is applied once, on the first load only; after that the
				// user's current choice stays.
				if (this.lFirstLoad)
				{
					this.DoShowLeft(false, true);
					this.lFirstLoad = false;
				}
				this.oCurrentItem = (Torvoza.Galtenix.Classes.LevelItem)oItem;
				Torvoza.Galtenix.Classes.FieldDataManager oFM;
				// Room levels get a room-level data manager and the project top item gets a
				// project data manager. The filter uses this manager to keep only elements that
				// have data.
				if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "ROOMLEVEL"))
				{
					oFM = new Torvoza.Galtenix.Classes.RoomLevelFieldDataManager(this.oProject);
				}
				else
				{
					if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "ROOMLEVELTOPITEM"))
					{
						oFM = new Torvoza.Galtenix.Classes.ProjectFieldDataManager(this.oProject);
					}
					else
					{
						Library.Functions.DebugOutput(new __Usual[]
						{
							(__Usual)"ERROR: Unknown item in load - aborting load",
							__Usual.op_Implicit(oItem)
						});
						// This early exit must release the redraw lock and the wait cursor itself,
						// because it skips the cleanup at the end of the method.
						VulcanVOWin32APILibrary.Functions.LockWindowUpdate((void*)((UIntPtr)0u));
						Library.Functions.ShowNormalCursor();
						result = false;
						return result;
					}
				}
				oFM.Item = oItem;
				OnlyWithDataFilter oFilter = new OnlyWithDataFilter(this.oProject, oFM);
				GUICacheContainerLevel oLI = this._BuildLevelItemTreeFromCache(this.oProject.FunctionProgramWindowCache, oFilter, (Torvoza.Galtenix.Classes.AbstractRoomLevel)oItem);
				this.oFieldTreeWin.ReBuildTree(oLI);
				// The empty-tree message replaces the navigation text only when neither the added
				// nor the not-added list has any node.
				if (Functions.Empty((__Usual)oLI.Children) && Functions.Empty((__Usual)oLI.ChildrenNotAdded))
				{
					this.oInfoWin.SetInfoText(Languages.Language.GetLang("LANG_NO_FUNCTION_PROGRAM_SETTINGS"));
				}
				// Reopens the view that was active before the reload. A group element is looked up
				// by its cache element in the new tree and reopened only if it still exists; any
				// other remembered node is reapplied as a filter.
				if (!Functions.Empty(this.oPreviosLoadedLI))
				{
					if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(this.oPreviosLoadedLI), "GROUPELEMENTCACHECONTAINERLEVEL"))
					{
						GUICacheContainerLevel oLevelItem = this.oFieldTreeWin.GetLevelItemFromWindowCache(this.oPreviosLoadedLI.GUICache);
						if (!Functions.Empty(oLevelItem))
						{
							this.EditGroupElementCacheLevel((GroupElementCacheContainerLevel)oLevelItem);
							this.oFieldTreeWin.TreeView.EnsureVisible(new __Usual[]
							{
								(__Usual)Functions.String2Symbol(oLevelItem.StrId)
							});
						}
					}
					else
					{
						this.SetFilterFromLevelItem(this.oPreviosLoadedLI);
					}
				}
				// Gives the add drop-down the new tree, which MenuInit uses to build its entries.
				this.oAddFieldDropDownMenu.BuildAddMenuForItem = oLI;
				VulcanVOWin32APILibrary.Functions.LockWindowUpdate((void*)((UIntPtr)0u));
				Library.Functions.ShowNormalCursor();
				result = true;
			}
			return result;
		}
		
		[ClipperCallingConvention(new string[] { "oEvent" })]
		public override __Usual MenuCommand(params __Usual[] a)
		{
			__Usual aParam = default(__Usual);
			if (a != null && a.Length > 0)
			{
				aParam = a[0];
			}
			// Handles only items with an id above 2048 that carry a hyperlabel named ADDFIELD.
			// Their cargo is the level item to add; every command is still passed on to the base
			// class.
			if (Functions.IVarGet(__Usual.ToObject(aParam), "ItemId") > (__Usual)2048 && !Functions.Empty(Functions.IVarGet(__Usual.ToObject(aParam), "HyperLabel")))
			{
				if (Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(aParam), "HyperLabel")), "NameSym") == (__Usual)new __Symbol("ADDFIELD"))
				{
					Vo.Library.HyperLabelWithCargo oHyper = (Vo.Library.HyperLabelWithCargo)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(aParam), "HyperLabel"));
					this.AddGroupElementsFromLevelItem((Torvoza.Galtenix.Classes.LevelItem)__Usual.ToObject(oHyper.Cargo));
				}
			}
			return base.MenuCommand(new __Usual[]
			{
				aParam
			});
		}
		
		[ClipperCallingConvention(new string[] { })]
		public virtual void RemoveSelectedElement(params __Usual[] a)
		{
			// Users whose room rights value is above 2 cannot delete, and the call does nothing
			// for them.
			if ((int)this.oProject.User.RoomRights > 2)
			{
				return;
			}
			// Unless a group element is open in the single-element editor, the selected node's
			// data is deleted after a confirmation.
			if (this.symCurrentEditLayout != (__Usual)new __Symbol("SINLGEELEMENT") || !Functions.IsInstanceOf(this.oSelectedLI, "GROUPELEMENTCACHECONTAINERLEVEL"))
			{
				if (!Library.Functions.YesNoWarningBox(Languages.Language.GetLang("LANG_CONFIRM_DELETE"), string.Concat(Languages.Language.GetLang("LANG_CONFIRM_DELETE"), " ", this.oSelectedLI.Label), this))
				{
					return;
				}
				// For the top node, each child's cache is removed in turn, which covers all flags.
				// The child list is cloned first because removing nodes from the tree can change
				// the original list during the loop.
				if (Functions.IsInstanceOf(this.oSelectedLI, "GUICACHECONTAINERTOPLEVEL"))
				{
					__Array aChildren = Functions.AClone(this.oSelectedLI.Children);
					int nCount = (int)Functions.ALen(aChildren);
					for (int i = 1; i <= nCount; i++)
					{
						Domain.DynGui.DynDataCache oWC = (Domain.DynGui.DynDataCache)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(aChildren.__GetElement(i - 1)), "GUICache"));
						this.Remove(oWC);
						this.oFieldTreeWin.RemoveLevelItemAndParents((GUICacheContainerLevel)__Usual.ToObject(aChildren.__GetElement(i - 1)));
					}
				}
				else
				{
					this.Remove(this.oSelectedLI.GUICache);
					this.oFieldTreeWin.RemoveLevelItemAndParents(this.oSelectedLI);
				}
			}
			else
			{
				// Inside the single-element editor, the editor deletes its current element. Only
				// when it reports success is the node removed from the tree and pane 2 switched
				// back to the info pane.
				if (this.oEditWin.RemoveCurrentGroupElement(new __Usual[0]))
				{
					GroupElementCacheContainerLevel oGECL = this.oEditWin.CurrentGroupElementCacheLevel;
					if (!Functions.Empty(oGECL))
					{
						this.oFieldTreeWin.RemoveLevelItemAndParents(oGECL);
					}
					this._SetEditLayout(new __Symbol("INFO"));
				}
			}
		}
		
		[ClipperCallingConvention(new string[] { "sEvent", "uValue" })]
		public override __Usual Notify(params __Usual[] a)
		{
			__Usual aParam = default(__Usual);
			__Usual uValue = default(__Usual);
			if (a != null && a.Length > 0)
			{
				aParam = a[0];
				if (a.Length > 1)
				{
					uValue = a[1];
				}
			}
			// Only UPDATETREELEVELITEM is handled, and it refreshes the matching tree node. Any
			// other event, and any value that is not a level item, changes nothing and NIL is
			// returned.
			if (aParam == (__Usual)new __Symbol("UPDATETREELEVELITEM"))
			{
				if (Functions.IsInstanceOfUsual(uValue, "LEVELITEM"))
				{
					this.oFieldTreeWin.UpdateLevelItem((Torvoza.Galtenix.Classes.LevelItem)__Usual.ToObject(uValue));
				}
				else
				{
					Library.Functions.DebugOutput(new __Usual[]
					{
						(__Usual)"ERROR - not a level item",
						uValue,
						(__Usual)"unable to update tree. Event:",
						aParam
					});
				}
			}
			return __Usual._NIL;
		}
		
		[ClipperCallingConvention(new string[] { "oControl", "lNext" })]
		public virtual __Usual OnTabKey(params __Usual[] a)
		{
			// Returns NIL without moving focus, so tab keys get no handling in this window.
			return __Usual._NIL;
		}
		
		[ClipperCallingConvention(new string[] { })]
		public virtual void SwitchShowPicture(params __Usual[] a)
		{
			bool lSwitched;
			// The button state is synced only when the editor exists and reports that it switched,
			// which keeps the button from drifting out of step.
			if (!Functions.Empty(this.oEditWin))
			{
				lSwitched = this.oEditWin.SwitchShowPicture(new __Usual[0]);
			}
			else
			{
				lSwitched = false;
			}
			if (lSwitched)
			{
				this._ClickToolbarItem(this.nShowPictureWinMenuId, this.oEditWin.PictureWindowIsShown);
			}
		}
		
		public virtual void Remove(Domain.DynGui.DynDataCache oWC)
		{
			Domain.DynGui.FlagCache oFC;
			// Only flags and groups can be removed here. A group is handled through its flag's
			// field data, and any other cache type is ignored.
			if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oWC), "GROUPCACHE"))
			{
				oFC = ((Domain.DynGui.GroupCache)oWC).Flag;
			}
			else
			{
				if (!Functions.IsInstanceOfUsual(__Usual.op_Implicit(oWC), "FLAGCACHE"))
				{
					return;
				}
				oFC = (Domain.DynGui.FlagCache)oWC;
			}
			Torvoza.Galtenix.Classes.FieldDataManagerWithGroupElementLimit oFM;
			// The same data-manager choice as in Load, based on the item currently loaded.
			if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(this.oCurrentItem), "ROOMLEVEL"))
			{
				oFM = new Torvoza.Galtenix.Classes.RoomLevelFieldDataManager(this.oProject);
			}
			else
			{
				if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(this.oCurrentItem), "ROOMLEVELTOPITEM"))
				{
					oFM = new Torvoza.Galtenix.Classes.ProjectFieldDataManager(this.oProject);
				}
				else
				{
					Library.Functions.DebugOutput(new __Usual[]
					{
						(__Usual)"ERROR: Unknown item in load - aborting load",
						__Usual.op_Implicit(this.oCurrentItem)
					});
					return;
				}
			}
			oFM.Item = this.oCurrentItem;
			// Loads all field data for the flag. When a group is removed, fields of other groups
			// are skipped, so only that group's fields are deleted; when a flag is removed, every
			// field is deleted.
			__Array aFields = oFM.Get(oFC.FlagNo);
			int nCount = (int)Functions.ALen(aFields);
			for (int i = 1; i <= nCount; i++)
			{
				Torvoza.Galtenix.Classes.DynamicFieldData oField = (Torvoza.Galtenix.Classes.DynamicFieldData)__Usual.ToObject(aFields.__GetElement(i - 1));
				if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oWC), "GROUPCACHE"))
				{
					Domain.DynGui.GroupCache oGC = (Domain.DynGui.GroupCache)oWC;
					if (oGC.GroupNo != oField.GroupNo)
					{
						continue;
					}
				}
				oField.Delete();
			}
			// The deletions are marked on the field objects in the loop and written out here in a
			// single save.
			oFM.SaveOptimized();
		}
		
		public virtual void RemoveGroupElement(Domain.DynGui.GroupElementCache oGEC, bool lRemoveFromFlatWindow)
		{
			if (Functions.Empty(__Usual.op_Implicit(oGEC)))
			{
				Library.Functions.DebugOutput(new __Usual[]
				{
					(__Usual)"ERROR - unable to remove empty group element cache"
				});
			}
			else
			{
				// Removal happens only while the multi-element view is shown; in any other layout
				// the call does nothing.
				if (this.symCurrentEditLayout == (__Usual)new __Symbol("MULTIPLEELEMENT"))
				{
					// When lRemoveFromFlatWindow is false the element is taken out of the tree
					// only. When it is true, the tree node is removed only if the multi-element
					// window removed the element first.
					if (!lRemoveFromFlatWindow || this.oFunctionProgramWin.RemoveGroupElement(oGEC))
					{
						GUICacheContainerLevel oLevelItem = this.oFieldTreeWin.GetLevelItemFromWindowCache(oGEC);
						if (!Functions.Empty(oLevelItem))
						{
							this.oFieldTreeWin.RemoveLevelItemAndParents(oLevelItem);
						}
					}
				}
			}
		}
		
		public virtual void SetFilterFromLevelItem(GUICacheContainerLevel oCLI)
		{
			Library.Functions.ShowWaitCursor();
			// Remembered so that a later Load reapplies this filter after rebuilding the tree.
			this.oPreviosLoadedLI = oCLI;
			this._SetEditLayout(new __Symbol("MULTIPLEELEMENT"));
			this.oFieldTreeWin.TreeView.EnsureVisible(new __Usual[]
			{
				(__Usual)Functions.String2Symbol(this.oPreviosLoadedLI.StrId)
			});
			this.oFieldTreeWin.ClearAllBold(new __Usual[0]);
			this.oFieldTreeWin.SetStrIdBold(this.oPreviosLoadedLI.StrId, true, false);
			// The node's filter limits the multi-element view to the elements under that node, for
			// the room level or project from the last Load.
			SimpleDynCacheFilter oFilter = oCLI.CacheFilter;
			this.oFunctionProgramWin.LoadWithFilter(this.oCurrentItem, true, oFilter);
			Library.Functions.ShowNormalCursor();
		}
		
		[ClipperCallingConvention(new string[] { })]
		public virtual void ShowAbove(params __Usual[] a)
		{
			this.DoShowLeft(false, false);
		}
		
		[ClipperCallingConvention(new string[] { })]
		public virtual void ShowFunctionProgramLogWindow(params __Usual[] a)
		{
			if (Functions.Empty(this.oCurrentItem))
			{
				return;
			}
			// The log view is opened for the currently loaded room level or project, and does
			// nothing before the first Load.
			new Vo.ProjectLibrary.LogViewWindowItemStarter().Start(this.oProject, "ENUM_LOG_VIEW_TYPE_FUNCTION_PROGRAM", this.oCurrentItem);
		}
		
		[ClipperCallingConvention(new string[] { })]
		public virtual void ShowLeft(params __Usual[] a)
		{
			this.DoShowLeft(true, false);
		}
		
		[ClipperCallingConvention(new string[] { })]
		public virtual void SwitchExpandTree(params __Usual[] a)
		{
			// The button is synced to the tree's expanded state only when the tree window reports
			// that it switched.
			if (this.oFieldTreeWin.SwhichExpandTree(new __Usual[0]))
			{
				this._ClickToolbarItem(this.nShowTreeExpandedMenuId, this.oFieldTreeWin.TreeIsExpanded);
			}
		}
		
		[ClipperCallingConvention(new string[] { })]
		public virtual void SwitchShowNote(params __Usual[] a)
		{
			bool lSwitched;
			// Same pattern as SwitchShowPicture: the editor switches the note window, and the
			// button follows only on success.
			if (!Functions.Empty(this.oEditWin))
			{
				lSwitched = this.oEditWin.SwitchShowNote(new __Usual[0]);
			}
			else
			{
				lSwitched = false;
			}
			if (lSwitched)
			{
				this._ClickToolbarItem(this.nShowNoteWinMenuId, this.oEditWin.NoteWindowIsShown);
			}
		}
	}
}
