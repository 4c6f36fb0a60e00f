/*
 * Edits one or more existing-equipment records in a detail dialog. _DrawControls lays out four
 * groups of bound fields plus the article, specification and room pickers, and ToggelButtons keeps
 * their select and clear buttons in step with the current values, the read-only state and the
 * user's responsibility permissions. Choosing or clearing an article writes it to every record in
 * aItems, resets the specification status text and then unassigns the room. Load fills aItems and
 * the pickers and only then resets lHasChanged, because the Article and Room setters mark the
 * dialog as changed. lWithCheckBoxes switches between multi-record editing, with a checkbox beside
 * the article, and single-record editing with the specification and room pickers.
 */
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Languages;
using Library;
using Torvoza.Galtenix.Classes;
using VulcanRTFuncs;


/// <summary>
/// Exposes the article, room and specification actions as overrides that the pickers and the base
/// dialog call by name.
/// </summary>
public class ExistingEquipmentDetailDialog : Vo.ProjectLibrary.MultipleDBItemDetailDialog
{
	/// <summary>
	/// Created with the name ChooseRoom; its text comes only from the Room setter, since
	/// _DrawControls makes it read-only.
	/// </summary>
	protected Vo.ProjectLibrary.GUIElementButton oGERoom;

	protected Vo.ProjectLibrary.GUIElementButton oGEArticle;

	/// <summary>
	/// Created only when lWithCheckBoxes is false, so LoadExistingArticleSpecStatus and the
	/// specification check at the end of ToggelButtons test that flag before using it.
	/// </summary>
	protected Vo.ProjectLibrary.GUIElementButton oGEArticleSpec;

	/// <summary>
	/// Kept so SetFocusInDefaultControl can focus the name field.
	/// </summary>
	protected Vo.ProjectLibrary.GUIElement oGEName;

	/// <summary>
	/// Set through the ListWindow setter and handed on to the specification window wrapper.
	/// </summary>
	protected Vo.Library.ListWindowCommon oListWindow;

	/// <summary>
	/// The last article given to the Article setter; ToggelButtons reloads it and reads its
	/// Responsibility for the permission checks.
	/// </summary>
	protected Torvoza.Galtenix.Classes.Article oArticle;

	[ClipperCallingConventionAttribute(new string[] { })]
	public override void _DrawControls(params __Usual[] a)
	{
		oContainer = new Vo.ProjectLibrary.GUIElementDBItemContainer();
		Vo.ProjectLibrary.DynamicGUIDrawer		oDrawer;
		Vulcan.VO.BoundingBox		obb;
		Vo.ProjectLibrary.DrawerProperties		dp;
		ExistingArticleManager		em = (ExistingArticleManager) this.oProject.ExistingArticleManager;
		oDrawer = new Vo.ProjectLibrary.DynamicGUIDrawer();
		this.oGEName = new GUIElementText();
		this._AddControl(oDrawer, Language.GetLang("LANG_EQUIPMENT_NAME"), this.oGEName, new __Symbol("TEXTVALUE"), new __Symbol("NAME"));
		this._AddControl(oDrawer, Language.GetLang("LANG_MODEL"), new Vo.ProjectLibrary.GUIElementText(), new __Symbol("TEXTVALUE"), new __Symbol("MODEL"));
		this._AddControl(oDrawer, Language.GetLang("LANG_MANUFACTURE"), new Vo.ProjectLibrary.GUIElementText(), new __Symbol("TEXTVALUE"), new __Symbol("MANUFACTURE"));
		this._AddControl(oDrawer, Language.GetLang("LANG_CODE"), new Vo.ProjectLibrary.GUIElementText(), new __Symbol("TEXTVALUE"), new __Symbol("ARTICLECODE"));
		this._AddControl(oDrawer, Language.GetLang("LANG_SUPPLIER"), new Vo.ProjectLibrary.GUIElementText(), new __Symbol("TEXTVALUE"), new __Symbol("SUPPLIER"));
		this._AddControl(oDrawer, Language.GetLang("LANG_STATUS"), new Vo.ProjectLibrary.GUIElementComboBox((__Usual) em.Status), new __Symbol("TEXTVALUE"), new __Symbol("STATUS"));
		this._AddControl(oDrawer, Language.GetLang("LANG_PURCHASE_DATE"), new Vo.ProjectLibrary.GUIElementDateTimePicker(), new __Symbol("SELECTEDDATE"), new __Symbol("PURCHASEDATE"));
		this._AddControl(oDrawer, Language.GetLang("LANG_DIFFERENT_SPEC"), new Vo.ProjectLibrary.GUIElementMultiLine((__Usual) new __Array(new __Usual[] { (__Usual) 140, (__Usual) 2 }), (__Usual) 2), new __Symbol("TEXTVALUE"), new __Symbol("DIFFERENTSPECCOMMENT"));
		this._AddControl(oDrawer, Language.GetLang("LANG_OTHER_COMMENT"), new Vo.ProjectLibrary.GUIElementMultiLine(), new __Symbol("TEXTVALUE"), new __Symbol("COMMENT"));
		// The first column starts at x 10, 5 below the canvas height; the bounding box it returns
		// positions the groups that follow.
		obb = (Vulcan.VO.BoundingBox) __Usual.ToObject(this.Draw((__Usual) oDrawer, (__Usual) new Vulcan.VO.Point((__Usual) 10, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height") - (__Usual) 5)));
		oDrawer = new Vo.ProjectLibrary.DynamicGUIDrawer();
		this._AddControl(oDrawer, Language.GetLang("LANG_REG_NO"), new Vo.ProjectLibrary.GUIElementText((__Usual) new Vulcan.VO.Dimension(60, 20)), new __Symbol("TEXTVALUE"), new __Symbol("REGISTRATIONNO"));
		this._AddControl(oDrawer, Language.GetLang("LANG_PRICE"), new Vo.ProjectLibrary.GUIElementNumeric(7, (__Usual) 0, (__Usual) new Vo.Library.priceFieldSpec(), (__Usual) new Vulcan.VO.Dimension(60, 20)), new __Symbol("VALUE"), new __Symbol("PRICE"));
		this._AddControl(oDrawer, Language.GetLang("LANG_TRANSFER_COST"), new Vo.ProjectLibrary.GUIElementNumeric(7, (__Usual) 0, (__Usual) new Vo.Library.priceFieldSpec(), (__Usual) new Vulcan.VO.Dimension(60, 20)), new __Symbol("VALUE"), new __Symbol("TRANSFERCOST"));
		this._AddControl(oDrawer, Language.GetLang("LANG_UPGRADE_COST"), new Vo.ProjectLibrary.GUIElementNumeric(7, (__Usual) 0, (__Usual) new Vo.Library.priceFieldSpec(), (__Usual) new Vulcan.VO.Dimension(60, 20)), new __Symbol("VALUE"), new __Symbol("UPGRADECOST"));
		this._AddControl(oDrawer, Language.GetLang("LANG_VALUE"), new Vo.ProjectLibrary.GUIElementNumeric(7, (__Usual) 0, (__Usual) new Vo.Library.priceFieldSpec(), (__Usual) new Vulcan.VO.Dimension(60, 20)), new __Symbol("VALUE"), new __Symbol("VALUE"));
		// The price column is placed 10 to the right of the first column's right edge and aligned
		// with its top.
		obb = (Vulcan.VO.BoundingBox) __Usual.ToObject(this.Draw((__Usual) oDrawer, (__Usual) new Vulcan.VO.Point(obb.Right + 10, obb.Top)));
		dp		= new Vo.ProjectLibrary.DrawerProperties();
		dp.DrawBorder = true;
		dp.BorderLabel = Language.GetLang("LANG_PRESENT_PLACEMENT");
		dp.BorderPadding = 5;
		dp.VerticalSpacingBetweenRows = 5;
		dp.CaptionHeightBelowBorder = 10;
		dp.GroupWidth = 250;
		oDrawer = new Vo.ProjectLibrary.DynamicGUIDrawer(__Usual.op_Implicit(dp));
		this._AddControl(oDrawer, Language.GetLang("LANG_BUILDING"), new Vo.ProjectLibrary.GUIElementText(), new __Symbol("TEXTVALUE"), new __Symbol("CURRENTBUILDING"));
		this._AddControl(oDrawer, Language.GetLang("LANG_DEPARTMENT_LEVEL1"), new Vo.ProjectLibrary.GUIElementText(), new __Symbol("TEXTVALUE"), new __Symbol("CURRENTLEVEL1"));
		this._AddControl(oDrawer, Language.GetLang("LANG_SECTION_LEVEL2"), new Vo.ProjectLibrary.GUIElementText(), new __Symbol("TEXTVALUE"), new __Symbol("CURRENTLEVEL2"));
		this._AddControl(oDrawer, Language.GetLang("LANG_CURRENT_ROOMNAME"), new Vo.ProjectLibrary.GUIElementText(), new __Symbol("TEXTVALUE"), new __Symbol("CURRENTROOM"));
		// The placement group goes 10 to the right of the price column, which moves obb to the
		// placement box.
		obb = (Vulcan.VO.BoundingBox) __Usual.ToObject(this.Draw((__Usual) oDrawer, (__Usual) new Vulcan.VO.Point(obb.Right + 10, obb.Top)));
		this.oGEArticle = new Vo.ProjectLibrary.GUIElementButton((__Usual) "ChooseArticle", (__Usual) 1);
		this.oGERoom = new Vo.ProjectLibrary.GUIElementButton((__Usual) "ChooseRoom", (__Usual) 1);
		dp.BorderLabel = Language.GetLang("LANG_ATTACHED_ROOM_ARTICLE");
		oDrawer = new Vo.ProjectLibrary.DynamicGUIDrawer(__Usual.op_Implicit(dp));
		Vo.ProjectLibrary.GUIElementLogical		oGELogical = null;
		// In multi-record mode the article row is a checkbox plus the article picker, and no
		// specification or room row is added.
		if (this.lWithCheckBoxes)
		{
			oGELogical = new Vo.ProjectLibrary.GUIElementLogical();
			oDrawer.Add((__Usual) Language.GetLang("LANG_ARTICLE"), (__Usual) new __Array(new __Usual[] { (__Usual) oGELogical, (__Usual) this.oGEArticle }));
		}
		else
		{
			// In single-record mode the specification button and the room picker are added, each
			// in its own row under the article.
			oDrawer.Add((__Usual) new __Array(new __Usual[] {
				(__Usual) new Vo.ProjectLibrary.GUIElementFixedText((__Usual) Language.GetLang("LANG_ARTICLE")), 
				(__Usual) this.oGEArticle }));
			this.oGEArticleSpec = new Vo.ProjectLibrary.GUIElementButton((__Usual) "EditExistingArticleSpec", (__Usual) 2);
			oDrawer.Add((__Usual) Language.GetLang("LANG_SPESIFICATION"), (__Usual) this.oGEArticleSpec);
			oDrawer.Add((__Usual) new __Array(new __Usual[] {
				(__Usual) new Vo.ProjectLibrary.GUIElementFixedText((__Usual) Language.GetLang("LANG_ROOM")), 
				(__Usual) this.oGERoom }));
		}
		// The attached group is drawn under the placement group at its left edge, using the
		// drawer's own Draw with this dialog as owner.
		obb = oDrawer.Draw(__Usual.op_Implicit(this), (__Usual) new Vulcan.VO.Point(obb.Left, obb.Bottom));
		if (this.lWithCheckBoxes)
		{
			// Registers the checkbox and article pair with the dialog's elements, and AddChild
			// ties the article picker to the checkbox.
			VulcanRTFuncs.Functions.AAdd(this.aGUIElements, (__Usual) new __Array(new __Usual[] { (__Usual) oGELogical, (__Usual) this.oGEArticle }));
			oGELogical.AddChild(this.oGEArticle);
		}
		((Vo.ProjectLibrary.GUIElement) this.oGERoom).SetReadOnly(true);
		this._PostDrawControls(this.aGUIElements);
	}

	[ClipperCallingConventionAttribute(new string[] { })]
	public override void ToggelButtons(params __Usual[] a)
	{
		// In multi-record mode only the article buttons are toggled; clear is enabled only while
		// an article is shown.
		if (this.lWithCheckBoxes)
		{
			if (VulcanRTFuncs.Functions.Empty(this.oGEArticle.Value))
			{
				((Vulcan.VO.Control) this.oGEArticle.ClearButton).Disable();
				((Vulcan.VO.Control) this.oGEArticle.SelectButton).Enable();
			}
			else
			{
				((Vulcan.VO.Control) this.oGEArticle.ClearButton).Enable();
				((Vulcan.VO.Control) this.oGEArticle.SelectButton).Enable();
			}
		}
		else
		{
			// The picker text boxes stay read-only, so values change only through the buttons.
			this.oGEArticle.Control.ReadOnly = (__Usual) true;
			this.oGEArticleSpec.Control.ReadOnly = (__Usual) true;
			this.oGERoom.Control.ReadOnly = (__Usual) true;
			// With no article, the room cannot be chosen and the specification cannot be opened,
			// because ChooseRoom reads ea.Article.ID; select stays disabled only when the dialog
			// is read-only.
			if (VulcanRTFuncs.Functions.Empty(this.oGEArticle.Value))
			{
				((Vulcan.VO.Control) this.oGERoom.SelectButton).Disable();
				((Vulcan.VO.Control) this.oGERoom.ClearButton).Disable();
				((Vulcan.VO.Control) this.oGEArticle.ClearButton).Disable();
				if (!this.lIsReadOnly)
				{
					((Vulcan.VO.Control) this.oGEArticle.SelectButton).Enable();
				}
				((Vulcan.VO.Control) this.oGEArticleSpec.SelectButton).Disable();
			}
			else
			{
				((Vulcan.VO.Control) this.oGERoom.SelectButton).Enable();
				((Vulcan.VO.Control) this.oGERoom.ClearButton).Disable();
				((Vulcan.VO.Control) this.oGEArticle.ClearButton).Enable();
				((Vulcan.VO.Control) this.oGEArticle.SelectButton).Enable();
				((Vulcan.VO.Control) this.oGEArticleSpec.SelectButton).Enable();
			}
			// This runs after the article branch, so with an empty article but a room still shown,
			// the room select and clear buttons end up enabled again.
			if (VulcanRTFuncs.Functions.Empty(this.oGERoom.Value))
			{
				((Vulcan.VO.Control) this.oGERoom.ClearButton).Disable();
			}
			else
			{
				((Vulcan.VO.Control) this.oGERoom.SelectButton).Enable();
				((Vulcan.VO.Control) this.oGERoom.ClearButton).Enable();
			}
		}
		// Reloads the article with no query so the permission check reads its current
		// Responsibility.
		if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oArticle)))
		{
			this.oArticle.Load((Vo.Library.SQLQuery) null);
		}
		// With no article both flags are true; level 2 governs the article and room buttons, and
		// level 1 the specification button.
		bool lCanEdit = !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oArticle)) ? this.oProject.User.HasResponsibilityPermission(this.oArticle.Responsibility, 2) : true;
		bool lCanEditSpec = !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oArticle)) ? this.oProject.User.HasResponsibilityPermission(this.oArticle.Responsibility, 1) : true;
		if (!lCanEdit)
		{
			((Vulcan.VO.Control) this.oGEArticle.SelectButton).Disable();
			((Vulcan.VO.Control) this.oGEArticle.ClearButton).Disable();
			((Vulcan.VO.Control) this.oGERoom.SelectButton).Disable();
			((Vulcan.VO.Control) this.oGERoom.ClearButton).Disable();
		}
		if (!lCanEditSpec && !this.lWithCheckBoxes)
		{
			((Vulcan.VO.Control) this.oGEArticleSpec.SelectButton).Disable();
		}
	}

	[ClipperCallingConventionAttribute(new string[] { })]
	public override void ChooseRoom(params __Usual[] a)
	{
		__Array		aOccurrence;
		int		ia;
		int		ira;
		ExistingArticle		ea = (ExistingArticle) this.oItem;
		// The selector lists occurrences of the current item's article, so this needs ea.Article
		// to be set.
		OccurrenceSelectorDialog		osd = new OccurrenceSelectorDialog(__Usual.op_Implicit(this), (__Usual) this.oProject, (__Usual) ea.Article.ID);
		((Vo.Library.ResizableDialog) osd).Show((__Usual) 3);
		Library.Functions.ShowWaitCursor();
		// Only a result of 1 is acted on; any other result just refreshes the buttons.
		if (((Vulcan.VO.DialogWindow) osd).Result == 1)
		{
			aOccurrence = osd.GetSelectedOccurrence();
			// An empty selection restores the cursor and returns before ToggelButtons runs.
			if (VulcanRTFuncs.Functions.Empty((__Usual) aOccurrence))
			{
				Library.Functions.ShowNormalCursor();
				return;
			}
			// Elements 0 and 2 of the selection go to AssignRoom, and both must be non-empty, i.e.
			// non-zero.
			ia = (int) aOccurrence.__GetElement(0);
			ira = (int) aOccurrence.__GetElement(2);
			if (!VulcanRTFuncs.Functions.Empty((__Usual) ia) && !VulcanRTFuncs.Functions.Empty((__Usual) ira))
			{
				// The Room setter shows the returned room and sets lHasChanged.
				this.Room = ea.AssignRoom(ia, ira);
			}
		}
		this.ToggelButtons();
		Library.Functions.ShowNormalCursor();
	}

	public override Torvoza.Galtenix.Classes.Article Article
	{
		set
		{
			string		lcArticle = "";
			ExistingArticle		eq;
			// Every item in aItems gets the article; lHasChanged is set only when there is at
			// least one item.
			uint		nItems = VulcanRTFuncs.Functions.ALen(this.aItems);
			if (nItems > 0)
			{
				for (int ii = 0; ii < nItems; ii++)
				{
					eq = (ExistingArticle) __Usual.ToObject(this.aItems.__GetElement(ii));
					eq.Article = value;
				}
				this.lHasChanged = true;
			}
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(value)))
			{
				// For example, article number 1001 named Chair is shown as "1001 - Chair".
				lcArticle = value.ArticleNumber + " - " + value.Name;
			}
			else
			{
				lcArticle = "";
			}
			this.oArticle = value;
			this.oGEArticle.SetMethodResult(lcArticle, lcArticle);
		}
	}

	[ClipperCallingConventionAttribute(new string[] { })]
	public override void ChooseArticle(params __Usual[] a)
	{
		// The filter string is passed straight to the chooser.
		ArticleChooseDialog		oDialog = new ArticleChooseDialog(this, this.oProject, false, "article_permission <= 2");
		oDialog.Show((__Usual) 3);
		if (((Vulcan.VO.DialogWindow) oDialog).Result == 1)
		{
			this.Article = (Torvoza.Galtenix.Classes.Article) oDialog.ChoosenItem;
			// Passing true shows the status as not changed for the newly chosen article; the room
			// is then unassigned and the buttons are refreshed.
			this.LoadExistingArticleSpecStatus(true);
			this.ClearChooseRoom();
		}
	}

	[ClipperCallingConventionAttribute(new string[] { })]
	public override void ClearChooseArticle(params __Usual[] a)
	{
		this.Article = null;
		this.LoadExistingArticleSpecStatus(true);
		this.ClearChooseRoom();
	}

	[ClipperCallingConventionAttribute(new string[] { })]
	public override void ClearChooseRoom(params __Usual[] a)
	{
		ExistingArticle		eq;
		// Single mode unassigns oItem and clears the picker text; multi mode unassigns each item
		// in aItems and leaves the picker text as it is.
		if (!this.lWithCheckBoxes)
		{
			eq = (ExistingArticle) this.oItem;
			eq.DeAssignRoom();
			this.Room = null;
		}
		else
		{
			uint		nItems = VulcanRTFuncs.Functions.ALen(this.aItems);
			for (int ii = 0; ii < nItems; ii++)
			{
				eq = (ExistingArticle) __Usual.ToObject(this.aItems.__GetElement(ii));
				eq.DeAssignRoom();
			}
		}
		this.lHasChanged = true;
		this.ToggelButtons();
	}

	[ClipperCallingConventionAttribute(new string[] { })]
	public override void EditExistingArticleSpec(params __Usual[] a)
	{
		ExistingArticleSpesificationWindowWrapper		oSpecWindow;
		if (VulcanRTFuncs.Functions.Empty((__Usual) this.oItem))
		{
			Library.Functions.DebugOutput((__Usual) "ERROR: empty item - not opening spec.");
		}
		else
		{
			ExistingArticle		ea = (ExistingArticle) this.oItem;
			// With unsaved changes the user must confirm and Save must succeed; declining or a
			// failed save leaves the window unopened.
			if (this.lHasChanged)
			{
				if (!Library.Functions.YesNoBox(Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Language.GetLang("LANG_DATA_CHANGED_DESC"), this) || !this.Save())
				{
					return;
				}
			}
			// The dialog is passed both as owner and as the last argument.
			oSpecWindow = new ExistingArticleSpesificationWindowWrapper(__Usual.op_Implicit(this), (__Usual) this.oProject, (__Usual) this.oListWindow, __Usual.op_Implicit(this));
			oSpecWindow.Load(ea, false, true);
			oSpecWindow.Show();
		}
	}

	public override Vo.Library.ListWindowCommon ListWindow
	{
		set
		{
			this.oListWindow = value;
		}
	}

	public override bool Load(Torvoza.Galtenix.Classes.DBRecord oItem, bool lForceReload)
	{
		bool		lResult;
		ExistingArticle		eq;
		// Nothing is touched unless the base load succeeds, and then the result is false.
		if (base.Load(oItem, lForceReload))
		{
			eq = (ExistingArticle) oItem;
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(eq)))
			{
				// A single loaded record becomes the only entry in aItems, so the Article setter
				// writes back only to it.
				this.aItems = new __Array(new __Usual[] { __Usual.op_Implicit(eq) });
				this.Article = eq.Article;
				this.Room = eq.Room;
				// Passing false shows the record's stored specification changes.
				this.LoadExistingArticleSpecStatus(false);
			}
			else
			{
				this.aItems = new __Array(new __Usual[0]);
				this.Article = null;
				this.Room = null;
			}
			// Reset after the setters, which set lHasChanged to true.
			this.lHasChanged = false;
			this.ToggelButtons();
			lResult = true;
		}
		else
		{
			lResult = false;
		}
		return lResult;
	}

	public override void LoadExistingArticleSpecStatus(bool lCleared)
	{
		string		cStatusText = "";
		ExistingArticle		eq;
		if (!this.lWithCheckBoxes)
		{
			bool		lHasChanged = this.lHasChanged;
			this.oGEArticleSpec.Control.TextValue = "";
			this.oGEArticleSpec.Control.ToolTipText = "";
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual((__Usual) this.oItem, "EXISTINGARTICLE"))
			{
				eq = (ExistingArticle) this.oItem;
				if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(eq.Article)))
				{
					// With lCleared true, cStatusText stays empty and the "not changed" text is
					// shown even if the record holds changes.
					if (lCleared)
					{
						cStatusText = "";
					}
					else
					{
						cStatusText = eq.ArticleSpecChanges;
					}
					if (!VulcanRTFuncs.Functions.Empty((__Usual) cStatusText))
					{
						// The tooltip carries the full change text, and the button shows only the
						// changed label.
						this.oGEArticleSpec.Control.TextValue = Language.GetLang("LANG_EXISTING_ARTICLE_SPEC_STATUS_CHANGED");
						this.oGEArticleSpec.Control.ToolTipText = cStatusText;
					}
					else
					{
						this.oGEArticleSpec.Control.TextValue = Language.GetLang("LANG_EXISTING_ARTICLE_SPEC_STATUS_NOT_CHANGED");
					}
				}
			}
			this.lHasChanged = lHasChanged;
		}
	}

	public override Torvoza.Galtenix.Classes.Room Room
	{
		set
		{
			string		lcRoom = "";
			// Always marks a change, even on null; Load undoes this afterward.
			this.lHasChanged = true;
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(value)))
			{
				// For example, function number 2.14 named Lab is shown as "2.14 - Lab".
				lcRoom = value.RoomFunctionNumber + " - " + value.Name;
			}
			else
			{
				lcRoom = "";
			}
			this.oGERoom.SetMethodResult(lcRoom, lcRoom);
		}
	}

	[ClipperCallingConventionAttribute(new string[] { })]
	public override void SetFocusInDefaultControl(params __Usual[] a)
	{
		this.oGEName.SetFocus();
	}

	/// <summary>
	/// The base state is set first so ToggelButtons sees the new lIsReadOnly when deciding the
	/// article select button.
	/// </summary>
	public override void SetReadOnly(bool lValue)
	{
		base.SetReadOnly(lValue);
		((Vo.ProjectLibrary.GUIElement) this.oGEArticle).SetReadOnly(lValue);
		this.ToggelButtons();
	}
}
