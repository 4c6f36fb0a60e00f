/*
 * Shows an offer's offered articles in a list window, reading the offer from oItem. Commands run
 * on the selected row or rows: open, open the specification or the tender article, or create an
 * alternative. Articles are added from tender article occurrences picked in a dialog, or imported
 * from Excel files dropped on the window. A context submenu toggles a tender subgroup filter,
 * which reloads the list and notifies the owner's owner. lUseInDialog turns off opening, the
 * context menu and drag-and-drop.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanVOGUIClasses;
using VulcanVOSystemClasses;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Library;
using VulcanRTFuncs;
using Languages;
using Domain;
using Offer = Torvoza.Galtenix.Classes.Offer;
using Tender = Torvoza.Galtenix.Classes.Tender;
using Vo.Library;
using RTFuncs = VulcanRTFuncs.Functions;
using PurchaseArticleOccurrenceWindow = Torvoza.Galtenix.PurchaseArticleOccurrenceWindow;
using OfferedArticleDetailViewWindowStarter = Torvoza.Galtenix.OfferedArticleDetailViewWindowStarter;
using OfferedArticleSpesificationWindowStarter = Torvoza.Galtenix.OfferedArticleSpesificationWindowStarter;

[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class OfferedArticleListWindow : PurchaseArticleOccurrenceWindow
{
	/// <summary>
	/// BoxYesNo is passed as the TextBox style in Drop, and BoxResultYes is compared with that
	/// box's Show result.
	/// </summary>
	private const int BoxYesNo = 4;
	private const int BoxResultYes = 6;
	/// <summary>
	/// When true, DoOpen does nothing, and the constructor adds no context menu and no
	/// drag-and-drop.
	/// </summary>
	protected bool lUseInDialog = false;
	[ClipperCallingConvention(new string[] { })]
	public virtual void AddMenuCommand(params __Usual[] a)
	{
		Offer oOffer;
		OfferChooseOccurrencesDialog oChooseOccDialog;
		__Array aOccurrences;
		TenderArticle oArticle;
		OfferedArticle oOfferdArticle;
		oOffer = (Offer) this.oItem;
		// An unapproved offer needs the user's confirmation; declining leaves the method before
		// the occurrence dialog opens.
		if ( ! oOffer.Approved)
		{
			if ( ! Library.Functions.YesNoBox(Language.GetLang("LANG_OFFER_NOT_APPROVED"), Language.GetLang("LANG_APPROV_OFFFER"), this))
			{
				return;
			}
		}
		oChooseOccDialog = new OfferChooseOccurrencesDialog(__Usual.op_Implicit(this), Vulcan.__Usual.op_Implicit(this.oProject), Vulcan.__Usual.op_Implicit(oItem));
		oChooseOccDialog.Show(3);
		// A Result of 1U counts as confirmation; any other result adds nothing and skips the
		// reload.
		if (oChooseOccDialog.Result == 1U)
		{
			aOccurrences = (__Array) oChooseOccDialog.Occurrences;
			// The loop counts from 1 to ALen, but __GetElement is zero-based, so i - 1 is used.
			// With 3 occurrences it reads elements 0, 1 and 2 and sets Position to 1, 2 and 3.
			uint lTo = RTFuncs.ALen(aOccurrences);
			ProgressBarDialog oDialog = new ProgressBarDialog(__Usual.op_Implicit(this));
			// The range ends at lTo, so the bar is full once the last article is saved.
			oDialog.Range = new Vulcan.VO.Range(0, lTo);
			oDialog.Caption = Language.GetLang("LANG_ADDING");
			oDialog.Show(3);
			// ApplicationExec is called here and after each save so the progress dialog can update
			// while the loop runs.
			VulcanVOGUIClasses.Functions.ApplicationExec(1);
			for (uint i = 1; i <= lTo; ++i)
			{
				oArticle = (TenderArticle) __Usual.ToObject(aOccurrences.__GetElement((int) i - 1));
				oDialog.AppendProgress(oArticle.Name);
				// Each chosen tender article becomes a new OfferedArticle with id 0, linked to the
				// project and offer, and is saved at once.
				oOfferdArticle = new OfferedArticle(0, oProject, oOffer, oArticle);
				oOfferdArticle.Save();
				oDialog.Position = (int) i;
				VulcanVOGUIClasses.Functions.ApplicationExec(1);
			}
			// The list reloads once, after all saves, before the progress dialog closes.
			Load(oItem, true);
			oDialog.EndDialog((__Usual) 1);
		}
	}
	/// <summary>
	/// Opens the detail view unless the item is empty or the window is in dialog mode.
	/// DoOpenMenuCommand, Properties and AddAlternativeOfferedArticle all route through here.
	/// </summary>
	public override void DoOpen(Torvoza.Galtenix.Classes.DBRecord oItem)
	{
		if (RTFuncs.Empty(__Usual.op_Implicit(oItem)) || this.lUseInDialog)
		{
		}
		else
		{
			(new OfferedArticleDetailViewWindowStarter()).Start(oProject, oItem, this);
		}
	}
	/// <summary>
	/// An alternative can only be made from an article that is not itself an alternative, meaning
	/// its AlternativeToId is empty. The confirmation text ends with the tender article number; the
	/// new article is added to the list and opened.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public virtual void AddAlternativeOfferedArticle(params __Usual[] a)
	{
		DBItem oItem = (DBItem) this.GetSelectedDBRecord();
		if (RTFuncs.Empty(__Usual.op_Implicit(oItem)))
		{
			
		}
		else
		{
			OfferedArticle oOffArticle = (OfferedArticle) oItem;
			if (! RTFuncs.Empty(oOffArticle.AlternativeToId))
			{
				Library.Functions.InformationBox("", Language.GetLang("LANG_UNABLE_TO_CREATE_ALTERNATIVE_TO_ALTERNATIVE_ARTICLE"), this);
			}
			else
			{ 
				if ( ! Library.Functions.YesNoBox("",Language.GetLang("LANG_CONFIRM_CREATE_ALTERNATIVE_ARTICLE") + oOffArticle.TenderArticleNumber, this))
				{
					return;
				}
				OfferedArticle oNewOfferedArticle = oOffArticle.AddAlternative();
				this.Add(oNewOfferedArticle);
				this.DoOpen(oNewOfferedArticle);
			}
		}
	}
	/// <summary>
	/// Collects dropped files whose names end in XLS or XLSX, in any case. For example, "b.Xlsx"
	/// matches on its last four characters and "a.xls" on its last three.
	/// </summary>
	[ClipperCallingConvention(new string[] { "oDragEvent" })]
	public override __Usual Drop(params __Usual[] a)
	{
		__Usual oDragEvent = __Usual._NIL;
		if (a != null && a.Length > 0)
		{
			oDragEvent = a[0];
		}
		__Array aFiles;
		uint lTo,i;
		aFiles = new __Array();
		String cMessage = "";
		String cFile = "";
		// An empty event or a FileCount of 0 returns at once, without a prompt.
		if (RTFuncs.Empty(oDragEvent))
		{
			return __Usual._NIL;
			
		}
		lTo = (uint) RTFuncs.IVarGet(__Usual.ToObject(oDragEvent), "FileCount");
		if (lTo == 0)
		{
			return __Usual._NIL;
		}
		cMessage = Language.GetLang("LANG_IMPORT_OFFERED_ARTICLES_FROM_FILES");
		for (i = 1; i <= lTo; ++i)
		{
			cFile = (string) RTFuncs.Send(oDragEvent, "FileName", i);
			if ((RTFuncs.Upper(RTFuncs.SubStr(cFile,-3)) == "XLS") || (RTFuncs.Upper(RTFuncs.SubStr(cFile,-4)) == "XLSX"))
			{
				RTFuncs.AAdd(aFiles, cFile);
				// The prompt lists each accepted file on its own line under the heading text. If
				// no file matched, no prompt appears.
				cMessage = cMessage + "\r\n" +  cFile;
			}
		}
		if (RTFuncs.ALen(aFiles) != 0)
		{
			if (new TextBox(__Usual.op_Implicit(this), Language.GetLang("LANG_IMPORT_FROM_EXCEL"),cMessage,BoxYesNo).Show() == BoxResultYes)
			{
				lTo = RTFuncs.ALen(aFiles);
				// Files are imported one after another, in drop order, only after the user answers
				// yes.
				for (i = 1; i <= lTo; ++i)
				{
					this.ImportOfferedArticlesFromExcel(aFiles.__GetElement((int) i - 1));
				}
			}
		}
		return __Usual._NIL;
	}
	/// <summary>
	/// Imports offered articles from one Excel file into the current offer, then refreshes the
	/// list. A missing file name defaults to an empty string.
	/// </summary>
	[ClipperCallingConvention(new string[] { "cFileName" })]
	public virtual void ImportOfferedArticlesFromExcel(params __Usual[] a)
	{
		__Usual cFileName = __Usual._NIL;
		if (a != null && a.Length > 0)
		{
			cFileName = a[0];
		}
		RTFuncs.Default(ref cFileName, "");
		// If oItem is not an Offer, the user sees an error box and nothing is imported.
		if ( ! RTFuncs.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(this.oItem), "OFFER"))
		{
			
			new ErrorBox(__Usual._NIL, "Not an valid offer - unable to import offered articles").Show();
			return;
		}
		PurchaseExcelExportImportManager oImpExpMgr;
		Offer oOffer = (Offer)this.oItem;
		oImpExpMgr = new PurchaseExcelExportImportManager(Vulcan.__Usual.op_Implicit(oProject));
		oImpExpMgr.ImportOfferedArticles(oOffer, (string)cFileName);
		this.Refresh();
	}
	[ClipperCallingConvention(new string[] { })]
	public virtual void DoOpenMenuCommand(params __Usual[] a)
	{
		this.DoOpen(this.GetSelectedDBRecord());
	}
	/// <summary>
	/// Does nothing without a selected article; otherwise opens its specification window with fixed
	/// flags and an empty string.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public virtual void OpenOfferedArticleSpesification(params __Usual[] a)
	{
		OfferedArticle oArticle = (OfferedArticle) this.GetSelectedDBRecord();
		if (RTFuncs.Empty(__Usual.op_Implicit(oArticle)))
			return;
		(new OfferedArticleSpesificationWindowStarter()).Start(oProject, oArticle, this, true, false, string.Empty);
	}
	public OfferedArticleListWindow(__Usual oOwner, __Usual oProject, __Usual lUseInDialog, EquipmentListType oListType) : base(oOwner, oProject, __Usual._NIL, __Usual._NIL, Vulcan.__Usual.op_Implicit(oListType))
	{
		// lUseInDialog defaults to false when NIL is passed.
		RTFuncs.Default(ref lUseInDialog, false);
		this.lUseInDialog = lUseInDialog;
		// The fields, headers, widths and types arrays are matched by index and hold 13 entries
		// each. The four "Price" columns line up with the four price fields, and all four arrays
		// must be set before BuildListView.
		this.aListViewColumFields = new __Array(new __Usual[] { "TenderArticleNumber", "TenderArticleName", "TenderArticleBimId",
        "ModelNo", "Name", "ModelName", "Fabricate", "ManufacturerName", "TenderArticlePrice", "CurrencyCalculatedPrice", 
        "CorrectedPrice", "LifeTimeCostPrice", "Comment" });
		// The unit price header shows the project's default currency in parentheses.
		this.aListViewColumNames = new __Array(new __Usual[] { Language.GetLang("LANG_ARTICLE_NO") + @":", Language.GetLang("LANG_NAME") + @":", 
        Language.GetLang("LANG_BIM_ID") + @":", Language.GetLang("LANG_SUPPLIER_ARTICLE_NO") + @":",
        Language.GetLang("LANG_SUPPLIERS_MODEL_NAME") + @":", Language.GetLang("LANG_MODEL") + @":",
        Language.GetLang("LANG_MANUFACTURE") + @":", Language.GetLang("LANG_MANUFACTURER") + @":",
        Language.GetLang("LANG_BUDGET_PRICE") + @":", Language.GetLang("LANG_UNIT_PRICE") + @" (" + this.oProject.AppData.DefaultCurrency + @"):",
        Language.GetLang("LANG_CORRECTED_UNIT_PRICE") + @":", Language.GetLang("LANG_LIFETIME_COST") + @":",
        Language.GetLang("LANG_COMMENT") + @":"});
		this.aListViewColumWidth = new __Array(new __Usual[] { 12, 16, 12, 8, 16, 10, 8, 12, 12, 11, 11, 11, 10 });
		this.aListViewColumType = new __Array(new __Usual[] { "", "", "", "", "", "", "", "", "Price", "Price", "Price", "Price", "" });
		BuildListView();
		if (  ! lUseInDialog)
		{
			this.oListView.ContextMenu = new Vo.ProjectLibrary.ContextMenu(
			new __Array(new __Usual[] { 1284, 1283, 1198, -1, 1208, 1151, 1197, 1266 }),
			oProject,
				4, 3);
			// After the default item is set, the tender subgroup submenu is appended under the
			// LANG_ONLY_SUBGROUP label and enabled by that same label.
			RTFuncs.Send(this.oListView.ContextMenu, "SetDefault", 1284);
			RTFuncs.Send(RTFuncs.IVarGet(__Usual.ToObject(this.oListView.ContextMenu), "Menu"), "AppendItem", new TenderSubgroupMenu(oProject, 4), 3, Language.GetLang("LANG_ONLY_SUBGROUP"));
			RTFuncs.Send(RTFuncs.IVarGet(__Usual.ToObject(this.oListView.ContextMenu), "Menu"), "EnableSubMenu", Language.GetLang("LANG_ONLY_SUBGROUP"), true);
			this.EnableDragDropClient(true);
		}
	}
	/// <summary>
	/// An offered article is labelled by its tender article number; any other item gets
	/// cDefaultName.
	/// </summary>
	[ClipperCallingConvention(new string[] { "oItem", "cDefaultName" })]
	public override __Usual GetListItemDesc(params __Usual[] a)
	{
		__Usual iv_Return;
		__Usual oItem = __Usual._NIL;
		__Usual cDefaultName = __Usual._NIL;
		if (a != null && a.Length > 0)
		{
			oItem = a[0];
			if (a.Length > 1)
			{
				cDefaultName = a[1];
			}
		}
		if (RTFuncs.IsInstanceOfUsual(oItem,"OFFEREDARTICLE"))
		{
			OfferedArticle oArticle = (OfferedArticle) __Usual.ToObject(oItem);
			iv_Return = Vulcan.__Usual.op_Implicit(new DBRecordListItemDesc(oArticle.TenderArticleNumber, oItem));
		}
		else
		{
			iv_Return = Vulcan.__Usual.op_Implicit(new DBRecordListItemDesc(cDefaultName, oItem));
		}
		return iv_Return;
	}
	[ClipperCallingConvention(new string[] { "oEvent" })]
	public override __Usual MenuCommand(params __Usual[] a)
	{
		__Usual iv_Return; 
		__Usual oEvent = __Usual._NIL;
		if (a != null && a.Length > 0)
		{
			oEvent = a[0];
		}
		// For FILTERINSUBGROUP, the label's Cargo is a TenderGroup. Picking the group that is
		// already the filter clears it; picking any other group sets it. The list then reloads,
		// and the owner's owner gets UPDATE with the tender. The base MenuCommand always runs
		// afterward.
		if (RTFuncs.IVarGet(__Usual.ToObject(RTFuncs.IVarGet(__Usual.ToObject(oEvent), "HyperLabel")), "NameSym") == (__Usual) new __Symbol("FILTERINSUBGROUP"))
		{
			HyperLabelWithCargo oSelectedHyperLabel =  (HyperLabelWithCargo) __Usual.ToObject(RTFuncs.IVarGet(__Usual.ToObject(oEvent), "HyperLabel"));
			Offer oOffer = (Offer) this.oItem;
			Tender oTender = oOffer.Tender;
			if (oTender.SubGroupFilter == (Torvoza.Galtenix.Classes.TenderGroup) __Usual.ToObject(oSelectedHyperLabel.Cargo))
			{
				oTender.SubGroupFilter =  null;
			}
			else
			{
				oTender.SubGroupFilter = (Torvoza.Galtenix.Classes.TenderGroup) __Usual.ToObject(oSelectedHyperLabel.Cargo);
			}
			this.Load(this.oItem, true);
			RTFuncs.Send(RTFuncs.IVarGet(__Usual.ToObject(this.Owner), "Owner"), new __Symbol("NOTIFY"), new __Symbol("UPDATE"), Vulcan.__Usual.op_Implicit(oTender));
		}
		iv_Return = base.MenuCommand(oEvent);
		return iv_Return;
	}
	/// <summary>
	/// Items 1208 and 1266 are always enabled. The other five single-row items are enabled only
	/// when exactly one row is selected, so both 0 and 2 selected rows disable them.
	/// </summary>
	[ClipperCallingConvention(new string[] { "oME" })]
	public override __Usual MenuInit(params __Usual[] a)
	{
		__Usual iv_Return;
		__Usual oME = __Usual._NIL;
		if (a != null && a.Length > 0)
		{
			oME = a[0];
		}
		Vo.ProjectLibrary._Menu menu;
		Offer oOffer;
		menu = (Vo.ProjectLibrary._Menu) __Usual.ToObject(RTFuncs.IVarGet(__Usual.ToObject(oME), "Menu"));
		oOffer = (Offer) this.oItem;
		menu.EnableItem(1208);
		menu.EnableItem(1266);
		if ((this.SelectedCount == 0) || (this.SelectedCount > 1))
		{
			menu.DisableItem(1284);
			menu.DisableItem(1283);
			menu.DisableItem(1198);
			menu.DisableItem(1197);
			menu.DisableItem(1151);
		}
		else
		{
			menu.EnableItem(1284);
			menu.EnableItem(1283);
			menu.EnableItem(1198);
			menu.EnableItem(1197);
			menu.EnableItem(1151);
		}
		// A TenderSubgroupMenu is rebuilt from the offer's tender each time it opens, with a wait
		// cursor shown during the rebuild.
		if (RTFuncs.IsInstanceOf( menu, "TENDERSUBGROUPMENU"))
		{
			TenderSubgroupMenu oTenderSubMenu;
			Tender oTender;
			oTender = oOffer.Tender;
			oTenderSubMenu = (TenderSubgroupMenu) (object) menu;
			Library.Functions.ShowWaitCursor();
			oTenderSubMenu.RebuildFromArray(oTender);
			Library.Functions.ShowNormalCursor();
		}
		iv_Return = __Usual._NIL;
		return iv_Return;
	}
	/// <summary>
	/// Opens the tender article behind the selected offered article; with no selection it does
	/// nothing.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public virtual void OpenTenderArticle(params __Usual[] a)
	{
		OfferedArticle oArticle = (OfferedArticle) this.GetSelectedDBRecord();
		if (RTFuncs.Empty(__Usual.op_Implicit(oArticle)))
			return;
		(new TenderArticleViewWindowStarter()).Start(this.oProject, (DBItem) oArticle.TenderArticle, (ListWindowCommon) this);
	}
	/// <summary>
	/// An empty item falls back to the selected record; the item opened is the one returned.
	/// </summary>
	public override Torvoza.Galtenix.Classes.DBRecord Properties(Torvoza.Galtenix.Classes.DBRecord oItem)
	{
		if (RTFuncs.Empty(__Usual.op_Implicit(oItem)))
		{
			oItem = this.GetSelectedDBRecord();
		}
		this.DoOpen(oItem);
		return oItem;
	}
}
