/*
 * Drives the article level tree. It limits level deletion to users with equipment write rights,
 * assigns tender groups to the selected level, and moves dropped articles into a level after the
 * user confirms. It also adds a view-filter entry to the context menu for article levels and opens
 * a combo-box dialog that sets that filter. Focus events reach the parent view window only after
 * the ViewWindow setter has run; until then they are ignored. Most actions go through the
 * project's ArticleManager, which is cast from the project on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vo.ProjectLibrary;
using Languages;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

public class ArticleLevelTreeWindow : AbstractLevelItemTreeWindow {
	protected AbstractViewWindow oViewWindow;
	[ClipperCallingConvention(new string[] { })]
	public override void AssignTenderGroup(params __Usual[] a) {
		Int32 oAssignTenderGroupVariable;
		ArticleManager oArticleManager = (ArticleManager)oProject.ArticleManager;
		// the selected level is not DBObject, so must use GetSelectedLevelID:
		oAssignTenderGroupVariable = this.GetSelectedLevelID();
		// Zero is treated as no level selected, so no tender group is assigned.
		if (0 != oAssignTenderGroupVariable) {
			oArticleManager.AssignTenderGroupToArticleLevel(oAssignTenderGroupVariable);
		}
	}
	[ClipperCallingConvention(new string[] { })]
	public override void DeleteLevel(params __Usual[] a) {
		// Only users with write equipment rights reach the base delete; for anyone else the call
		// returns without doing anything.
		if (Domain.PermissionLevel.Write == oProject.User.EquipmentRights) {
			base.DeleteLevel();
		}
	}
	// get notification when user has chosen filter from the custom view filter:
	[ClipperCallingConvention(new string[] { })]
	public override void SetViewFilter(params __Usual[] a) {
		// The combo list starts with one empty-string entry ahead of the view types, so with view
		// types A and B it holds "", A, B.
		__Usual[] empty = new __Usual[1] { "" };
		__Array arViewTypes = new __Array(empty);
		ArticleManager oArticleManager = null;
		// file list of view types
		oArticleManager = (ArticleManager)oProject.ArticleManager;
		List<string> thisViewTypes = oArticleManager.ArticleViewFilterManager.GetAllViewTypes();
		// When the view type list is null or empty, no dialog is shown at all.
		if (!(thisViewTypes == null)  &&(thisViewTypes.Count > 0)) {
			for (Int32 thisViewType = 0; thisViewType <= thisViewTypes.Count - 1; thisViewType += 1) {
				VulcanRTFuncs.Functions.AAdd(arViewTypes, thisViewTypes[thisViewType]);
			}
			
			DynamicGUIDrawer oDynamicGUIDrawer = new DynamicGUIDrawer();
			GUIElementDBItemContainer oColumn = new GUIElementDBItemContainer();
			GUIElementComboBox oViewFilter = new GUIElementComboBox(arViewTypes);
			// Binds the combo's text value to the VIEWTYPE column of the selected level item,
			// under the localized view-filter label; the dialog edits that record.
			oDynamicGUIDrawer.Add(
			new __Usual[] {
			Language.GetLang("LANG_VIEW_FILTER"), 
			oColumn.bind( oViewFilter, new __Symbol("TEXTVALUE"), new __Symbol("VIEWTYPE"))});
			DynamicDrawerDBRecordDialog oDlg = new DynamicDrawerDBRecordDialog(
			this, 
			oDynamicGUIDrawer, 
			oColumn, 
			this.GetSelectedLevelItem(), 
			Language.GetLang("LANG_VIEW_FILTER"));
			// Only a result of 1 from the dialog triggers the filter-set notification; other
			// outcomes leave listeners uninformed.
			if (oDlg.Show(3) == 1) {
				oArticleManager.ArticleViewFilterManager.NotifyViewFilterSet();
			}
		}
		return;
	}
	// called by foreign window with objects to move
	public override Boolean DoMove(__Array aObjects, LevelItem oToLevelItem) {
		Boolean fRetval;
		ArticleManager oArticleManager = (ArticleManager)oProject.ArticleManager;
		Int32 lID;
		Article oArticle;
		UInt32 i;
		UInt32 nElements;
		Boolean lResult = false;
		// Drops are accepted only on an article level with a positive ID; any other target, or a
		// declined confirmation, returns false.
		if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oToLevelItem, "ARTICLELEVEL")) {
			// check drop type
			lID = ((DBRecord)oToLevelItem).ID;
			// did we drop on to a valid level?
			if (lID > 0) {
				if (Library.Functions.YesNoBox( Language.GetLang("LANG_MOVE_ARTICLE"), Language.GetLang("LANG_CONFIRM_MOVE_ARTICLE"), this)) {
					nElements = VulcanRTFuncs.Functions.ALen(aObjects);
					// The loop index runs 1..nElements and each element is read at i-1; elements
					// that are not articles are skipped.
					for (i = 1; i <= nElements; i += 1) {
						if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(aObjects.__GetElement((Int32)i - 1), "ARTICLE")) {
							continue;
						}
						oArticle = (Article)__Usual.ToObject(aObjects.__GetElement((Int32)i - 1));
						// if not in this level then move it
						if (oArticle.ArticleFuncLevel != lID) {
							oArticleManager.MoveArticle(((DBRecord)oArticle).ID, lID);
						}
					}
					// True is returned once the user confirms, even if none of the elements was an
					// article.
					lResult = true;
				}
			}
		}
		fRetval = lResult;
		return fRetval;
	}
	
	[ClipperCallingConvention(new string[] { "oME" })]
	public override __Usual MenuInit(params __Usual[] a) {
		__Usual oME = default(__Usual);
		if (a != null && a.Length > 0) {
			oME = a[0];
		}

		__Usual v;
		// The base menu entries come first. AppendItem(-1) is called next, and when the selected
		// item is an article level, an entry that sends SETVIEWFILTER is added.
		base.MenuInit(oME);
		// Only menus that are DynamicMenu instances get the extra entries.
		if (VulcanRTFuncs.Functions.IsInstanceOfUsual(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oME), "Menu"), "DYNAMICMENU")) {
			DynamicMenu oM = (DynamicMenu)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oME), "Menu"));
			LevelItem oLI = this.GetSelectedLevelItem();
			((_Menu)oM).AppendItem(-1);
			
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oLI, "ARTICLELEVEL")) {
				((_Menu)oM).Add(Language.GetLang("LANG_VIEW_FILTER"), new __Symbol("SETVIEWFILTER"), 1, true, (Int32)1);
			}

		}
		v = __Usual._NIL;
		return v;
	}
	[ClipperCallingConvention(new string[] { })]
	public override void RenameLevel(params __Usual[] a) {
		// After a confirmed rename, the owner is sent the current level ID through
		// LEVELSELECTIONCHANGED, but only if it has that method.
		if (Library.Functions.OkCancelBox(Language.GetLang("LANG_RENAME_LEVEL"), Language.GetLang("LANG_CONFIRM_RENAME_ARTICLE_LEVEL"), this)) {
			base.RenameLevel();
			if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "LEVELSELECTIONCHANGED")) {
				VulcanRTFuncs.Functions.Send(this.Owner, new __Symbol("LEVELSELECTIONCHANGED"), this.GetSelectedLevelID());
			}
		}
	}
	public override void PrintReport() {
		JrxmlReportManager oJrxmlReportManager = (JrxmlReportManager)oProject.ReportManager;
		oJrxmlReportManager.RunReportShowDialog(9);
	}
	[ClipperCallingConvention(new string[] { "oTreeView", "oFocusChangeEvent" })]
	public override __Usual TreeViewFocusChanged(params __Usual[] a) {
		__Usual oTreeView = default(__Usual);
		__Usual oFocusChangeEvent = default(__Usual);
		if (a != null && a.Length > 0) {
			oTreeView = a[0];
			if (a.Length > 1) {
				oFocusChangeEvent = a[1];
			}
		}

		__Usual v;
		// Both the event and the view window must be non-empty, so focus gains are not forwarded
		// until the ViewWindow setter has run.
		if (!(VulcanRTFuncs.Functions.Empty(oFocusChangeEvent)) && !(VulcanRTFuncs.Functions.Empty(oViewWindow))) {
			if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oFocusChangeEvent), "GotFocus")) {
				oViewWindow.TreeWindowGotFocus();
			}
		}
		v = __Usual._NIL;
		return v;
	}
	[ClipperCallingConvention(new string[] { "oTreeViewSelectionEvent" })]
	public override __Usual TreeViewSelectionChanged(params __Usual[] a) {
		__Usual oTreeViewSelectionEvent = default(__Usual);
		if (a != null && a.Length > 0) {
			oTreeViewSelectionEvent = a[0];
		}

		__Usual v;
		TreeViewItem oNewItem = (TreeViewItem)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oTreeViewSelectionEvent), "NewTreeViewItem"));
		// A selection whose item value is not a LevelItem stops here and never reaches the base
		// handler.
		if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(oNewItem.Value, "LEVELITEM")) {
			v = __Usual._NIL;
		} else {
			v = base.TreeViewSelectionChanged(oTreeViewSelectionEvent);
		}
		return v;
	}
	// aggregated part: set the reference to parent window
	public override AbstractViewWindow ViewWindow{
		set {
			oViewWindow = value;
		}
	}

}
