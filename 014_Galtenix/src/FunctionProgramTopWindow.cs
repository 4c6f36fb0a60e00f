/*
 * Shows a function program for a room level or for the whole project as a tree of flags, groups
 * and group elements, with an editing window beside or below it. Load builds the tree from the
 * project's function program window cache, keeping only elements that have data. Load then puts
 * the tree into pane 1 and an info, single-element or multi-element window into pane 2. Selecting
 * a tree item goes through LevelItemChanged, which either opens one group element for editing or
 * shows several elements through a filter. Toolbar commands named by symbols
 * (REMOVESELECTEDELEMENT, SWITCHSHOWNOTE, SHOWLEFT and so on) match methods of the same name.
 * These methods share the toolbar item ids stored by _AddToolbar, so _AddToolbar must run before
 * them, and Load calls it first.
 */
using System;
using Codeblock = global::Vulcan.Codeblock;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using VulcanRTFuncs;
using Vulcan.Internal;
using VulcanVOWin32APILibrary;
using Vo.ProjectLibrary;
using Vo.Library;
using Domain.DynGui;
using FunctionProgramElementFlatWindow = renraVo.FunctionProgramElementFlatWindow;
using FunctionProgramInfoWindow = renraVo.FunctionProgramInfoWindow;
using FunctionProgramWindow = renraVo.FunctionProgramWindow;
using GUICacheContainerLevel = renraVo.GUICacheContainerLevel;
using GroupElementCacheContainerLevel = renraVo.GroupElementCacheContainerLevel;
using GUICacheContainerTopLevel = renraVo.GUICacheContainerTopLevel;
using OnlyWithDataFilter = renraVo.OnlyWithDataFilter;
using SimpleDynCacheFilter = renraVo.SimpleDynCacheFilter;

/// <summary>
/// Pane 2 always holds one of three windows. Each is created on first use and then reused, and
/// symCurrentEditLayout records which one is shown.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class FunctionProgramTopWindow : DynFlatTabPageWrapper
{
	/// <summary>
	/// Guarded by lToolbarAdded, so the menu and toolbar are built once even though every Load
	/// calls this method. The ids returned by AppendItemParams are kept in fields because later
	/// methods enable, disable, click, hide and show items by id.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override void _AddToolbar(params __Usual[] a)
	{
		//void FunctionProgramTopWindow:_AddToolbar(AOParams a)
		if ( lToolbarAdded )
		{
		}
		else
		{
			// Set before building so that a repeated call returns at once.
			lToolbarAdded = true;
			// oMenu becomes the window menu and is passed to most toolbar items and to both
			// drop-downs below.
			_Menu oMenu = new _Menu(__Usual.op_Implicit(oProject), 888);
			Menu = __Usual.op_Implicit((object)oMenu);
			_ToolbarWithIcons oToolBar = new _ToolbarWithIcons(oProject, 2);
			oToolBar.AppendItemAID(1223, new Resource_IDT_DOCUMENT_ADD(), (_Menu)null);
			oToolBar.AppendItemAID(1225, new Resource_IDT_DISC_BLUE(), oMenu);
			// The delete, note and picture buttons start disabled. EditGroupElementCacheLevel and
			// LevelItemChanged enable them once there is a selection, and LevelItemChanged
			// disables note and picture again for selections that are not group elements.
			nRemoveFieldMenuId = oToolBar.AppendItemParams((__Symbol)"REMOVESELECTEDELEMENT", Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE"), "", new Resource_IDT_X(), 2, 2, 0, oMenu);
			nShowNoteWinMenuId = oToolBar.AppendItemParams((__Symbol)"SWITCHSHOWNOTE", Torvoza.Galtenix.Language.Language.GetLang("LANG_SHOW_OR_HIDE") + " " + VulcanRTFuncs.Functions.Lower(Torvoza.Galtenix.Language.Language.GetLang("LANG_NOTE")), "", new Resource_IDT_DOCUMENT_NOTE_16(), 3, 2, 0, oMenu);
			nShowPictureWinMenuId = oToolBar.AppendItemParams((__Symbol)"SWITCHSHOWPICTURE", Torvoza.Galtenix.Language.Language.GetLang("LANG_SHOW_OR_HIDE") + " " + VulcanRTFuncs.Functions.Lower(Torvoza.Galtenix.Language.Language.GetLang("LANG_PICTURES")), "", new Resource_IDT_IMAGES(), 3, 2, 0, oMenu);
			((Vulcan.VO.ToolBar)(_ToolbarWithIcons)oToolBar).DisableItem(__Usual.op_Implicit(nRemoveFieldMenuId));
			((Vulcan.VO.ToolBar)(_ToolbarWithIcons)oToolBar).DisableItem(__Usual.op_Implicit(nShowNoteWinMenuId));
			((Vulcan.VO.ToolBar)(_ToolbarWithIcons)oToolBar).DisableItem(__Usual.op_Implicit(nShowPictureWinMenuId));
			oToolBar.AppendSeperator();
			oToolBar.AppendItemAID(1224, new Resource_IDT_LOG(), oMenu);
			oToolBar.AppendItemAID(1226, new Resource_IDT_PRINTER(), (_Menu)null);
			oToolBar.AppendSeperator();
			// Both pane-position buttons are added here. DoShowLeft hides the one matching the
			// current layout, so only the other is visible.
			nShowLeftMenuId = oToolBar.AppendItemParams((__Symbol)"SHOWLEFT", Torvoza.Galtenix.Language.Language.GetLang("LANG_CHANGE_VIEW"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SHOW_TREE_PANE_LEFT"), new Resource_IDT_SHOW_PANE_LEFT(), 3, 2, 0, oMenu);
			nShowAboveMenuId = oToolBar.AppendItemParams((__Symbol)"SHOWABOVE", Torvoza.Galtenix.Language.Language.GetLang("LANG_CHANGE_VIEW"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SHOW_TREE_PANE_ABOVE"), new Resource_IDT_SHOW_PANE_ABOVE_16(), 3, 2, 0, oMenu);
			nShowTreeExpandedMenuId = oToolBar.AppendItemParams((__Symbol)"SWITCHEXPANDTREE", Torvoza.Galtenix.Language.Language.GetLang("LANG_SHOW_EXPANDED_TREE"), "", new Resource_IDT_TREE_VIEW_EXPANDED(), 3, 2, 0, oMenu);
			// Presses the expand button at creation so it matches the tree's current state;
			// SwitchExpandTree keeps the two in step afterwards.
			if ( oFieldTreeWin.TreeIsExpanded )
			{
				((Vulcan.VO.ToolBar)(_ToolbarWithIcons)oToolBar).ClickItem(__Usual.op_Implicit(nShowTreeExpandedMenuId));
			}
			ToolBar = __Usual.op_Implicit((object)oToolBar);
			// The Add button's drop-down wraps an FPAddItemDynMenu. It is kept in
			// oAddFieldDropDownMenu so that Load can hand it the current tree and MenuInit can
			// rebuild its entries each time it opens.
			_Menu oSubMenu = new _Menu(__Usual.op_Implicit(oProject), 2);
			__Usual u32 = __Usual.op_Implicit((object)(oAddFieldDropDownMenu = new FPAddItemDynMenu(oProject, 2, oMenu)));
			oSubMenu.AppendItem(u32, 3, "AddMenu");
			((_DropDownToolBar)oToolBar).EnableButtonDropDown(1223, oSubMenu, true);
			// Two built-in print entries share one report id and differ only in the extra request
			// options, which make the RTF entry produce an RTF file. The project's custom reports
			// are added after them, and PrintReport later runs whichever entry is chosen.
			List<JrxmlReportInfo> oReportList = new List<JrxmlReportInfo>();
			oReportList.Add(new JrxmlReportInfo(50, Torvoza.Galtenix.Language.Language.GetLang("LANG_FUNCTION_PROGRAM") + " (PDF)"));
			oReportList.Add(new JrxmlReportInfo(50, Torvoza.Galtenix.Language.Language.GetLang("LANG_FUNCTION_PROGRAM") + " (RTF)", "&output-format=application/rtf&output-file=report.rtf"));
			((_DropDownToolBar)oToolBar).EnablePrintDropDown(1226, oMenu, oReportList, JrxmlReportInfo.GetCustomFunctionProgramReports(oProject), false);
		}
	}

	/// <summary>
	/// Builds the tree as top level, then flag, then group, then group element. An element appears
	/// only if at least one of its fields is not GUI-only. Elements rejected by the filter go into
	/// ChildrenNotAdded instead of Children, and both lists are carried up level by level. Returns
	/// null when the cache is empty.
	/// </summary>
	public virtual GUICacheContainerLevel _BuildLevelItemTreeFromCache(WindowCache oCache, DynamicCacheFilter oDynamicCacheFilter, AbstractRoomLevel oRoomLevelItem)
	{
		GUICacheContainerLevel result;
		// Holds the number of the element being added; it is the key for both binary searches
		// below.
		string cGEFullNo = "";
		//GUICacheContainerLevel FunctionProgramTopWindow:_BuildLevelItemTreeFromCache(WindowCache oCache, DynamicCacheFilter oDynamicCacheFilter, AbstractRoomLevel oRoomLevelItem)
		if ( VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oCache)) )
		{
			result = null;
		}
		else
		{
			// This first pass collects the cache element numbers of all images so that each
			// element can be flagged HasImages.
			__Array oAllImages = oRoomLevelItem.ImagesAssignedToGroupElements;
			// Only consecutive repeats are skipped. For example, images on A, A, B, A give {A, B,
			// A}. This is enough because the array is only used to test whether a number is
			// present.
			string cPreviousGE = "";
			__Array aGFN = new __Array();
			int i, iMax ;
			//FunctionProgramDiagramPicture uses DBItemPicture and is not necessary
			DBItemPicture oPicInfo;
			DBItemPictureWithGUICacheElement oPicWithGUI;
			iMax = checked((int)VulcanRTFuncs.Functions.ALen(oAllImages));
			for ( i = 1; i <= iMax ; i++)
			{
				// The loop counts from 1 while __GetElement is zero-based, hence i - 1.
				oPicInfo = (DBItemPicture)__Usual.ToObject(oAllImages.__GetElement(checked(i - 1)));
				if ( VulcanRTFuncs.Functions.IsInstanceOf( (object)oPicInfo, "FUNCTIONPROGRAMDIAGRAMPICTURE") )
				{
					continue;
				}
				// Any picture that is not a diagram picture must be a
				// DBItemPictureWithGUICacheElement, or this cast throws.
				oPicWithGUI =(DBItemPictureWithGUICacheElement)oPicInfo;
				if ( oPicWithGUI.CacheElementNo != cPreviousGE )
				{
					cPreviousGE = oPicWithGUI.CacheElementNo;
					VulcanRTFuncs.Functions.AAdd(aGFN, (__Usual)cPreviousGE);
				}
			}
			// Sorting is required because AScanBinExact below does a binary search.
			VulcanRTFuncs.Functions.ASort(aGFN);
			// These notes are searched with AScanBinExact and are not sorted here, so the search
			// relies on them already being ordered by CacheElementNo.
			__Array aNotes = oRoomLevelItem.GetAllFunctionProgramElementNotes();
			GUICacheContainerLevel oTopLevel = new GUICacheContainerTopLevel(oProject);
			// The enumerators are walked by hand, and each try/finally disposes its enumerator as
			// a foreach would.
			System.Collections.Generic.IEnumerator<FlagCache> enumerator = oCache.Flags.GetEnumerator();
			try
			{
				while ( enumerator.MoveNext() )
				{
					FlagCache oFC = enumerator.Current;
					// One container per flag. It reaches the top level only if it collected
					// something, as checked after its groups.
					GUICacheContainerLevel oFunctionProgramItem = new GUICacheContainerLevel(oFC, oProject);
					System.Collections.Generic.IEnumerator<GroupCache> enumerator2 = oFC.Groups.GetEnumerator();
					try
					{
						while ( enumerator2.MoveNext() )
						{
							GroupCache oGC = enumerator2.Current;
							bool lNeedGroup = false;
							GUICacheContainerLevel oGroupItem = new GUICacheContainerLevel(oGC, oProject);
							System.Collections.IEnumerator enumerator3 = ((IEnumerable)oGC.GroupElements).GetEnumerator();
							try
							{
								while ( enumerator3.MoveNext() )
								{
									GroupElementCache oGEC = (GroupElementCache)enumerator3.Current;
									// Reset for each element, so it tells whether this element,
									// not the whole group, is shown.
									lNeedGroup = false;
									System.Collections.Generic.IEnumerator<FieldCache> enumerator4 = oGEC.Fields.GetEnumerator();
									try
									{
										while ( enumerator4.MoveNext() )
										{
											FieldCache oFieldC = enumerator4.Current;
											// Stops at the first field that is not GUI-only; one
											// such field is enough to show the element.
											if ( !oFieldC.IsGui )
											{
												lNeedGroup = true;
												break;
											}
										}
									}
									finally
									{
										System.IDisposable enumVar = enumerator4 as System.IDisposable;
										if ( enumVar != null )
										{
											enumVar.Dispose();
										}
									}
									if ( lNeedGroup )
									{
										GroupElementCacheContainerLevel oGroupElementItem = new GroupElementCacheContainerLevel(oGEC, oProject);
										((DBRecord)oGroupElementItem).Name = (VulcanRTFuncs.Functions.Empty((__Usual)oGEC.Label) ? oGC.Label : oGEC.Label);
										oGroupElementItem.RoomLevelItem = oRoomLevelItem;
										cGEFullNo = oGEC.No;
										// AScanBinExact returns a 1-based position, or 0 when
										// nothing matches; hence the check against 0 and the index
										// nScan - 1.
										uint nScan = VulcanRTFuncs.Functions.AScanBinExact(aNotes, (__Usual)(Codeblock)new CacheElementNoBlock(cGEFullNo));
										if ( nScan != 0u )
										{
											oGroupElementItem.Note = (FunctionProgramElementNote)__Usual.ToObject(aNotes.__GetElement(checked((int)nScan - 1)));
										}
										nScan = VulcanRTFuncs.Functions.AScanBinExact(aGFN, (__Usual)cGEFullNo);
										if ( nScan != 0u )
										{
											oGroupElementItem.HasImages = true;
										}
										// With no filter, every element is added normally. Load
										// passes an OnlyWithDataFilter, so elements without data
										// for the item end up in ChildrenNotAdded.
										if ( ! VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oDynamicCacheFilter)) && ! oDynamicCacheFilter.Include(oGEC) )
										{
											oGroupItem.AppendChildNotAdded(oGroupElementItem);
										}
										else
										{
											oGroupItem.AppendChild(oGroupElementItem);
										}
									}
								}
							}
							finally
							{
								System.IDisposable enumVar = enumerator3 as System.IDisposable;
								if ( enumVar != null )
								{
									enumVar.Dispose();
								}
							}
							// A group holding exactly one element is flattened: the element is
							// hung directly on the flag, in the list it came from. For example, 1
							// child and 0 not added puts the element into the flag's Children.
							// Otherwise the group is added to each list that has entries, so it
							// may appear in both. A group with no elements is dropped.
							if ( checked(VulcanRTFuncs.Functions.ALen(oGroupItem.Children) + VulcanRTFuncs.Functions.ALen(oGroupItem.ChildrenNotAdded)) == 1u )
							{
								if ( VulcanRTFuncs.Functions.ALen(oGroupItem.Children) == 1u )
								{
									oFunctionProgramItem.AppendChild((LevelItem)__Usual.ToObject(oGroupItem.Children.__GetElement(0)));
								}
								else
								{
									oFunctionProgramItem.AppendChildNotAdded((LevelItem)__Usual.ToObject(oGroupItem.ChildrenNotAdded.__GetElement(0)));
								}
							}
							else
							{
								if ( VulcanRTFuncs.Functions.ALen(oGroupItem.Children) != 0u )
								{
									oFunctionProgramItem.AppendChild((LevelItem)oGroupItem);
								}
								if ( VulcanRTFuncs.Functions.ALen(oGroupItem.ChildrenNotAdded) != 0u )
								{
									oFunctionProgramItem.AppendChildNotAdded((LevelItem)oGroupItem);
								}
							}
						}
					}
					finally
					{
						System.IDisposable enumVar = enumerator2 as System.IDisposable;
						if ( enumVar != null )
						{
							enumVar.Dispose();
						}
					}
					// A flag may go into both top-level lists, and a flag with no kept elements
					// appears in neither.
					if ( VulcanRTFuncs.Functions.ALen(oFunctionProgramItem.Children) != 0u )
					{
						oTopLevel.AppendChild((LevelItem)oFunctionProgramItem);
					}
					if ( VulcanRTFuncs.Functions.ALen(oFunctionProgramItem.ChildrenNotAdded) != 0u )
					{
						oTopLevel.AppendChildNotAdded((LevelItem)oFunctionProgramItem);
					}
				}
			}
			finally
			{
				System.IDisposable enumVar = enumerator as System.IDisposable;
				if ( enumVar != null )
				{
					enumVar.Dispose();
				}
			}
			result = oTopLevel;
		}
		return result;
	}

	/// <summary>
	/// Asks the current flat window to save first, even when the layout does not change. Returns
	/// true on every path. An unknown symbol changes no pane but is still stored as the current
	/// layout.
	/// </summary>
	public virtual bool _SetEditLayout(__Symbol symType)
	{
		//LOGIC bool FunctionProgramTopWindow:_SetEditLayout(Symbol symType)
		if ( (! VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oFlatWindow)) ))
		{
			oFlatWindow._QuerySave();
		}
		// Returns early after the save, so re-selecting the same layout does not reset pane 2.
		if ( (__Usual)symType == symCurrentEditLayout )
		{
			return true;
		}
		// This test is not chained to the next one, but symType can match only one value, so at
		// most one branch runs.
		if ( symType == (__Symbol)"SINLGEELEMENT" )
		{
			if ( VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oEditWin)) )
			{
				oEditWin = new FunctionProgramElementFlatWindow(this, oProject);
			}
			oFlatWindow = oEditWin;
			SetPaneClient(oEditWin, 2);
		}
		if ( symType == (__Symbol)"MULTIPLEELEMENT" )
		{
			if ( VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oFunctionProgramWin)) )
			{
				oFunctionProgramWin = new FunctionProgramWindow(this, oProject);
			}
			oFlatWindow = oFunctionProgramWin;
			SetPaneClient(oFunctionProgramWin, 2);
		}
		else if ( symType == (__Symbol)"INFO" )
		{
			if ( VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oInfoWin)) )
			{
				oInfoWin = new FunctionProgramInfoWindow(this, oProject);
			}
			// The info pane has no flat window, so later _QuerySave calls are skipped while it is
			// shown.
			oFlatWindow = null;
			SetPaneClient(oInfoWin, 2);
		}
		symCurrentEditLayout = __Usual.op_Implicit(symType);
		return true;
	}

	/// <summary>
	/// With lLeft set, the tree sits to the left in a 2×1 layout; otherwise it sits above in a 1×2
	/// layout. When asked, the choice is read from the registry, and the final choice is always
	/// written back. Window drawing is locked for the whole change.
	/// </summary>
	public virtual unsafe void DoShowLeft(bool lLeft, bool lReadFromRegistry)
	{
		//void FunctionProgramTopWindow:DoShowLeft(Boolean lLeft, Boolean lReadFromRegistry)
		FabRegistry oReg = new FabRegistry(@"Software\\galteNix\\", (void*)unchecked(((long)(2147483649u))));
		// The key contains the class name, so each window class keeps its own setting.
		string cKey = @"Windows\" + VulcanRTFuncs.Functions.Symbol2String((__Symbol)VulcanRTFuncs.Functions.ClassName((object)this));
		if ( lReadFromRegistry )
		{
			// Nothing stored gives "Above", and any value other than "Left" also means above.
			lLeft = (oReg.GetString(cKey, "ShowTreeIndex", "Above") == "Left");
		}
		VulcanVOWin32APILibrary.Functions.LockWindowUpdate(Handle());
		// The pane 2 client is kept so it can be put back after Layout is replaced.
		Window oLastWin = ((Window)__Usual.ToObject(GetPaneClient(2)));
		Dimension oDim;
		if ( lLeft )
		{
			Layout = __Usual.op_Implicit(new Dimension(2, 1));
			VulcanRTFuncs.Functions.__InternalSend(ToolBar, "HideItem", new __Usual[] { (__Usual)nShowLeftMenuId });
			VulcanRTFuncs.Functions.__InternalSend(ToolBar, "ShowItem", new __Usual[] { (__Usual)nShowAboveMenuId });
			// Tree pane is 200 wide and as tall as the canvas.
			oDim = new Dimension(200, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Height"));
		}
		else
		{
			Layout = __Usual.op_Implicit(new Dimension(1, 2));
			VulcanRTFuncs.Functions.__InternalSend(ToolBar, "HideItem", new __Usual[] { (__Usual)nShowAboveMenuId });
			VulcanRTFuncs.Functions.__InternalSend(ToolBar, "ShowItem", new __Usual[] { (__Usual)nShowLeftMenuId });
			// Tree pane spans the canvas width and is 30% of its height, capped at 200. For
			// example, a height of 500 gives 150, while 900 would give 270 and is capped to 200.
			oDim = new Dimension(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Width"), VulcanRTFuncs.Functions.Min(200, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Height") * 30 / 100));
		}
		SetPaneClient(__Usual.op_Implicit(oFieldTreeWin), 1);
		if ( (! VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oLastWin)) ))
		{
			SetPaneClient(oLastWin, 2);
		}
		SetPaneSize(oDim, 1);
		oReg = new FabRegistry(@"Software\\galteNix\\", (void*)unchecked(((long)(2147483649u))));
		cKey = @"Windows\" + VulcanRTFuncs.Functions.Symbol2String((__Symbol)VulcanRTFuncs.Functions.ClassName((object)this));
		oReg.WriteString(cKey, "ShowTreeIndex", (lLeft ? "Left" : "Above"));
		VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
	}

	/// <summary>
	/// Sets a toggle button's pressed state from a boolean, so callers can mirror window state
	/// without checking it first.
	/// </summary>
	public virtual void _ClickToolbarItem(int nMenuItemId, bool lClick)
	{
		//void FunctionProgramTopWindow:_ClickToolbarItem(Int32 nMenuItemId, LOGIC lClick)
		if ( lClick )
		{
			VulcanRTFuncs.Functions.__InternalSend(ToolBar, "ClickItem", new __Usual[] { (__Usual)nMenuItemId });
		}
		else
		{
			VulcanRTFuncs.Functions.__InternalSend(ToolBar, "UnClickItem", new __Usual[] { (__Usual)nMenuItemId });
		}
	}

	/// <summary>
	/// Called from MenuCommand for Add menu entries. The element and its parents are added to the
	/// tree and marked new. LevelItemChanged then opens the element in the single-element editor,
	/// and focus finally moves to the edit window, after LevelItemChanged gave it to the tree.
	/// </summary>
	public virtual void AddGroupElementsFromLevelItem(LevelItem oLevelItem)
	{
		//void FunctionProgramTopWindow:AddGroupElementsFromLevelItem(LevelItem oLevelItem)
		if ( ! VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oLevelItem), "GROUPELEMENTCACHECONTAINERLEVEL") )
		{
			// Any other kind of item is only logged, and the tree is left unchanged.
			Library.Functions.DebugOutput("ERROR - unable to add group element from object other than GroupElementCacheContainerLevel! Got:", __Usual.op_Implicit(oLevelItem));
		}
		else
		{
			GroupElementCacheContainerLevel oGELI = (GroupElementCacheContainerLevel)oLevelItem;
			oFieldTreeWin.AddLevelItemAndParents(oGELI);
			((DBRecord)oGELI).IsNew = true;
			LevelItemChanged(oGELI);
			oEditWin.SetFocus();
		}
	}

	/// <summary>
	/// Only this element is shown in bold. The single-element editor loads it with oCurrentItem as
	/// context, the three element buttons are enabled, and the note and picture toggles are set
	/// from the editor. Storing the element in oPreviosLoadedLI lets the next Load reopen it.
	/// </summary>
	public virtual void EditGroupElementCacheLevel(GroupElementCacheContainerLevel oCL)
	{
		//void FunctionProgramTopWindow:EditGroupElementCacheLevel(GroupElementCacheContainerLevel oCL)
		oFieldTreeWin.ClearAllBold();
		oFieldTreeWin.SetStrIdBold(oCL.StrId, true, false);
		_SetEditLayout((__Symbol)"SINLGEELEMENT");
		oEditWin.EditGroupElementCacheLevel(oCL, oCurrentItem);
		VulcanRTFuncs.Functions.__InternalSend(ToolBar, "EnableItem", new __Usual[] { (__Usual)nRemoveFieldMenuId });
		VulcanRTFuncs.Functions.__InternalSend(ToolBar, "EnableItem", new __Usual[] { (__Usual)nShowNoteWinMenuId });
		VulcanRTFuncs.Functions.__InternalSend(ToolBar, "EnableItem", new __Usual[] { (__Usual)nShowPictureWinMenuId });
		_ClickToolbarItem(nShowNoteWinMenuId, oEditWin.NoteWindowIsShown);
		_ClickToolbarItem(nShowPictureWinMenuId, oEditWin.PictureWindowIsShown);
		oPreviosLoadedLI = oCL;
	}

	/// <summary>
	/// Does nothing until an item has been loaded. The report id and extra options come from the
	/// chosen drop-down entry.
	/// </summary>
	public override void PrintReport(JrxmlReportInfo oReport)
	{
		//void FunctionProgramTopWindow:PrintReport(JrxmlReportInfo oReport)
		if ( VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oCurrentItem)) )
		{
			return ;
		}
		JrxmlReportManager oManager = (JrxmlReportManager)(object)oProject.ReportManager;
		oManager.RunReport(oReport.ReportID, oReport.ExtraOption);
	}

	/// <summary>
	/// Clears oPreviosLoadedLI first; only EditGroupElementCacheLevel sets it again, for group
	/// elements. Unsaved edits are offered for saving before the selection changes. The delete
	/// button is enabled for any selection, but note and picture only for group elements, and focus
	/// returns to the tree at the end.
	/// </summary>
	public virtual void LevelItemChanged(LevelItem oLevelItem)
	{
		//void FunctionProgramTopWindow:LevelItemChanged(LevelItem oLevelItem)
		oPreviosLoadedLI = null;
		// The item is taken to be a GUICacheContainerLevel.
		oSelectedLI = (GUICacheContainerLevel)(object)oLevelItem;
		if ( (! VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oFlatWindow)) ))
		{
			oFlatWindow._QuerySave();
		}
		VulcanRTFuncs.Functions.__InternalSend(ToolBar, "EnableItem", new __Usual[] { (__Usual)nRemoveFieldMenuId });
		if ( VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oLevelItem), "GROUPELEMENTCACHECONTAINERLEVEL") )
		{
			GroupElementCacheContainerLevel oGELI = (GroupElementCacheContainerLevel)oLevelItem;
			EditGroupElementCacheLevel(oGELI);
		}
		else
		{
			VulcanRTFuncs.Functions.__InternalSend(ToolBar, "DisableItem", new __Usual[] { (__Usual)nShowNoteWinMenuId });
			VulcanRTFuncs.Functions.__InternalSend(ToolBar, "DisableItem", new __Usual[] { (__Usual)nShowPictureWinMenuId });
			_ClickToolbarItem(nShowNoteWinMenuId, false);
			_ClickToolbarItem(nShowPictureWinMenuId, false);
		}
		oFieldTreeWin.SetFocus();
	}

	/// <summary>
	/// Only AbstractRoomLevel items are accepted. A RoomLevel uses a RoomLevelFieldDataManager, a
	/// RoomLevelTopItem a ProjectFieldDataManager, and any other kind aborts. Every return after
	/// the window is locked unlocks it and resets Pointer first. Returns true once the tree is
	/// built.
	/// </summary>
	public virtual unsafe bool Load(DBItem oItem, bool lForceReload)
	{
		//LOGIC bool FunctionProgramTopWindow:Load(DBItem oItem, Logic lForceReload)
		if ( ! VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oItem), "ABSTRACTROOMLEVEL") )
		{
			Library.Functions.DebugOutput("ERROR - unknown item to load function program with", __Usual.op_Implicit(oItem));
			return false;
		}
		// The first rejection returns before this point, so it has nothing to undo.
		Pointer = __Usual.op_Implicit(new Pointer(5));
		VulcanVOWin32APILibrary.Functions.LockWindowUpdate(Handle());
		_AddToolbar();
		// The info pane is the default and is replaced below if a previous element can be
		// reopened.
		_SetEditLayout((__Symbol)"INFO");
		oInfoWin.SetInfoText(Torvoza.Galtenix.Language.Language.GetLang("LANG_NAVIGATE_FUNCTION_PROGRAM"));
		// Only while lFirstLoad is set is the saved pane position read. It is cleared afterwards,
		// so later loads keep the current layout.
		if ( lFirstLoad )
		{
			DoShowLeft(false, true);
			lFirstLoad = false;
		}
		// Set before the tree is built; Remove, PrintReport and the log window all act on this
		// item.
		oCurrentItem = (LevelItem)(object)oItem;
		GUICacheContainerLevel oTopLevel;
		FieldDataManager oFM;
		if ( VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oItem), "ROOMLEVEL") )
		{
			oFM = new RoomLevelFieldDataManager(oProject);
		}
		else if ( VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oItem), "ROOMLEVELTOPITEM") )
		{
			oFM = new ProjectFieldDataManager(oProject);
		}
		else
		{
			Library.Functions.DebugOutput("ERROR: Unknown item in load - aborting load", __Usual.op_Implicit(oItem));
			VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
			Pointer = __Usual.op_Implicit(new Pointer(6));
			return false;
		}
		oFM.Item = oItem;
		// The filter works through a data manager bound to the item, so it can tell which elements
		// have data for it.
		OnlyWithDataFilter oDCF = new OnlyWithDataFilter(oProject, oFM);
		oTopLevel = _BuildLevelItemTreeFromCache(oProject.FunctionProgramWindowCache, oDCF, (AbstractRoomLevel)(object)oItem);
		oFieldTreeWin.ReBuildTree(oTopLevel);
		// When no flag was built at all, the info text explains that there are no settings.
		if ( (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oTopLevel.Children)) && VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oTopLevel.ChildrenNotAdded))) )
		{
			oInfoWin.SetInfoText(Torvoza.Galtenix.Language.Language.GetLang("LANG_NO_FUNCTION_PROGRAM_SETTINGS"));
		}
		// A previously edited element is looked up by its cache in the rebuilt tree and reopened
		// only if it is still there. Any other previous container reapplies its filter.
		if ( (! VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oPreviosLoadedLI))) )
		{
			if ( VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oPreviosLoadedLI), "GROUPELEMENTCACHECONTAINERLEVEL") )
			{
				GUICacheContainerLevel oPrevLI = oFieldTreeWin.GetLevelItemFromWindowCache(oPreviosLoadedLI.GUICache);
				if ( (! VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oPrevLI))) )
				{
					EditGroupElementCacheLevel((GroupElementCacheContainerLevel)oPrevLI);
					oFieldTreeWin.TreeView.EnsureVisible(__Usual.op_Implicit(VulcanRTFuncs.Functions.String2Symbol(oPrevLI.StrId)));
				}
			}
			else
			{
				SetFilterFromLevelItem(oPreviosLoadedLI);
			}
		}
		// The Add menu builds its entries from this tree.
		oAddFieldDropDownMenu.BuildAddMenuForItem = oTopLevel;
		VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
		Pointer = __Usual.op_Implicit(new Pointer(6));
		return true;
	}

	/// <summary>
	/// Only item ids above 2048 whose HyperLabel is named ADDFIELD are handled here; their Cargo
	/// holds the level item to add. Every command, these included, is then passed to the base
	/// class.
	/// </summary>
	[ClipperCallingConvention(new string[] { "oEvent" })]
	public override __Usual MenuCommand(params __Usual[] a)
	{
		__Usual result;
		__Usual oEvent = default(__Usual);
		if ( a != null && a.Length > (int) (0) )
		{
			oEvent = a[0];
		}
		if ( ((VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") > 2048) && (! VulcanRTFuncs.Functions.Empty(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel")) )) )
		{
			if ( VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel")), "NameSym") == __Usual.op_Implicit((__Symbol)"ADDFIELD") )
			{
				HyperLabelWithCargo oHL = (HyperLabelWithCargo)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel"));
				AddGroupElementsFromLevelItem((LevelItem)__Usual.ToObject(oHL.Cargo));
			}
		}
		result = base.MenuCommand(oEvent);
		return result;
	}

	/// <summary>
	/// Returns silently when the user's RoomRights is above 2. In single-element layout with a
	/// group element selected, the edit window does the removal, and on success the element leaves
	/// the tree and the info pane is shown. Any other selection needs confirmation first.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public virtual void RemoveSelectedElement(params __Usual[] a)
	{
		//void FunctionProgramTopWindow:RemoveSelectedElement()
		if ( (int)oProject.User.RoomRights > 2 )
		{
			return ;
		}
		GUICacheContainerLevel oGUI;
		if ( (symCurrentEditLayout == (__Usual)(__Symbol)"SINLGEELEMENT") && VulcanRTFuncs.Functions.IsInstanceOf((object)oSelectedLI, "GROUPELEMENTCACHECONTAINERLEVEL") )
		{
			if ( oEditWin.RemoveCurrentGroupElement() )
			{
				oGUI = (GUICacheContainerLevel)oEditWin.CurrentGroupElementCacheLevel;
				if ( (! VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oGUI))) )
				{
					oFieldTreeWin.RemoveLevelItemAndParents(oGUI);
				}
				_SetEditLayout((__Symbol)"INFO");
			}
		}
		else if ( Library.Functions.YesNoWarningBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_DELETE"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_DELETE") + " " + oSelectedLI.Label, this) )
		{
			if ( VulcanRTFuncs.Functions.IsInstanceOf((object)oSelectedLI, "GUICACHECONTAINERTOPLEVEL") )
			{
				// The loop walks a copy, so tree removals cannot shift the entries it visits. Each
				// child's data is deleted before its node is removed.
				__Array aChildren = VulcanRTFuncs.Functions.AClone(oSelectedLI.Children);
				int i, iMax ;
				iMax = checked((int)VulcanRTFuncs.Functions.ALen(aChildren));
				for ( i = 1; i <= iMax ; i++)
				{
					Remove((DynDataCache)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(aChildren.__GetElement(checked(i - 1))), "GUICache")));
					oFieldTreeWin.RemoveLevelItemAndParents((GUICacheContainerLevel)__Usual.ToObject(aChildren.__GetElement(checked(i - 1))));
				}
			}
			else
			{
				// Remove acts only on group and flag caches, while the tree node is removed in any
				// case.
				Remove(oSelectedLI.GUICache);
				oFieldTreeWin.RemoveLevelItemAndParents(oSelectedLI);
			}

		}
	}

	/// <summary>
	/// The Add menu is cleared and rebuilt each time it is about to open, so its entries follow the
	/// current tree. All other menus go straight to the base class.
	/// </summary>
	[ClipperCallingConvention(new string[] { "oME" })]
	public override __Usual MenuInit(params __Usual[] a)
	{
		__Usual result;
		__Usual oME = default(__Usual);
		if ( a != null && a.Length > (int) (0) )
		{
			oME = a[0];
		}
		if ( VulcanRTFuncs.Functions.IsInstanceOfUsual(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oME), "Menu"), "FPADDITEMDYNMENU") )
		{
			FPAddItemDynMenu oMenu = (FPAddItemDynMenu)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oME), "Menu"));
			oMenu.ClearMenu();
			oMenu.BuildMenu((__Array)null);
		}
		result = base.MenuInit(oME);
		return result;
	}

	/// <summary>
	/// Only UPDATETREELEVELITEM is handled, and its value must be a LevelItem, otherwise the event
	/// is logged. Always returns NIL.
	/// </summary>
	[ClipperCallingConvention(new string[] { "sEvent", "uValue" })]
	public override __Usual Notify(params __Usual[] a)
	{
		__Usual result;
		__Usual sEvent = default(__Usual), uValue = default(__Usual);
		if ( a != null )
		{
			if ( a.Length > 0 )
				sEvent = a[0];
			if ( a.Length > 1 )
				uValue = a[1];
		}
		if ( sEvent == (__Usual)(__Symbol)"UPDATETREELEVELITEM" )
		{
			if ( VulcanRTFuncs.Functions.IsInstanceOfUsual(uValue, "LEVELITEM") )
			{
				oFieldTreeWin.UpdateLevelItem((LevelItem)__Usual.ToObject(uValue));
			}
			else
			{
				Library.Functions.DebugOutput("ERROR - not a level item", uValue, "unable to update tree. Event:", sEvent);
			}
		}

		result = __Usual._NIL;
		return result;
	}

	/// <summary>
	/// Forwards tab navigation to the room tab window with the same control and direction.
	/// </summary>
	[ClipperCallingConvention(new string[] { "oControl", "lNext" })]
	public virtual __Usual OnTabKey(params __Usual[] a)
	{
		__Usual result;
		__Usual oControl = default(__Usual), lNext = default(__Usual);
		if ( a != null )
		{
			if ( a.Length > 0 )
				oControl = a[0];
			if ( a.Length > 1 )
				lNext = a[1];
		}
		oRoomTabWindow.OnTabKey(oControl, lNext);
		result = __Usual._NIL;
		return result;
	}

	/// <summary>
	/// Does nothing before the edit window exists. The button is updated only when the switch
	/// reports success.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public virtual void SwitchShowPicture(params __Usual[] a)
	{
		//void FunctionProgramTopWindow:SwitchShowPicture()
		if ( (! VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oEditWin)) ))
		{
			if ( oEditWin.SwitchShowPicture() )
			{
				_ClickToolbarItem(nShowPictureWinMenuId, oEditWin.PictureWindowIsShown);
			}
		}
	}

	/// <summary>
	/// Deletes the stored field data of a flag or a group for the current item, and ignores any
	/// other cache. The data manager is chosen from the item type as in Load. All rows of the flag
	/// are read; for a group, only rows with its GroupNo are deleted. For example, rows in groups
	/// 1, 3 and 3 with group 3 delete two rows. Changes are saved once at the end.
	/// </summary>
	public virtual void Remove(DynDataCache oWC)
	{
		//void FunctionProgramTopWindow:Remove(DynDataCache oWC)
		FlagCache oFlag;
		if ( VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oWC), "GROUPCACHE") )
			oFlag = ((GroupCache)(object)oWC).Flag;
		else if ( VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oWC), "FLAGCACHE") )
			oFlag = (FlagCache)(object)oWC;
		else
			return;

		FieldDataManagerWithGroupElementLimit oFM;
		if ( VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oCurrentItem), "ROOMLEVEL") )
		{
			oFM = new RoomLevelFieldDataManager(oProject);
		}
		else if ( VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oCurrentItem), "ROOMLEVELTOPITEM") )
		{
			oFM = new ProjectFieldDataManager(oProject);
		}
		else
		{
			Library.Functions.DebugOutput("ERROR: Unknown item in load - aborting load", __Usual.op_Implicit(oCurrentItem));
			return;
		}
		oFM.Item = (DBItem)oCurrentItem;
		__Array aFieldData = oFM.Get(oFlag.FlagNo);
		int i, iMax ;
		iMax = checked((int)VulcanRTFuncs.Functions.ALen(aFieldData));
		for ( i = 1; i <= iMax ; i++)
		{
			DynamicFieldData oDFD = (DynamicFieldData)__Usual.ToObject(aFieldData.__GetElement(checked(i - 1)));
			if ( VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oWC), "GROUPCACHE") && (((GroupCache)(object)oWC).GroupNo != oDFD.GroupNo) )
			{
				continue;
			}
			oDFD.Delete();
		}
		oFM.SaveOptimized();
	}

	/// <summary>
	/// Acts only in multi-element layout. With lRemoveFromFlatWindow set, the multi-element window
	/// must remove the element first, and if it fails nothing else changes. The tree node is then
	/// removed if it is found.
	/// </summary>
	public virtual void RemoveGroupElement(GroupElementCache oGEC, bool lRemoveFromFlatWindow)
	{
		//void FunctionProgramTopWindow:RemoveGroupElement(GroupElementCache oGEC, Logic lRemoveFromFlatWindow)
		if ( VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oGEC)) )
		{
			Library.Functions.DebugOutput("ERROR - unable to remove empty group element cache");
		}
		else
		{
			if ( symCurrentEditLayout == (__Usual)(__Symbol)"MULTIPLEELEMENT" )
			{
				if ( lRemoveFromFlatWindow )
				{
					if ( (! oFunctionProgramWin.RemoveGroupElement(oGEC)) )
					{
						return;
					}
				}
				GUICacheContainerLevel oGUI = oFieldTreeWin.GetLevelItemFromWindowCache(oGEC);
				if ( (! VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oGUI))) )
				{
					oFieldTreeWin.RemoveLevelItemAndParents(oGUI);
				}
			}
		}
	}

	/// <summary>
	/// Shows the multi-element window limited by the container's own cache filter. Storing the
	/// container lets Load apply the same filter again.
	/// </summary>
	public virtual void SetFilterFromLevelItem(GUICacheContainerLevel oCLI)
	{
		//void FunctionProgramTopWindow:SetFilterFromLevelItem(GUICacheContainerLevel oCLI)
		Pointer = __Usual.op_Implicit(new Pointer(5));
		oPreviosLoadedLI = oCLI;
		_SetEditLayout((__Symbol)"MULTIPLEELEMENT");
		// Tree items are addressed by their StrId as a symbol.
		oFieldTreeWin.TreeView.EnsureVisible(__Usual.op_Implicit(VulcanRTFuncs.Functions.String2Symbol(oPreviosLoadedLI.StrId)));
		oFieldTreeWin.ClearAllBold();
		oFieldTreeWin.SetStrIdBold(oPreviosLoadedLI.StrId, true, false);
		SimpleDynCacheFilter oDCF = oCLI.CacheFilter;
		oFunctionProgramWin.LoadWithFilter(oCurrentItem, true, oDCF);
		Pointer = __Usual.op_Implicit(new Pointer(6));
	}

	/// <summary>
	/// The registry is not read, so the saved choice becomes "Above".
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public virtual void ShowAbove(params __Usual[] a)
	{
		//void FunctionProgramTopWindow:ShowAbove()
		DoShowLeft(false, false);
	}

	/// <summary>
	/// Opens a log view of the function program type for the loaded item; nothing happens before a
	/// load.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public virtual void ShowFunctionProgramLogWindow(params __Usual[] a)
	{
		if ( VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oCurrentItem)) )
		{
			return ;
		}
		LogViewWindowItem oLVW = new LogViewWindowItem(__Usual.op_Implicit((object)oProject.ShellWindow), __Usual.op_Implicit((object)oProject), "ENUM_LOG_VIEW_TYPE_FUNCTION_PROGRAM", __Usual.op_Implicit((object)oCurrentItem));
		((FixedSplitWindow)oLVW).Show();
	}

	/// <summary>
	/// The registry is not read, so the saved choice becomes "Left".
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public virtual void ShowLeft(params __Usual[] a)
	{
		//void FunctionProgramTopWindow:ShowLeft()
		DoShowLeft(true, false);
	}

	/// <summary>
	/// The button changes only when the tree reports that it switched.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public virtual void SwitchExpandTree(params __Usual[] a)
	{
		//void FunctionProgramTopWindow:SwitchExpandTree()
		if ( oFieldTreeWin.SwhichExpandTree() )
		{
			_ClickToolbarItem(nShowTreeExpandedMenuId, oFieldTreeWin.TreeIsExpanded);
		}
	}

	/// <summary>
	/// Does nothing before the edit window exists. The button is updated only when the switch
	/// reports success.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public virtual void SwitchShowNote(params __Usual[] a)
	{
		//void FunctionProgramTopWindow:SwitchShowNote()
		if ( (! VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oEditWin)) ))
		{
			if ( oEditWin.SwitchShowNote() )
			{
				_ClickToolbarItem(nShowNoteWinMenuId, oEditWin.NoteWindowIsShown);
			}
		}
	}

	/// <summary>
	/// Comparison block for AScanBinExact over notes. It returns 1 when the searched number sorts
	/// after the note's CacheElementNo, -1 when it sorts before, and 0 on a match.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	private sealed class CacheElementNoBlock : Codeblock
	{
		private string cGEFullNo;

		/// <summary>
		/// Declared with one parameter, the note under test.
		/// </summary>
		internal CacheElementNoBlock(string cNo) : base(1)
		{
			cGEFullNo = cNo;
		}

		public override __Usual Eval(params __Usual[] a)
		{
			// The note is read only through its CacheElementNo instance variable.
			__Usual oNote = Codeblock._BlockArg(a, 0);
			__Usual uNoteNo = VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oNote), "CacheElementNo");
			if ( (__Usual)cGEFullNo > uNoteNo )
			{
				return 1;
			}
			if ( (__Usual)cGEFullNo < uNoteNo )
			{
				return -1;
			}
			return 0;
		}
	}

	//members
	protected  FPFieldTreeSelectorWin oFieldTreeWin;
	/// <summary>
	/// Single-element editor, created by _SetEditLayout on first use.
	/// </summary>
	protected  FunctionProgramElementFlatWindow oEditWin;
	/// <summary>
	/// Multi-element window, created by _SetEditLayout on first use.
	/// </summary>
	protected  FunctionProgramWindow oFunctionProgramWin;
	/// <summary>
	/// Info pane, created on first use; Load sets its text.
	/// </summary>
	protected  FunctionProgramInfoWindow oInfoWin;
	/// <summary>
	/// Receives tab key events forwarded by OnTabKey.
	/// </summary>
	protected  RoomViewTabWindow oRoomTabWindow;
	/// <summary>
	/// Add drop-down menu; Load gives it the current tree.
	/// </summary>
	protected  FPAddItemDynMenu oAddFieldDropDownMenu ;
	/// <summary>
	/// Toolbar ids stay 0 until _AddToolbar assigns them.
	/// </summary>
	protected  Int32 nRemoveFieldMenuId = 0;
	protected  Int32 nShowAboveMenuId = 0;
	protected  Int32 nShowLeftMenuId = 0;
	protected  Int32 nShowTreeExpandedMenuId = 0;
	protected  Int32 nShowNoteWinMenuId = 0;
	protected  Int32 nShowPictureWinMenuId = 0;
	/// <summary>
	/// The last element edited or filter applied, used by Load to restore the view.
	/// LevelItemChanged clears it.
	/// </summary>
	protected  GUICacheContainerLevel oPreviosLoadedLI;
	/// <summary>
	/// Current tree selection, set by LevelItemChanged; RemoveSelectedElement acts on it.
	/// </summary>
	protected  GUICacheContainerLevel oSelectedLI;
	/// <summary>
	/// While set, Load restores the saved pane position.
	/// </summary>
	protected  bool lFirstLoad;
	/// <summary>
	/// Holds the last symbol passed to _SetEditLayout, or NIL before the first call.
	/// </summary>
	protected  __Usual symCurrentEditLayout;
}
