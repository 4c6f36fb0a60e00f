/*
 * An abstract split window that lists the occurrences (quantity entries) of one DBItem, either an
 * article or a room, and lets the user add, delete, undelete, switch and save them. FillData loads
 * the item's occurrences through the abstract GetOccurrenceObjectsFromItem into oItemsListWindow.
 * That list's Items, read through OccurrenceObjects, is the state that Save, QueryClose, DeleteAll
 * and Notify share. Edits stay in memory: deletions only set DELETED or drop new entries, and
 * nothing is written until Save. Save can wrap its writes in a change-list log chosen through the
 * Save button's controller, then reloads the list. Key and menu handlers route to these same
 * operations, while subclasses supply copying, menu setup, occurrence editing and the data query.
 */
using System;
using System.Collections.Generic;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Library;
using Vo.Library;
using Vulcan.Internal;
using Languages;
using VulcanRTFuncs;
using Domain;
using AbstractRoom = Torvoza.Galtenix.Classes.AbstractRoom;
using Article = Torvoza.Galtenix.Classes.Article;
using Occurrence = Torvoza.Galtenix.Classes.Occurrence;
using VulcanVOWin32APILibrary;
using VulcanVOSystemClasses;
using static VulcanRTFuncs.Functions;
using static VulcanVOWin32APILibrary.Functions;
using Array = Vulcan.__Array;
using Usual = Vulcan.__Usual;
using OccurrenceListWindow = eGaltenix.OccurrenceListWindow;

public abstract partial class ArticleQuantityWindow : NextPrevSplitWindow
{
	/// <summary>
	/// VO's Init(oOwner, oProject, lUseButtonWindow, oDim, oListType): the equipment list type and the article
	/// manager the article menus open through; three panes from the top (pane 1 the kind's header, pane 2 the
	/// occurrence list, pane 3 the button window _Resize keeps 50 high) at the size handed in; in the button
	/// window the Save button (its save kinds as the quantity windows remember them) and the Close button, shown
	/// where lUseButtonWindow is set.
	/// </summary>
	public ArticleQuantityWindow(params Vulcan.__Usual[] args) : base(args)
	{
		// The list type is taken from args[4] and stays null when fewer than five arguments are
		// passed or the value is not an EquipmentListType.
		oListType = args.Length > 4 ? Usual.ToObject(args[4]) as EquipmentListType : null;
		// oProject is read here, so the base constructor must already have set it.
		oArticleManager = (ArticleManager)oProject.ArticleManager;
		if (args.Length > 3 && IsInstanceOfUsual(args[3], "DIMENSION"))
		{
			this.Size = (Dimension)Usual.ToObject(args[3]);
		}
		this.Layout = Usual.op_Implicit(new Dimension(1, 3));
		// The occurrence list goes in the middle pane; oListView is cached from it for Resize,
		// FillData and the focus handling.
		oItemsListWindow = new OccurrenceListWindow(Usual.op_Implicit(this), Usual.op_Implicit(oProject));
		oListView = oItemsListWindow.ListView;
		this.SetPaneClient(Usual.op_Implicit(oItemsListWindow), 2);
		DialogWindow oButtonWindow = new DialogWindow(Usual.op_Implicit(this), "IDD_DEFDLG", false);
		oButtonWindow.Size = new Dimension(600, 50);
		this.SetPaneClient(Usual.op_Implicit(oButtonWindow), 3);
		// oBD owns the Save and Close buttons; its SaveButtonController later decides whether Save
		// logs to a change list.
		oBD = new SaveChangeListButtonDrawer(oButtonWindow, oProject);
		// The Close button stays visible only when args[2] exists and is true; fewer than three
		// arguments hide it.
		if (!(args.Length > 2 && (bool)args[2]))
		{
			oBD.HideCloseButton();
		}
	}

	// The window's menu, as the quantity windows read it (VO's oMenu ivar, the menu the window shows).
	protected _Menu oMenu => (_Menu)this.Menu;

	/// <summary>
	/// Key codes compared with wKeyCode in OnKey; letter keys use their uppercase character codes.
	/// </summary>
	private const int VK_CONTROL = 17;
	private const uint VK_F5 = 116;
	private const uint VK_DELETE = 46;
	private const uint DKP = 80;
	private const uint K_A = 65;
	private const uint K_D = 68;
	private const uint K_S = 83;
	private const uint K_U = 85;
	/// <summary>
	/// IDOK is compared with the choose dialog's Result, while YES and CANCEL are compared with the
	/// value YesNoCancelBox returns.
	/// </summary>
	private const int IDOK = 1;
	private const int YES = 1;
	private const int CANCEL = 3;

	/// <summary>
	/// Set by QueryClose once closing is allowed, so later Resize events skip _Resize.
	/// </summary>
	protected bool lClosing;
	/// <summary>
	/// When set, FillData also refreshes the toolbar's next/previous items.
	/// </summary>
	protected bool lNextPrevNaviagation;
	/// <summary>
	/// The article or room whose occurrences are listed; most handlers return at once while it is
	/// empty.
	/// </summary>
	protected DBItem oItem;
	protected ListView oListView;
	protected EquipmentListType oListType;
	protected OccurrenceListWindow oItemsListWindow;
	protected SaveChangeListButtonDrawer oBD;
	protected ArticleManager oArticleManager;
	public abstract void CopyFrom(params Usual[] kParam);

	public abstract void CopyTo(params Usual[] kParam);

	public abstract void DoMenuInit(_Menu oMenu);

	public abstract bool EditOccurrence(params Usual[] kParam);

	public abstract Array GetOccurrenceObjectsFromItem(DBItem oItem, FieldQueryParts oExtra);

	/// <summary>
	/// Builds a child of the selected occurrence's article with id 0, a copy of the parent's core
	/// data and the parent link. Only after the new article saves successfully is it opened and put
	/// in place of the selected occurrence's article.
	/// </summary>
	public virtual void ArticleMenuNewChildArticle(params Usual[] kParam)
	{
		Article oArtOfItem;
		Article oNewArt;
		ArticleOccurrence oOccOfArt;

		oOccOfArt = (ArticleOccurrence)oItemsListWindow.GetSelectedDBRecord();
		if (Empty(oOccOfArt))
		{
			return;
		}
		oArtOfItem = oOccOfArt.Article;
		if (! Empty(__Usual.op_Implicit(oArtOfItem)))
		{
			oNewArt = new Article(0, oProject);
			oArtOfItem.CopyCoreDataTo(oNewArt);
			oNewArt.ParentArticle = oArtOfItem;
			if (oNewArt.Save())
			{
				oArticleManager.OpenArticle(oNewArt, null);

				DoSwitchArticleWith(oNewArt);
			}
		}
		return;
	}

	/// <summary>
	/// The chosen save kind is reported to the controller before Save runs, because Save reads
	/// SaveUsingChangeList and SaveUsingLogNote from that controller.
	/// </summary>
	public virtual void ButtonSave(params Usual[] kParam)
	{
		oBD.SaveButtonController.SaveMethodCalled(new __Symbol("BUTTONSAVE"));
		Save();
	}

	/// <summary>
	/// Needs a loaded item, a selected occurrence and that occurrence's article. The new window
	/// gets this list window through ListWindow.
	/// </summary>
	public virtual void OpenSubArticleQuantityWindow()
	{
		SubArticleQuantityWindow oNew;
		ArticleOccurrence oOccOfItem;

		if (! Empty(__Usual.op_Implicit(oItem)))
		{
			oOccOfItem = (ArticleOccurrence)oItemsListWindow.GetSelectedDBRecord();
			if (! Empty(__Usual.op_Implicit(oOccOfItem)))
			{
				if (! Empty(__Usual.op_Implicit(oOccOfItem.Article)))
				{
					oNew = new SubArticleQuantityWindow(this.Owner, Vulcan.__Usual.op_Implicit(oProject), __Usual.op_Implicit(oListType));
					oNew.ListWindow = oItemsListWindow;
					oNew.FillData(oOccOfItem.Article);
					oNew.Show();
				}
			}
		}
		return;
	}

	public virtual void ButtonSaveChangeList(params Usual[] kParam)
	{
		oBD.SaveButtonController.SaveMethodCalled(new __Symbol("BUTTONSAVECHANGELIST"));
		Save();
		return ;
	}

	public virtual void ButtonSaveNote(params Usual[] kParam)
	{
		oBD.SaveButtonController.SaveMethodCalled(new __Symbol("BUTTONSAVENOTE"));
		Save();
		return ;
	}

	/// <summary>
	/// Returns false at the first empty or non-editable selection, and entries handled before it
	/// keep their change. New entries leave the list at once since they were never stored. Stored
	/// ones are flagged DELETED and kept visible (NOREMOVE) until Save removes them. An empty
	/// selection returns true.
	/// </summary>
	public virtual bool DeleteSelectedOccurrence(params Usual[] kParam)
	{
		bool result;
		Occurrence oOcc;
		Array oAOcc;

		result = false;
		oAOcc = oItemsListWindow.GetSelectedDBRecords();
		for (int wI = 0; wI < ALen(oAOcc); wI++)
		{
			oOcc = (Occurrence)Usual.ToObject(oAOcc.__GetElement(wI));
			if (Empty(__Usual.op_Implicit(oOcc)) || ! oOcc.Editable)
			{
				result = false;
				return result;
			}
			if (oOcc.IsNew)
				oItemsListWindow.Remove(oOcc);
			else
			{
				oOcc.DELETED = true;
				oItemsListWindow._UpdateItem(oOcc, new __Symbol("NOREMOVE"));
			}
		}
		result = true;
		return result;
	}

	public virtual unsafe void FillData(DBItem oItem)
	{
		FieldQueryParts oExtra;


		this.oItem = oItem;
		// Query parts for the list's dynamic columns are built from its current Columns, so a
		// column change needs a reload.
		oExtra = AbstractDynamicDBRecordColumnByMethod.CreateDynDataQueryParts(oItemsListWindow.Columns);
		// Replacing Items drops any unsaved in-memory changes, which is why callers save or ask
		// first.
		oItemsListWindow.Items = GetOccurrenceObjectsFromItem(oItem, oExtra);
		if (lNextPrevNaviagation)
			DisableEnableToolBarItems();
		// Redraw of the list is suspended during the refresh, and LockWindowUpdate(null) below
		// releases it.
		LockWindowUpdate(oItemsListWindow.Handle());
		oItemsListWindow.RefreshListView();

		if (! oListView.IsEnabled())
		{
			oListView.Enable();
		}

		LockWindowUpdate(null);
		if (IsInstanceOf(Usual.ToObject(this.Owner), "PROJECTWINDOW"))
		{
			// Fokus wieder auf das ListView!!!
			oListView.SetFocus();
		}

		return;
	}

	public virtual void ShowDropDownButtonMenu(params Usual[] kParam)
	{
		oBD.SaveButtonController.ShowDropDownButtonMenu();
		return;
	}

	/// <summary>
	/// Only the first selected occurrence is switched. NOADD updates its row without adding a new
	/// one.
	/// </summary>
	public virtual void DoSwitchArticleWith(Article oArticle)
	{
		ArticleOccurrence oOcc;

		oOcc = (ArticleOccurrence)oItemsListWindow.GetSelectedDBRecord();
		if (Empty(oOcc))
		{
			return;
		}
		oOcc.Article = oArticle;
		oItemsListWindow._UpdateItem(oOcc, new __Symbol("NOADD"));
		return;

	}

	public virtual void PrintReport()
	{
		return;
	}

	public virtual void SwitchArticle(params Usual[] kParam)
	{
		DBItem oSelItem;
		ArticleChooseDialog oDlg;

		// The third argument is false here, while ArticleQuantityMenuNewQuantity passes true and
		// reads ChoosenItems; this method reads the single ChoosenItem.
		oDlg = new ArticleChooseDialog(this, oProject, false, null, oListType, false);
		oDlg.Show(3);
		oSelItem = oDlg.ChoosenItem;
		// The switch happens only when the dialog returns IDOK and an item was chosen.
		if (oDlg.Result == IDOK && ! Empty(__Usual.op_Implicit(oSelItem)))
		{
			DoSwitchArticleWith((Article)oSelItem);
		}
		return;

	}

	public virtual EquipmentListType ListType
	{
		get
		{
			return oListType;
		}
	}

	public virtual void Export2Excel()
	{
		oItemsListWindow.Export2Excel();
		return;

	}

	public override Usual MenuInit(params Usual[] kParam)
	{
		Usual oME = kParam != null && kParam.Length > 0 ? kParam[0] : default(Usual);

		// DoMenuInit is called only when the event's Menu ivar holds a _MENU; otherwise nothing is
		// initialised.
		if (IsInstanceOfUsual(IVarGet(Usual.ToObject(oME), "Menu"), "_MENU"))
		{
			DoMenuInit((_Menu)Usual.ToObject(IVarGet(Usual.ToObject(oME), "Menu")));
		}
	
		return Usual._NIL;

	}

	public virtual void ArticleMenuOpenArticle(params Usual[] kParam)
	{
		ArticleOccurrence oRAOcc;

		if (Empty(__Usual.op_Implicit(oItem)))
		{
			return;
		}

		oRAOcc = (ArticleOccurrence)oItemsListWindow.GetSelectedDBRecord();
		if (! Empty(__Usual.op_Implicit(oRAOcc)))
		{
			// Room occurrences open through the manager's occurrence-aware call, and any other
			// occurrence opens by its article.
			if (IsInstanceOfUsual(__Usual.op_Implicit(oRAOcc), "ROOMARTICLEOCCURRENCE"))
			{
				oArticleManager.OpenArticleFromOccurrence((RoomArticleOccurrence)oRAOcc, oItemsListWindow);
			}
			else
			{
				// V1.16.54.108 natürlich nach der Artikelbezeichnung und nicht nach der Bestellnummer öffnen!!!
				oArticleManager.OpenArticle(oRAOcc.Article, oItemsListWindow);
			}
		}

		return;

	}

	public virtual void Export2Word()
	{
		oItemsListWindow.Export2Word();
		return;

	}

	public virtual Usual OnKey(params Usual[] kParam)
	{
		Usual oCon = kParam != null && kParam.Length > 0 ? kParam[0] : default(Usual);
		Usual wKeyCode = kParam != null && kParam.Length > 1 ? kParam[1] : default(Usual);

		// Ctrl+P prints, and a plain P falls through every branch and does nothing. PrintReport is
		// empty here unless a subclass overrides it.
		if (GetKeyState(VK_CONTROL) < 0 && wKeyCode == DKP)
		{
			PrintReport();
		}
		else if (wKeyCode == VK_F5)
		{
			// Neu Laden
			FillDataSavingFirst(Vulcan.__Usual.op_Implicit(oItem));
		}
		else if (wKeyCode == K_A)
		{
			// V1.16.54.118
			if ((int)oProject.User.EquipmentRights <= 2)
			{
				// The A, Delete/D, U and Ctrl+S branches run only when EquipmentRights is 2 or
				// lower. A, D and U do not check Ctrl.
				ArticleQuantityMenuNewQuantity();
			}
		}
		else if (wKeyCode == VK_DELETE || wKeyCode == K_D)
		{
			// V1.16.54.118
			if ((int)oProject.User.EquipmentRights <= 2)
			{
				// Ctrl+Delete or Ctrl+D marks every occurrence, while without Ctrl only the
				// selection is deleted.
				if (GetKeyState(VK_CONTROL) < 0)
				{
					DeleteAll();
				}
				else
				{
					DeleteSelectedOccurrence();
				}
			}
		}
		else if (wKeyCode == K_U)
		{
			// Undelete
			// V1.16.54.118
			if ((int)oProject.User.EquipmentRights <= 2)
			{
				UndeleteSelectedQuantity();
			}
		}
		else if ((GetKeyState(VK_CONTROL) < 0 && wKeyCode == K_S))
		{
			// V1.16.54.118
			if ((int)oProject.User.EquipmentRights <= 2)
			{
				// Plain S matches no branch, because this test needs Ctrl to be held.
				Save();
			}
		}
		return Usual._NIL;
	}

	/// <summary>
	/// Empty here; Resize and ToolBarHeightChanged call it, so subclasses place their controls in
	/// an override.
	/// </summary>
	public virtual void _Resize(params Usual[] kParam)
	{
		return;
	}

	public virtual void ArticleQuantityMenuDeleteAll(params Usual[] kParam)
	{
		DeleteAll();
		return;

	}

	public virtual void ArticleQuantityMenuDeleteQuantity(params Usual[] kParam)
	{
		DeleteSelectedOccurrence();
		return;

	}

	public virtual Usual OnReturnKeyDown(params Usual[] kParam)
	{
		Usual oCon = kParam != null && kParam.Length > 0 ? kParam[0] : default(Usual);

		/// <summary>
		/// Bei Geben der Enter-Taste im Text eingeben die Positions-Eigenschaften auslesen.
		/// <seealso cref="OnReturnKeyDown" />
		/// </summary>


		if (GetKeyState(VK_CONTROL) < 0)
		{
			ArticleMenuOpenArticle();
		}
		else
		{
			EditOccurrence();
		}
		return Usual._NIL;

	}

	public virtual void ArticleQuantityMenuNewQuantity(params Usual[] kParam)
	{
		ArticleChooseDialog oDlg;
		Article oSelectedArticle;
		ArticleOccurrence oOccurrence;
		Array aChoosen;
		
		if (Empty(__Usual.op_Implicit(oItem)))
		{
			return;
		}

		Library.Functions.ShowWaitCursor();
		// Multi-select dialog filtered to articles with article_permission 2 or lower; a Result of
		// 0 ends without adding anything.
		oDlg = new ArticleChooseDialog(this, oProject, true, "article_permission <= 2", oListType);
		oDlg.Show(3);
		if (oDlg.Result == 0)
		{
			return;
		}

		aChoosen = oDlg.ChoosenItems;
		for (int wI = 0; wI < ALen(aChoosen); wI++)
		{
			oSelectedArticle = (Article)Usual.ToObject(aChoosen.__GetElement(wI));
			// V1.16.54.117 Rechtecheck!!! 
			if ((bool)CheckRights(__Usual.op_Implicit(oSelectedArticle)))
			{
				// Only articles and rooms can create occurrences; any other item type throws
				// ApplicationException.
				if (IsInstanceOfUsual(__Usual.op_Implicit(oItem), "ARTICLE"))
				{
					oOccurrence = ((Article)oItem).CreateOccurrence(oSelectedArticle, (Article)oItem, oListType);
				}
				else if (IsInstanceOfUsual(__Usual.op_Implicit(oItem), "ABSTRACTROOM"))
				{
					oOccurrence = ((AbstractRoom)oItem).CreateOccurrence(oSelectedArticle, oItem, oListType);
				}
				else
				{
					throw new ApplicationException();
				}
				// Each new occurrence starts at quantity 1 and is only added to the list; it is
				// stored by the next Save.
				oOccurrence.Quantity = 1;
				oItemsListWindow.Add(oOccurrence);
			}
		}
		Library.Functions.ShowNormalCursor();
		return;

	}

	public virtual void ArticleQuantityMenuUndeleteQuantity(params Usual[] kParam)
	{
		UndeleteSelectedQuantity();
		return;

	}

	public virtual void LogMenuShowQuantityLogWindow(params Usual[] kParam)
	{
		return;
	}

	public virtual Usual SendCloseWindow(params Usual[] kParam)
	{
		// Closing is delegated to the owner when it offers SENDCLOSEWINDOW, and only otherwise
		// does this window end itself.
		if (IsMethod(Usual.ToObject(this.Owner), "SENDCLOSEWINDOW"))
		{
			Send(this.Owner, new __Symbol("SENDCLOSEWINDOW"));
		}
		else
		{
			EndWindow();
		}

		return Usual._NIL;

	}

	/// <summary>
	/// Permission hook for ArticleQuantityMenuNewQuantity; it accepts every article here.
	/// </summary>
	public virtual Usual CheckRights(params Usual[] kParam)
	{
		Usual oArticle = kParam != null && kParam.Length > 0 ? kParam[0] : default(Usual);

		return true;

	}

	public virtual void DeleteAll(params Usual[] kParam)
	{
		ArticleOccurrence oOcc;
		Array aOccurrences;

		if (Empty(__Usual.op_Implicit(oItem)))
		{
			return;
		}

		// A clone is iterated because Remove takes new entries out of the list's Items during the
		// loop.
		aOccurrences = AClone(OccurrenceObjects);
		for (int wI = 0; wI < ALen(aOccurrences); wI++)
		{
			// Items are cast to ArticleOccurrence, so every listed entry must be one.
			oOcc = (ArticleOccurrence)Usual.ToObject(aOccurrences.__GetElement(wI));
			if (oOcc.IsNew)
			{
				// Neue Position gleich aus der Liste entfernen
				oItemsListWindow.Remove(oOcc);
			}
			else
			{
				oOcc.DELETED = true;
				oItemsListWindow._UpdateItem(oOcc, new __Symbol("NOREMOVE"));
			}
		}
		return;

	}

	public override Usual Notify(params Usual[] kParam)
	{

		Usual slEvent = kParam != null && kParam.Length > 0 ? kParam[0] : default(Usual);
		Usual uValue = kParam != null && kParam.Length > 1 ? kParam[1] : default(Usual);

		// Column changes need a reload because FillData builds its query from the columns; with an
		// empty list nothing happens.
		if (slEvent == new __Symbol("COLUMNSETTINGSCHANGED") && ! Empty(OccurrenceObjects))
		{
			Array aOccurrences;
			int wC, wCount;
			bool lShowChangeListDlg = false;
			Occurrence oOcc;

			// Prüfen ob offene Änderungen vorliegen
			aOccurrences = OccurrenceObjects;
			wCount = (int)ALen(aOccurrences);
			for (int wI = 0; wI < wCount; wI++)
			{
				oOcc = (Occurrence)Usual.ToObject(aOccurrences.__GetElement(wI));
				if (! Empty(__Usual.op_Implicit(oOcc)) && (oOcc.HasChanged || oOcc.IsNew || oOcc.IsDeleted))
				{
					lShowChangeListDlg = true;
				}
			}

			if (lShowChangeListDlg)
			{
				// Abfragen, ob diese Änderungen vorher gespeichert werden müssen!
				wC = Library.Functions.YesNoCancelBox(Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Language.GetLang("LANG_DATA_CHANGED_DESC"), this);
				// Only Yes saves; No and Cancel both go on to the reload, which discards the
				// unsaved changes.
				if (wC == YES)
				{
					Save();
				}
			}

			// Datensätze neu anhängen, alle Datensätze löschen, man arbeitet ab jetzt offline!
			FillData(oItem);
		}

		return Usual._NIL;

	}

	public override Usual Resize(params Usual[] kParam)
	{
		Usual oRE = kParam != null && kParam.Length > 0 ? kParam[0] : default(Usual);

		// The base split view resizes first; _Resize runs only once the list view and toolbar
		// exist and the window is not closing.
		base.Resize(oRE);
		// Fenster auch resizen, wenn die Position der Buttons etc ändert
		if (! Empty(oListView) && ! Empty(this.ToolBar))
		{
			// V1.16.54.108
			if (lClosing)
			{
				return Usual._NIL;
			}

			_Resize();
		}
		return Usual._NIL;

	}

	public override Usual EndWindow(params Usual[] kParam)
	{
		Usual l = kParam != null && kParam.Length > 0 ? kParam[0] : default(Usual);

		// The owner is told before the base EndWindow runs, and only if it offers ENDWINDOWPARENT.
		if (IsMethod(Usual.ToObject(this.Owner), "ENDWINDOWPARENT"))
		{
			Send(this.Owner, new __Symbol("ENDWINDOWPARENT"));
		}

		return base.EndWindow(l);

	}

	public override Usual ToolBarHeightChanged(params Usual[] kParam)
	{

		// The split panes are recomputed first, then _Resize places controls inside them.
		__ResizeSplitView();
		_Resize();
		return Usual._NIL;

	}

	public override Usual FocusChange(params Usual[] kParam)
	{
		Usual oFCE = kParam != null && kParam.Length > 0 ? kParam[0] : default(Usual);

		// Wenn das Fenster den Fokus erhält, dann immer dosent im Fokus halten!
		if ((bool)IVarGet(Usual.ToObject(oFCE), "GotFocus"))
		{
			oItemsListWindow.SetFocus();
		}
		return Usual._NIL;

	}

	public virtual Array OccurrenceObjects
	{
		get
		{
			return oItemsListWindow.Items;
		}
	}

	public override Usual QueryClose(params Usual[] kParam)
	{
		int wSave;
		Occurrence oOccurrence;
		Array oOccurrences;

		oOccurrences = OccurrenceObjects;
		// Only the first pending change prompts; Yes saves, No closes without saving, Cancel or a
		// failed save keeps the window open.
		for (int wI = 0; wI < ALen(oOccurrences); wI++)
		{
			oOccurrence = (Occurrence)Usual.ToObject(oOccurrences.__GetElement(wI));
			if (oOccurrence.HasChanged || oOccurrence.IsNew || oOccurrence.IsDeleted)
			{
				wSave = Library.Functions.YesNoCancelBox(Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Language.GetLang("LANG_DATA_CHANGED_DESC"), this);

				if (wSave == YES)
				{
					if (! Save())
					{
						return false;
					}
				}
				else if (wSave == CANCEL)
				{
					return false;
				}
				break;
			}
		}
		// Reached only when closing proceeds: no pending change, No, or a successful save.
		lClosing = true;

		return true;

	}

	public virtual bool Save(params Usual[] kParam)
	{
		bool result;	
		ChangeListManager oCLM = null;
		Occurrence oOcc;
		Array oAOcc;
		int wI;
		int wC;
		bool lSave = false;
		bool lChangeListNote;
		bool lLog = false;
		bool lUseChangeList;
		bool lSuccess;

		result = false;
		if (Empty(__Usual.op_Implicit(oItem)))
		{
			return result;
		}

		oAOcc = OccurrenceObjects;
		for (wI = 0; wI < ALen(oAOcc); wI++)
		{
			oOcc = (Occurrence)Usual.ToObject(oAOcc.__GetElement(wI));
			// The first pass only checks for pending work; with none, Save returns true without a
			// wait cursor, a log or a reload.
			if ((oOcc.IsNew || oOcc.IsDeleted || oOcc.HasChanged))
			{
				lSave = true;
				break;
			}
		}
		if (! lSave)
		{
			return true;
		}
		Library.Functions.ShowWaitCursor();

		if (! Empty(__Usual.op_Implicit(oBD)))
		{
			lUseChangeList = oBD.SaveButtonController.SaveUsingChangeList;
			lChangeListNote = oBD.SaveButtonController.SaveUsingLogNote;
			if (lUseChangeList || lChangeListNote)
			{
				oCLM = (ChangeListManager) oProject.ChangeListManager;
				// If the change-list log cannot begin, Save returns false before any occurrence is
				// written.
				if (! oCLM.BeginLogToChangeList(lChangeListNote, this))
				{
					return false;
				}

				lLog = true;
			}
		}
		lSuccess = true;
		oAOcc = OccurrenceObjects;
		wC = (int)ALen(oAOcc);
		for (wI = 0; wI < wC; wI++)
		{
			oOcc = (Occurrence)Usual.ToObject(oAOcc.__GetElement(wI));
			if (oOcc.IsDeleted)
			{
				// Deleted entries are removed rather than saved. After a successful Remove, wI and
				// wC step back so the entry shifted into this slot is not skipped. For example,
				// with [A deleted, B changed] and wC 2, removing A gives wI -1 and wC 1, so the
				// next pass reads B at index 0.
				if (oItemsListWindow.Remove(oOcc))
				{
					wI -= 1;
					wC -= 1;
				}
				else
				{
					lSuccess = false;
					break;
				}
			}
			else if (! oOcc.Save())
			{
				lSuccess = false;
				break;
			}
		}
		// The log is committed only when every removal and save succeeded, and is rolled back
		// otherwise.
		if (lLog)
		{
			if (lSuccess)
			{
				oCLM.CommitLogToChangeList();
			}
			else
			{
				oCLM.RollbackLogToChangeList();
			}
		}
		// The list is reloaded even after a failure, so entries saved before the break show their
		// stored state. The method returns false when a save or removal failed.
		FillData(oItem);
		Library.Functions.ShowNormalCursor();
		return lSuccess;

	}
	
	public virtual void UndeleteSelectedQuantity(params Usual[] kParam)
	{
		Array aOccurrences;
		Occurrence oOccurrence;

		if (Empty(__Usual.op_Implicit(oItem)))
		{
			return;
		}

		aOccurrences = oItemsListWindow.GetSelectedDBRecords();
		for (int wI = 0; wI < ALen(aOccurrences); wI++)
		{
			oOccurrence = (Occurrence)Usual.ToObject(aOccurrences.__GetElement(wI));
			// Clearing DELETED restores entries flagged for deletion; new entries that were
			// already removed are not in the list and cannot come back.
			oOccurrence.DELETED = false;
		}
		// The flags change on the objects, so the selected rows are redrawn afterwards.
		oItemsListWindow.UpdateSelectedItems();
		return;

	}
}
