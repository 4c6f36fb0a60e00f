/*
 * A tree of article levels that extends the level-item tree with article actions: assigning tender
 * groups, moving articles between levels after confirmation, IFC export and sync of the selected
 * article level, and a view-filter dialog. ShowIFCLevels adds a separate branch, filled from a
 * query on the project's EDM model, and HideIFCLevels removes it again. MenuInit adds context-menu
 * entries depending on whether an article level is selected and whether IFC levels are shown.
 * Selecting a node whose value is not a LevelItem (the IFC branch) is reported to the owner as
 * IFCLEVELCHANGED instead of going to the base handler. Owner notifications are sent only if the
 * owner has the matching method.
 */
#region Using
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Vulcan;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Library;
using Torvoza.Galtenix.Language;
using Vulcan.VO;
using soltaDex;
using Torvoza.Galtenix.ProjectLibrary.IFC;
#endregion

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ArticleLevelTreeWindow : Vo.ProjectLibrary.AbstractLevelItemTreeWindow
{
	public ArticleLevelTreeWindow(params Vulcan.__Usual[] args) : base(args) { }

	/// <summary>
	/// This field is set only through the write-only ViewWindow property. While it is empty,
	/// TreeViewFocusChanged does nothing.
	/// </summary>
	protected AbstractViewWindow oViewWindow;

	[Vulcan.Internal.ClipperCallingConvention(new string[]{})]
	public virtual void AssignTenderGroup(params __Usual[] a)
	{
		ArticleManager oAM = ((ArticleManager) (object)oProject.ArticleManager);
		int nID = GetSelectedLevelID();
		// An ID of 0 means no level is selected, so nothing is assigned.
		if (nID != 0)
		{
			oAM.AssignTenderGroupToArticleLevel(nID);
		}
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[]{})]
	public override void DeleteLevel(params __Usual[] a)
	{
		// Deletion goes to the base only when the user's EquipmentRights equals 1. Otherwise the
		// call does nothing.
		if ((int)oProject.User.EquipmentRights == 1)
		{
			base.DeleteLevel();
		}
	}

	public override bool DoMove(__Array aObjects, LevelItem oToLevelItem)
	{
		ArticleManager oAM = ((ArticleManager) (object)oProject.ArticleManager);
		int nToLevelID;
		Article oA;
		uint i, length;
		bool bRet = false;
		// Only drops onto an ArticleLevel are handled. Any other target returns false.
		if (__Usual.ToObject(__Usual.op_Implicit(oToLevelItem)) is ArticleLevel)
		{
			nToLevelID = oToLevelItem.ID;
			// A non-positive target ID or a declined confirmation leaves the result false and
			// moves nothing.
			if (nToLevelID > 0 && Functions.YesNoBox(Language.GetLang("LANG_MOVE_ARTICLE"), Language.GetLang("LANG_CONFIRM_MOVE_ARTICLE"), this))
			{
				length = VulcanRTFuncs.Functions.ALen(aObjects);
				// The loop counts from 1, but __GetElement is 0-based, so three objects are read
				// at indexes 0, 1 and 2.
				for (i = 1; i <= length; i++)
				{
					object oObject = __Usual.ToObject(aObjects.__GetElement((int) i - 1));
					if (!(oObject is Article))
					{
						continue;
					}
					oA = ((Article) oObject);
					// Articles already in the target level are skipped, as are elements that are
					// not articles.
					if (oA.ArticleFuncLevel == nToLevelID)
					{
						continue;
					}
					oAM.MoveArticle(oA.ID, nToLevelID);
				}
				// The result is true once the user confirms, even if every element was skipped.
				bRet = true;
			}
		}
		return bRet;
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[]{})]
	public override void HideIFCLevels(params __Usual[] a)
	{
		// This removes the IFC branch root added by ShowIFCLevels before the base hides the
		// remaining levels.
		oTreeView.DeleteItem(new __Usual[]{new __Symbol("IFC_ARTICLES_IN_IFC_ALL")});
		base.HideIFCLevels();
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[]{})]
	public virtual void IfcExport(params __Usual[] a)
	{
		SaveAsDialog oSAD;
		IfcArticleWriter oIfcWr;
		ArticleLevel oAL;
		LevelItem oLI = GetSelectedLevelItem();
		if (!(oLI is ArticleLevel))
		{
			return;
		}
		oAL = ((ArticleLevel) oLI);
		oSAD = new SaveAsDialog(new __Usual[]{__Usual.op_Implicit(this), ""});
		oSAD.DefExt = "IFC";
		// There are two filter patterns. When FilterIndex is anything other than 1, true is passed
		// as the third argument to ExportLevel.
		oSAD.SetFilter(new __Usual[]{
					new __Array(new __Usual[]{"*.ifc", "*.XML;*.IFCXML"}),
					new __Array(new __Usual[]{"IFC STEP P21", "IFC XML", "IFC XML"}),
					1
				});
		if (__Usual.ToLogic(oSAD.Show()))
		{
			Pointer = new Vulcan.VO.Pointer(new __Usual[]{5});
			oIfcWr = new IfcArticleWriter(oProject);
			oIfcWr.ExportLevel(oAL, oSAD.FileName, oSAD.FilterIndex != 1);
			Pointer = new Vulcan.VO.Pointer(new __Usual[]{6});
		}
	}

	public virtual void PrintReport()
	{
		JrxmlReportManager oRepMan = ((JrxmlReportManager) (object)oProject.ReportManager);
		oRepMan.RunReportShowDialog(9);
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[]{})]
	public override void IfcSync(params __Usual[] a)
	{
		IfcArticleWriter oIfcWr;
		ArticleLevel oAL;
		LevelItem oLI = GetSelectedLevelItem();
		if (!(oLI is ArticleLevel))
		{
			return;
		}
		oAL = ((ArticleLevel) oLI);
		oIfcWr = new IfcArticleWriter(oProject);
		// After the sync, the owner receives the level, NIL and the selected tree item, if it has
		// LEVELITEMCHANGED.
		oIfcWr.IfcSyncLevel(oAL);
		if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(Owner), "LEVELITEMCHANGED"))
		{
			VulcanRTFuncs.Functions.Send(new __Usual[]{Owner, new __Symbol("LEVELITEMCHANGED"), __Usual.op_Implicit(oAL), __Usual.op_Implicit((object) null), GetSelectedItem()});
		}
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[]{"oME"})]
	public override __Usual MenuInit(params __Usual[] a)
	{
		// Clipper-style argument unpacking: a missing first argument becomes NIL.
		__Usual oME = a != null && a.Length > 0 ? a[0] : __Usual._NIL;
		base.MenuInit(oME);
		// Extra entries are added only when the event's Menu is a DynamicMenu. -1 and 1210 are
		// always appended. 1310 is added for article levels, and 1306 only for article levels
		// while IFC levels are shown.
		if (__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oME), "Menu")) is DynamicMenu)
		{
			DynamicMenu oMenu = ((DynamicMenu)(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oME), "Menu"))));
			LevelItem oLI = GetSelectedLevelItem();
			oMenu.AppendItem(new __Usual[]{-1});
			oMenu.AppendItem(new __Usual[]{1210});
			oMenu.EnableItem(new __Usual[]{1210});
			if (__Usual.ToObject(__Usual.op_Implicit(oLI)) is ArticleLevel)
			{
				oMenu.AppendItem(new __Usual[]{1310});
				oMenu.EnableItem(new __Usual[]{1310});
				if (lShowIfcLevels)
				{
					oMenu.AppendItem(new __Usual[]{1306});
					oMenu.EnableItem(new __Usual[]{1306});
				}
			}
			// While IFC levels are shown, 1351 is added and 1210 is checked.
			if (lShowIfcLevels)
			{
				oMenu.AppendItem(new __Usual[]{1351});
				oMenu.EnableItem(new __Usual[]{1351});
				oMenu.CheckItem(new __Usual[]{1210});
			}
			if (__Usual.ToObject(__Usual.op_Implicit(oLI)) is ArticleLevel)
			{
				// The view-filter entry is added last, only for article levels. It invokes
				// SetViewFilter below.
				oMenu.Add(Language.GetLang("LANG_VIEW_FILTER"), new __Symbol("SETVIEWFILTER"), 1, true, 1);
			}
		}
		return __Usual._NIL;
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[]{})]
	public override void RenameLevel(params __Usual[] a)
	{
		// Cancelling stops before the base rename. After a rename, the owner gets
		// LEVELSELECTIONCHANGED with the current level ID.
		if (!Functions.OkCancelBox(Language.GetLang("LANG_RENAME_LEVEL"), Language.GetLang("LANG_CONFIRM_RENAME_ARTICLE_LEVEL"), this))
		{
			return;
		}
		base.RenameLevel();
		if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(Owner), "LEVELSELECTIONCHANGED"))
		{
			VulcanRTFuncs.Functions.Send(new __Usual[]{Owner, new __Symbol("LEVELSELECTIONCHANGED"), GetSelectedLevelID()});
		}
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[]{})]
	public virtual void SetViewFilter(params __Usual[] a)
	{
		// The list starts with one empty entry, so the combo box's first choice is empty and the
		// view types follow it.
		__Array sArr = new __Array(new __Usual[]{""});
		ArticleManager oAM;
		List<string> sTypes;
		DynamicGUIDrawer oDrawer;
		DynamicDrawerDBRecordDialog oDDR;
		GUIElementDBItemContainer oGUICont;
		GUIElementComboBox oGUIelCmbBx;
		int i;
		oAM = ((ArticleManager) (object)oProject.ArticleManager);
		sTypes = oAM.ArticleViewFilterManager.GetAllViewTypes();
		// A null or empty type list means no dialog is shown.
		if (sTypes != null && sTypes.Count > 0)
		{
			for (i = 0; i <= sTypes.Count - 1; i++)
			{
				VulcanRTFuncs.Functions.AAdd(sArr, sTypes[i]);
			}
			oDrawer = new DynamicGUIDrawer();
			oGUICont = new GUIElementDBItemContainer();
			oGUIelCmbBx = new GUIElementComboBox(new __Usual[]{sArr});
			// The combo box's TEXTVALUE is bound to VIEWTYPE of the record container. The dialog
			// edits the selected level item.
			oDrawer.Add(new __Usual[]{Language.GetLang("LANG_VIEW_FILTER"), 
								oGUICont.bind(new __Usual[]{Vulcan.__Usual.op_Implicit(oGUIelCmbBx), new __Symbol("TEXTVALUE"), new __Symbol("VIEWTYPE")})
							});
			oDDR = new DynamicDrawerDBRecordDialog(new __Usual[]{__Usual.op_Implicit(this), Vulcan.__Usual.op_Implicit(oDrawer), __Usual.op_Implicit(oGUICont), Vulcan.__Usual.op_Implicit(GetSelectedLevelItem()), Language.GetLang("LANG_VIEW_FILTER")});
			// Listeners are notified only when Show(3) returns 1.
			if (oDDR.Show(3) == 1)
			{
				oAM.ArticleViewFilterManager.NotifyViewFilterSet();
			}
		}
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[]{})]
	public override void ShowIFCLevels(params __Usual[] a)
	{
		TreeViewItem oTVI;
		EDMIConnection oEDM;
		soltaDex.edmiCOM.QueryResult oRes;
		uint j, endIdx;
		string sClass = "";
		IfcConfiguration oIfcC;
		IfcConfigurationAttribute oIfcA;
		// The method returns when the project has no EDM or when IFC levels are already shown. For
		// example, with an EDM set and lShowIfcLevels false, it continues.
		if ((!(VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oProject.EDM))) ? lShowIfcLevels : true))
		{
			return;
		}
		// create ifc root articles-item and add to main treeview
		oTVI = new TreeViewItem(new __Usual[]{new __Symbol("IFC_ARTICLES_IN_IFC_ALL"), Language.GetLang("LANG_ARTICLES_IN_BIM")});
		oTVI.Bold = true;
		oTreeView.AddItem(new __Usual[]{new __Symbol("ROOT"), oTVI});
		// find all articles in model
		oEDM = oProject.EDM;
		oIfcC = oEDM.Configuration;
		// If the configuration has a BIMID attribute on IfcElementType, IfcTypeProduct objects are
		// queried; otherwise IfcElement objects are.
		oIfcA = oIfcC.GetAttribute("IfcElementType", "BIMID");
		if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oIfcA)))
		{
			sClass = "IfcTypeProduct";
		}
		else
		{
			sClass = "IfcElement";
		}
		oRes = oEDM.ExecuteQuerySimple("galtenix", "GetTypeObjects", new __Array(new __Usual[]{sClass}), false);
		// On query failure or zero rows, the root item stays in the tree without children, and
		// base.ShowIFCLevels is not called.
		if (!oEDM.Success() || oRes.NumberOfRows == 0)
		{
			return;
		}
		// Zero rows have already returned above, so subtracting 1 cannot drop below zero.
		endIdx = Convert.ToUInt32(oRes.NumberOfRows - 1);
		for (j = 0; j <= endIdx; j++)
		{
			// Rows with an empty first column are skipped. The label is the first cell plus the
			// trimmed second cell, so "Wall" and " 12 " give "Wall (12)". Value keeps the raw
			// text, so selecting the node is routed as an IFC level.
			if (!VulcanRTFuncs.Functions.Empty(oRes.CellText(j, 0)))
			{
				oTVI = new TreeViewItem(new __Usual[]{VulcanRTFuncs.Functions.String2Symbol(oRes.CellText(j, 0)), oRes.CellText(j, 0)
								+ " (" + VulcanRTFuncs.Functions.AllTrim(oRes.CellText(j, 1)) + ")"
							});
				oTVI.Value = oRes.CellText(j, 0);
				oTreeView.AddItem(new __Usual[]{new __Symbol("IFC_ARTICLES_IN_IFC_ALL"), oTVI});
			}
		}
		oTreeView.Expand(new __Usual[]{new __Symbol("IFC_ARTICLES_IN_IFC_ALL")});
		base.ShowIFCLevels();
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[]{"oTreeView", "oFocusChangeEvent"})]
	public virtual __Usual TreeViewFocusChanged(params __Usual[] a)
	{
		__Usual uTreeView = a != null && a.Length > 0 ? a[0] : __Usual._NIL;
		__Usual uChanged = a != null && a.Length > 1 ? a[1] : __Usual._NIL;
		// Both the event and oViewWindow must be non-empty before GotFocus is read.
		if ((!(VulcanRTFuncs.Functions.Empty(uChanged)) ? (!(VulcanRTFuncs.Functions.Empty(oViewWindow)) ? 1 : 0) : 0) != 0)
		{
			if (__Usual.ToLogic(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(uChanged), "GotFocus")))
			{
				oViewWindow.TreeWindowGotFocus();
			}
		}
		return __Usual._NIL;
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[]{"oTreeViewSelectionEvent"})]
	public override __Usual TreeViewSelectionChanged(params __Usual[] a)
	{
		__Usual uSelectionEvent = a != null && a.Length > 0 ? a[0] : __Usual._NIL;
		TreeViewItem oTVI = ((TreeViewItem) __Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(uSelectionEvent), "NewTreeViewItem")));
		// A node whose value is not a LevelItem bypasses the base handler. The owner gets
		// IFCLEVELCHANGED with the node's symbol and its value as a string.
		if (!(__Usual.ToObject(oTVI.Value) is LevelItem))
		{
			if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(Owner), "IFCLEVELCHANGED"))
			{
				VulcanRTFuncs.Functions.Send(new __Usual[]{Owner, new __Symbol("IFCLEVELCHANGED"), oTVI.NameSym, VulcanRTFuncs.Functions.AsString(oTVI.Value)});
			}
			return __Usual._NIL;
		}
		return base.TreeViewSelectionChanged(new __Usual[]{uSelectionEvent});
	}

	public virtual AbstractViewWindow ViewWindow
	{
		set { oViewWindow = value; }
	}
}
