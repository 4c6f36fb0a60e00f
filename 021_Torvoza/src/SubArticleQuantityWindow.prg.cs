/*
 * Shows and edits the sub-article quantities of one loaded article, in a window built on the
 * article quantity window. FillData loads an article, sets the caption, enables toolbar buttons
 * according to the user's responsibility permission and selects the first row. Menu items and
 * toolbar buttons share the numeric command ids declared below. DrawToolbar creates the buttons
 * disabled; FillData and DoMenuInit later enable or disable them against the loaded article
 * (oItem) and the row selected in oItemsListWindow. Copy, switch and edit act on one of those two,
 * and FillDataSavingFirst offers to save pending occurrence changes before it loads another
 * article.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Languages;
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;
using Functions = VulcanRTFuncs.Functions;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class SubArticleQuantityWindow : ArticleQuantityWindow
{
	/// <summary>
	/// VO's Init(oOwner, oProject, oListType) as OpenSubArticleQuantityWindow makes it: a quantity window with its
	/// own button window, and its menu and toolbar (DrawToolbar).
	/// </summary>
	public SubArticleQuantityWindow(__Usual oOwner, __Usual oProject, __Usual oListType) : base(oOwner, oProject, true, __Usual._NIL, oListType)
	{
		// The menu must exist before DrawToolbar runs, because DrawToolbar stores the new toolbar
		// in the menu's Toolbar variable and reads ToolBar back from there.
		Menu = new _Menu(oProject, 2);
		DrawToolbar(this.oProject, (_Menu)__Usual.ToObject(Menu));
	}

	/// <summary>
	/// Command ids shared by menu and toolbar: DrawToolbar registers each button under its id with
	/// the menu, and DoMenuInit and FillData enable or disable items by the same ids.
	/// </summary>
	private const int ARTICLEQUANTITYMENU_NEWOCCURRENCE = 1056;
	private const int ARTICLEMENU_SWITCHARTICLE = 1069;
	private const int ARTICLEQUANTITYMENU_NEW = 1077;
	private const int ARTICLEQUANTITYMENU_DELETE = 1078;
	private const int ARTICLEQUANTITYMENU_EDIT = 1079;
	private const int ARTICLEQUANTITYMENU_UNDELETE = 1080;
	private const int ARTICLEQUANTITYMENU_ARTICLELOG = 1081;
	private const int ARTICLEQUANTITYMENU_PRINTREPORT = 1090;
	private const int ARTICLEQUANTITYMENU_COPYTO = 1098;
	private const int ARTICLEQUANTITYMENU_ALLARTSSAME = 1115;
	private const int ARTICLEQUANTITYMENU_TYPEARTSSAME = 1116;
	private const int ARTICLEQUANTITYMENU_COPYFROM = 1213;
	private const int ARTICLEQUANTITYMENU_SWITCHARTICLE = 1262;

	/// <summary>
	/// Id that AppendItemParams returns for the copy drop-down button. The drop-down is attached
	/// only when this is non-zero, and FillData enables or disables the button by this id.
	/// </summary>
	private int copyDropDownMenuId;

	public override void DoSwitchArticleWith(Article oArticle)
	{
		SubArticleOccurrence oArticleOccurrence = (SubArticleOccurrence)oItemsListWindow.GetSelectedDBRecord();
		oArticleOccurrence.UpdateArticle(oArticle);
		oArticleOccurrence.Article = oArticle;
		// Refills from the loaded article so the list shows the occurrence with its new article.
		FillData(oItem);
	}

	public override void PrintReport()
	{
		// Without a loaded article there is no article number for the report parameter, so nothing
		// runs.
		if (oItem == null)
		{
			return;
		}
		Article oArticle = (Article)oItem;
		JrxmlReportManager oJasperReportManager = (JrxmlReportManager)oProject.ReportManager;
		// The article number is passed as a query-style parameter; article number 4711 gives
		// "&article-number=4711".
		oJasperReportManager.RunReport(10, "&article-number=" + oArticle.ArticleNumber);
	}

	[ClipperCallingConvention(new string[] { })]
	public override void _Resize(params __Usual[] args)
	{
		// On resize, pane 2 takes the canvas width and the height of the toolbar's client area.
		// Show sizes the same pane from the canvas height instead.
		SetPaneSize(new Dimension(Functions.IVarGet(__Usual.ToObject(CanvasArea), "Width"), Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(ToolBar), "ClientArea")), "Height")), 2);
	}

	[ClipperCallingConvention(new string[] { })]
	public override void CopyFrom(params __Usual[] args)
	{
		if (oItem == null)
		{
			return;
		}
		// Offers only articles that are themselves parents in article_sub_article, with
		// article_permission at most 3. The false flag goes with reading the single ChoosenItem,
		// whereas CopyTo passes true and reads ChoosenItems.
		ArticleChooseDialog oDlg = new ArticleChooseDialog(this, oProject, false, "EXISTS (SELECT * FROM article_sub_article WHERE article_id=parent_id) AND article_permission <= 3", oListType);
		oDlg.Show(3);
		Library.Functions.ShowWaitCursor();
		if (oDlg.Result == 1)
		{
			Article oArticle = (Article)oItem;
			Article oChoosenItem = (Article)oDlg.ChoosenItem;
			if (oChoosenItem != null)
			{
				oArticle.CopySubArticleFrom(oChoosenItem.ID);
			}
		}
		// Runs whether or not the dialog was confirmed, so a cancel still reloads the list from
		// the article.
		FillData(oItem);
		Library.Functions.ShowNormalCursor();
	}

	public override __Array GetOccurrenceObjectsFromItem(DBItem oItem, FieldQueryParts oExtra)
	{
		// Occurrences come from the article itself, with oExtra passed on as extra query parts.
		return ((Article)oItem).GetOccurrences(oExtra);
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void ArticleMenuShowArticleLogWindow(params __Usual[] args)
	{
		oArticleManager.ShowArticleLog((Article)oItem);
	}

	public override void DoMenuInit(_Menu oMenu)
	{
		SubArticleOccurrence oArticle = (SubArticleOccurrence)oItemsListWindow.GetSelectedDBRecord();
		// Editing needs a selected occurrence whose article grants the current user responsibility
		// permission 2.
		bool lAllowEdit = oArticle != null && oArticle.Article != null && Project.User.HasResponsibilityPermission(oArticle.Article.Responsibility, 2);
		// Which menu is being initialised is decided by class name, and each kind gets its own
		// rules.
		if (Functions.IsInstanceOf(oMenu, "ARTICLEQUANTITYSWITCHSUBMENU"))
		{
			ArticleQuantitySwitchSubMenu oSubMenu = (ArticleQuantitySwitchSubMenu)oMenu;
			if (lAllowEdit)
			{
				// The switch submenu is rebuilt for the selected occurrence only when editing is
				// allowed; otherwise its previous entries stay.
				oMenu.ClearMenu();
				oSubMenu.Recreate(oArticle);
			}
		}
		else if (Functions.IsInstanceOf(oMenu, "SUBARTICLEQUANTITYMENU"))
		{
			// The base items are enabled first and narrowed below by the selected row. The later
			// DisableItem calls must come after these enables, or they would be overridden.
			if (oItem != null)
			{
				oMenu.EnableSubMenu(Language.GetLang("LANG_SWITCH_ARTICLE"), lAllowEdit);
				oMenu.EnableItem(ARTICLEMENU_SWITCHARTICLE);
				oMenu.EnableItem(ARTICLEQUANTITYMENU_EDIT);
				oMenu.EnableItem(ARTICLEQUANTITYMENU_NEW);
				oMenu.EnableItem(ARTICLEQUANTITYMENU_DELETE);
				oMenu.EnableItem(ARTICLEQUANTITYMENU_ARTICLELOG);
				oMenu.EnableItem(ARTICLEQUANTITYMENU_UNDELETE);
				oMenu.EnableItem(ARTICLEQUANTITYMENU_PRINTREPORT);

				// The bulk same-quantity items depend on permission on the loaded article, not on
				// the selected row.
				if (oProject.User.HasResponsibilityPermission(((Article)oItem).Responsibility, 2))
				{
					oMenu.EnableItem(ARTICLEQUANTITYMENU_ALLARTSSAME);
					oMenu.EnableItem(ARTICLEQUANTITYMENU_TYPEARTSSAME);
				}
				else
				{
					oMenu.DisableItem(ARTICLEQUANTITYMENU_ALLARTSSAME);
					oMenu.DisableItem(ARTICLEQUANTITYMENU_TYPEARTSSAME);
				}
			}
			if (oArticle != null)
			{
				// Trace: for an editable, permitted, deleted row, edit and delete are disabled and
				// undelete stays. For a non-deleted row, undelete is disabled by the next check.
				if (!oArticle.Editable || oArticle.Article == null || !oProject.User.HasResponsibilityPermission(oArticle.Article.Responsibility, 2))
				{
					oMenu.DisableItem(ARTICLEQUANTITYMENU_EDIT);
					oMenu.DisableItem(ARTICLEQUANTITYMENU_DELETE);
					oMenu.DisableItem(ARTICLEQUANTITYMENU_UNDELETE);
				}
				else if (oArticle.IsDeleted)
				{
					oMenu.DisableItem(ARTICLEQUANTITYMENU_EDIT);
					oMenu.DisableItem(ARTICLEQUANTITYMENU_DELETE);
				}
				if (!oArticle.IsDeleted)
				{
					oMenu.DisableItem(ARTICLEQUANTITYMENU_UNDELETE);
				}
				// New occurrence is disabled whenever a row is selected and enabled only when none
				// is.
				oMenu.DisableItem(ARTICLEQUANTITYMENU_NEWOCCURRENCE);
			}
			else
			{
				oMenu.DisableItem(ARTICLEMENU_SWITCHARTICLE);
				oMenu.DisableItem(ARTICLEQUANTITYMENU_EDIT);
				oMenu.DisableItem(ARTICLEQUANTITYMENU_DELETE);
				oMenu.DisableItem(ARTICLEQUANTITYMENU_UNDELETE);

				oMenu.EnableItem(ARTICLEQUANTITYMENU_NEWOCCURRENCE);
			}
		}
		else if (Functions.IsInstanceOf(oMenu, "ARTICLEMENU"))
		{
			oArticle = (SubArticleOccurrence)oItemsListWindow.GetSelectedDBRecord();
			oMenu.EnableItem(ARTICLEMENU_SWITCHARTICLE);
		}
	}

	[ClipperCallingConvention(new string[] { })]
	public override bool EditOccurrence(params __Usual[] args)
	{
		bool lRet;
		SubArticleOccurrence oSAOccurrence;
		string cArticleDescription = "";
		// The result is false only when no row, no article or no permission is found. It is true
		// whenever the dialog was shown, confirmed or not.
		oSAOccurrence = (SubArticleOccurrence)oItemsListWindow.GetSelectedDBRecord();
		if (oSAOccurrence == null || oSAOccurrence.Article == null || !oProject.User.HasResponsibilityPermission(oSAOccurrence.Article.Responsibility, 2))
		{
			lRet = false;
		}
		else
		{
			cArticleDescription = oSAOccurrence.Article.ArticleNumber + " - " + oSAOccurrence.Article.Name;

			// The field arrays are matched by position, giving a label, a type letter and an
			// initial value for each of the two fields.
			renraVo.SubArticleQuantityDialog oQuantityDlg = new renraVo.SubArticleQuantityDialog(this, 1, cArticleDescription,
				new __Array(new __Usual[] { Language.GetLang("LANG_QUANTITY"), Language.GetLang("LANG_QUANTITY_CALCULATE") }),
				new __Array(new __Usual[] { "I", "L" }),
				new __Array(new __Usual[] { "0", "TRUE" }));

			oQuantityDlg.FillData(oSAOccurrence);
			oQuantityDlg.Show();
			if (oQuantityDlg.Result == 1)
			{
				// Only a confirmed dialog refreshes the row in the list.
				oItemsListWindow._UpdateItem(oSAOccurrence, new __Symbol("NOADD"));
			}
			lRet = true;
		}
		return lRet;
	}

	[ClipperCallingConvention(new string[] { })]
	public override void CopyTo(params __Usual[] args)
	{
		if (oItem == null)
		{
			return;
		}
		Article oArticle = (Article)oItem;
		// Multiple selection, limited to articles with article_permission at most 2; the
		// sub-articles of the loaded article are copied to each chosen one.
		ArticleChooseDialog oDlg = new ArticleChooseDialog(this, oProject, true, "article_permission <= 2", oListType);
		oDlg.Show(3);
		Library.Functions.ShowWaitCursor();
		__Array aArticles;
		aArticles = oDlg.ChoosenItems;
		if (oDlg.Result == 1)
		{
			uint nLen = Functions.ALen(aArticles);
			// The loop counts from 1 like the array length, so the element is read at n - 1.
			for (int n = 1; n <= nLen; n++)
			{
				Article oArticle1 = (Article)__Usual.ToObject(aArticles.__GetElement(n - 1));
				oArticle.CopySubArticleTo(oArticle1.ID);
			}
		}
		Library.Functions.ShowNormalCursor();
	}

	private void DrawToolbar(Project oProject, _Menu oMenu)
	{
		_ToolbarWithIcons oToolbar = new _ToolbarWithIcons(Vulcan.__Usual.op_Implicit(oProject), 2);
		// The toolbar is stored on the menu and ToolBar is read back from it, so the window and
		// the menu refer to the same toolbar object.
		Functions.IVarPut(__Usual.ToObject(Menu), "Toolbar", oToolbar);
		ToolBar = (Vulcan.VO.ToolBar)Functions.IVarGet(__Usual.ToObject(Menu), "Toolbar");

		oToolbar.AppendItemAID(ARTICLEQUANTITYMENU_SWITCHARTICLE, new Resource_IDT_DISC_BLUE(), oMenu);
		// The copy button is added with the symbol NA rather than a command id, and it gets its
		// copy-to and copy-from entries through the drop-down menu.
		CopyDropDownMenuId = oToolbar.AppendItemParams(new __Symbol("NA"), Language.GetLang("LANG_COPY") + "...", "", new Resource_IDT_COPY(), 2, 3, 0, oMenu);
		if (CopyDropDownMenuId != 0)
		{
			Vo.ProjectLibrary.ContextMenu oCopyDropDown = new Vo.ProjectLibrary.ContextMenu(new __Array(new __Usual[0]), __Usual.op_Implicit(oProject), 3, 2);
			oCopyDropDown.AddAIDAndRegister(ARTICLEQUANTITYMENU_COPYTO, oMenu);
			oCopyDropDown.AddAIDAndRegister(ARTICLEQUANTITYMENU_COPYFROM, oMenu);
			oToolbar.EnableButtonDropDown(CopyDropDownMenuId, oCopyDropDown, true);
		}
		oToolbar.AppendItemAID(ARTICLEQUANTITYMENU_PRINTREPORT, new Resource_IDT_PRINTER(), oMenu);
		oToolbar.AppendSeperator();
		oToolbar.AppendItemAID(ARTICLEQUANTITYMENU_NEW, new Resource_IDT_ADD(), oMenu);
		oToolbar.AppendItemAID(ARTICLEQUANTITYMENU_DELETE, new Resource_IDT_X(), oMenu);
		// The action buttons start disabled; FillData enables them once an article is loaded.
		oToolbar.DisableItem(ARTICLEQUANTITYMENU_PRINTREPORT);
		oToolbar.DisableItem(ARTICLEQUANTITYMENU_NEW);
		oToolbar.DisableItem(ARTICLEQUANTITYMENU_DELETE);
		oToolbar.DisableItem(ARTICLEQUANTITYMENU_COPYTO);
		oToolbar.DisableItem(ARTICLEQUANTITYMENU_COPYFROM);
		oToolbar.DisableItem(ARTICLEQUANTITYMENU_SWITCHARTICLE);
	}

	public override void FillData(DBItem oItem)
	{
		// The base fills first. On null, the caption and buttons are left as they were.
		base.FillData(oItem);
		if (oItem == null)
		{
			return;
		}
		Article oArticle = (Article)oItem;
		this.Caption = Language.GetLang("LANG_SUB_ARTICLES") + " - " + oArticle.ArticleNumber + ", " + oArticle.Name;
		bool lAllowEdit = Project.User.HasResponsibilityPermission(oArticle.Responsibility, 2);
		// Print is enabled for every loaded article, whatever the permission.
		Functions.__InternalSend(ToolBar, "EnableItem", new __Usual[] { ARTICLEQUANTITYMENU_PRINTREPORT });
		if (lAllowEdit)
		{
			Functions.__InternalSend(ToolBar, "EnableItem", new __Usual[] { ARTICLEQUANTITYMENU_NEW });
			Functions.__InternalSend(ToolBar, "EnableItem", new __Usual[] { ARTICLEQUANTITYMENU_DELETE });
			Functions.__InternalSend(ToolBar, "EnableItem", new __Usual[] { CopyDropDownMenuId });
			Functions.__InternalSend(ToolBar, "EnableItem", new __Usual[] { ARTICLEQUANTITYMENU_SWITCHARTICLE });
			if (oBD != null)
			{
				oBD.ShowSaveButton();
			}
		}
		else
		{
			// Without permission, new and delete are disabled on the menu, and switch and copy on
			// the toolbar; print stays enabled.
			oMenu.DisableItem(ARTICLEQUANTITYMENU_NEW);
			oMenu.DisableItem(ARTICLEQUANTITYMENU_DELETE);
			Functions.__InternalSend(ToolBar, "DisableItem", new __Usual[] { ARTICLEQUANTITYMENU_SWITCHARTICLE });
			Functions.__InternalSend(ToolBar, "DisableItem", new __Usual[] { CopyDropDownMenuId });
			if (oBD != null)
			{
				oBD.HideSaveButton();
			}
		}
		if (oListView.ItemCount > 0)
		{
			// Selects the first row when the list is not empty.
			oListView.SelectItem(1, true);
		}
	}

	public override unsafe bool FillDataSavingFirst(__Usual xItem)
	{
		int i;
		ArticleOccurrence oOccurrence;
		AbstractRoomArticleOccurrence oAbstractOccurrence;
		__Array aOccurrences = OccurrenceObjects;
		uint nLen = Functions.ALen(aOccurrences);
		// The loop stops at the first changed, new or deleted occurrence, so the question is asked
		// once. Answer 1 saves, and a failed save aborts; answer 3 aborts; any other answer loads
		// without saving.
		for (int n = 1; n <= nLen; n++)
		{
			oOccurrence = (ArticleOccurrence)__Usual.ToObject(aOccurrences.__GetElement(n - 1));
			if (oOccurrence.HasChanged || oOccurrence.IsNew || oOccurrence.IsDeleted)
			{
				i = Library.Functions.YesNoCancelBox(Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Language.GetLang("LANG_DATA_CHANGED_DESC"), this);
				if (i == 1)
				{
					if (!Save())
					{
						return false;
					}
				}
				else if (i == 3)
				{
					return false;
				}
				break;
			}
		}
		Library.Functions.ShowWaitCursor();
		// Window painting is locked while the data is refilled and released afterwards. The method
		// returns true even when xItem matched no branch.
		VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.Handle());
		// xItem may be an id, an Article, or an abstract room article occurrence whose article is
		// loaded; a numeric 42 builds Article(42, oProject).
		if (Functions.IsNumeric(xItem))
		{
			FillData(new Article((int)xItem, oProject));
		}
		else if (Functions.IsObject(xItem) && Functions.IsInstanceOf(__Usual.ToObject(xItem), "ARTICLE"))
		{
			FillData((DBItem)__Usual.ToObject(xItem));
		}
		else if (Functions.IsObject(xItem) && Functions.IsInstanceOf(__Usual.ToObject(xItem), "ABSTRACTROOMARTICLEOCCURRENCE"))
		{
			oAbstractOccurrence = (AbstractRoomArticleOccurrence)__Usual.ToObject(xItem);
			if (oAbstractOccurrence.Article != null)
			{
				FillData(oAbstractOccurrence.Article);
			}
		}
		VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
		Library.Functions.ShowNormalCursor();
		return true;
	}

	[ClipperCallingConvention(new string[] { })]
	public override bool Save(params __Usual[] args)
	{
		if (!base.Save())
		{
			return false;
		}
		// The owner is told only after the base save succeeds, and only when it has a NOTIFY
		// method.
		if (Functions.IsMethod(__Usual.ToObject(this.Owner), "NOTIFY"))
		{
			Functions.Send(new __Usual[] { this.Owner, new __Symbol("NOTIFY"), new __Symbol("SUBARTICLECHANGED") });
		}
		return true;
	}

	private int CopyDropDownMenuId
	{
		get { return copyDropDownMenuId; }
		set { copyDropDownMenuId = value; }
	}

	[ClipperCallingConvention(new string[] { "oME" })]
	public override __Usual MenuInit(params __Usual[] args)
	{
		__Usual oME = default(__Usual);
		if (args != null && args.Length > 0)
		{
			oME = args[0];
		}
		// Only a _MENU argument is handled: its Menu variable goes to DoMenuInit. Other arguments
		// are ignored, and NIL is returned.
		if (Functions.IsInstanceOfUsual(oME, "_MENU"))
		{
			DoMenuInit((_Menu)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oME), "Menu")));
		}
		return __Usual._NIL;
	}

	[ClipperCallingConvention(new string[] { "n", "p" })]
	public override __Usual Show(params __Usual[] args)
	{
		// Missing arguments stay NIL when passed to the base Show.
		__Usual n = default(__Usual);
		__Usual p = default(__Usual);
		if (args != null && args.Length > 0)
		{
			n = args[0];
			if (args.Length > 1)
			{
				p = args[1];
			}
		}
		base.Show(n, p);
		// Pane 1 is hidden, pane 3 gets 40 in height, and pane 2 gets the rest less a further 30;
		// a canvas 500 high gives pane 2 a height of 430.
		HidePane(1);
		SetPaneSize(new Dimension(Functions.IVarGet(__Usual.ToObject(CanvasArea), "Width"), Functions.IVarGet(__Usual.ToObject(CanvasArea), "Height") - 40 - 30), 2);
		SetPaneSize(new Dimension(Functions.IVarGet(__Usual.ToObject(CanvasArea), "Width"), 40), 3);
		return __Usual._NIL;
	}
}
