/*
 * Shows the article occurrences of one room for a single equipment list type (oListType) and runs
 * the actions on them. The constructor builds the menu, toolbar, list columns and a link client.
 * FillDataSavingFirst turns an ID, room or occurrence into the room to load, and FillData then
 * sets the caption, the note and which menu items and save button are on, from the room's
 * equipment type for the list and the user's rights. The actions (copy, register or assign
 * existing equipment, move, show in the linked model) work on the selected occurrences and then
 * reload the room through FillDataSavingFirst or FillData. DoMenuInit switches menu items on or
 * off from the current selection each time a menu opens.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vo.ProjectLibrary;
using Vo.Library;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using Languages;
using Frontend.Infrastructure.Notification;
using ExistingArticleTabWindowWrapper = Vo.ExistingArticleTabWindowWrapper;
using RuleRunWindow = Torvoza.Galtenix.RuleRunWindow;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RoomArticleQuantityWindow : AbstractRoomArticleQuantityWindow
{
	/// <summary>
	/// Client used by ShowInRevit to select an occurrence by room ID and article ID; DoMenuInit
	/// also asks it whether a CAD instance is running before enabling item 1385.
	/// </summary>
	protected Desktop.Common.Wcf.IDbToModelWcfClient oRevitLink;
	/// <summary>
	/// Static slot for the open window; Close sets it back to null before the base close runs.
	/// </summary>
	public static RoomArticleQuantityWindow CurrentWindow;

	public RoomArticleQuantityWindow(IntPtr oOwner, Project oProject, Domain.EquipmentListType oListType)
		: base(oOwner, oProject, false, null, oListType)
	{
		// VO's Init: the window's menu and its toolbar (DrawToolbar), the occurrence columns (BuildListView), and
		// the link to a running Revit that ShowInRevit and the menu's Show in Revit item use.
		this.Menu = new _Menu(__Usual.op_Implicit(oProject), 2);
		// Menu must be assigned first: DrawToolbar stores the new toolbar in this menu's Toolbar
		// variable and reads the window's ToolBar back from there.
		DrawToolbar(oProject, (_Menu)__Usual.ToObject(this.Menu));
		BuildListView();
		oRevitLink = new Desktop.Common.Wcf.DbToRevitWcfClient();
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void AssignNewExistingEquipementToOccurrence(params __Usual[] args)
	{
		ExistingArticleTabWindowWrapper tabWindow;
		ExistingArticle existingArticle;
		RoomArticleOccurrence occurrence = (RoomArticleOccurrence)(object)((Vo.ProjectLibrary.DBRecordListWindowCommon)oItemsListWindow).GetSelectedDBRecord(new __Usual[0]);
		// No selected row means nothing to attach to, so the call does nothing.
		if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(occurrence)))
		{
			return;
		}
		// Room and article are both needed because AssignRoom takes the room ID and the new record
		// takes the article; a gap is only written to debug output, and the user sees no message.
		bool incomplete;
		if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(((AbstractRoomArticleOccurrence)occurrence).Room)))
		{
			incomplete = VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(((ArticleOccurrence)occurrence).Article));
		}
		else
		{
			incomplete = true;
		}
		if (incomplete)
		{
			__Usual[] message = new __Usual[1];
			message[0] = (__Usual)"ERROR: room or article empty - unable to assign existing quanitty";
			Library.Functions.DebugOutput(message);
			return;
		}
		// The wait cursor covers building the record and the window, and is reset before Show so
		// the window opens with the normal cursor.
		Library.Functions.ShowWaitCursor();
		__Usual[] articleArgs = new __Usual[1];
		articleArgs[0] = Vulcan.__Usual.op_Implicit(oProject);
		existingArticle = new ExistingArticle(articleArgs);
		existingArticle.Article = ((ArticleOccurrence)occurrence).Article;
		// Links the new existing article to this exact occurrence, not just to the room, by
		// passing the occurrence ID with the room ID.
		existingArticle.AssignRoom(((DBRecord)((AbstractRoomArticleOccurrence)occurrence).Room).ID, ((Occurrence)occurrence).ID);
		__Usual[] windowArgs = new __Usual[4];
		windowArgs[0] = oProject.ShellWindow;
		windowArgs[1] = Vulcan.__Usual.op_Implicit(oProject);
		windowArgs[2] = __Usual.op_Implicit(existingArticle);
		windowArgs[3] = (__Usual)true;
		tabWindow = new ExistingArticleTabWindowWrapper(windowArgs);
		Library.Functions.ShowNormalCursor();
		tabWindow.Show(new __Usual[0]);
		// A result of 1 reloads the current room via FillDataSavingFirst, which saves pending
		// edits before refilling the list.
		if (((DialogWindow)tabWindow).Result == (__Usual)1)
		{
			Library.Functions.ShowWaitCursor();
			FillDataSavingFirst(__Usual.op_Implicit(oItem));
			Library.Functions.ShowNormalCursor();
		}
	}

	private void DrawToolbar(Project oProject, _Menu oMenu)
	{
		// Same second argument (2) as the _Menu built in the constructor.
		__Usual[] toolbarArgs = new __Usual[2];
		toolbarArgs[0] = __Usual.op_Implicit(oProject);
		toolbarArgs[1] = (__Usual)2;
		_ToolbarWithIcons toolbar = new _ToolbarWithIcons(toolbarArgs);
		// The toolbar is put into the menu's Toolbar variable and the window's ToolBar is then
		// read back from it, so the window and the menu refer to the toolbar object the menu
		// holds.
		VulcanRTFuncs.Functions.IVarPut(__Usual.ToObject(((Window)this).Menu), "Toolbar", toolbar);
		((SplitWindow)this).ToolBar = (Vulcan.VO.ToolBar)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(((Window)this).Menu), "Toolbar");
		toolbar.AppendItemAID(1092, "", (ResourceID)new Resource_IDT_NAV_LEFT_GREEN(new __Usual[0]), oMenu);
		toolbar.AppendItemAID(1091, "", (ResourceID)new Resource_IDT_NAV_RIGHT_GREEN(new __Usual[0]), oMenu);
		toolbar.AppendSeperator(new __Usual[0]);
		toolbar.AppendItemAID(1262, (ResourceID)new Resource_IDT_DISC_BLUE(new __Usual[0]), oMenu);
		// Copy is offered only if the user has level 1 permission for every responsibility of the
		// list type; one missing responsibility turns it off, and a list type with no
		// responsibilities leaves it on.
		bool canCopy = true;
		foreach (string responsibility in oListType.Responsibilities)
		{
			if (!this.oProject.User.HasResponsibilityPermission(responsibility, 1))
			{
				canCopy = false;
			}
		}
		int copyButton;
		Vo.ProjectLibrary.ContextMenu copyMenu;
		if (canCopy)
		{
			// The copy button gets a drop-down menu holding items 1098 and 1213, registered
			// against oMenu like the other toolbar items.
			copyButton = toolbar.AppendItemParams(new __Symbol("NA"), Language.GetLang("LANG_COPY") + "...", "", (ResourceID)new Resource_IDT_COPY(new __Usual[0]), 2, 3, 0, oMenu);
			__Usual[] menuArgs = new __Usual[4];
			menuArgs[0] = (__Usual)new __Array(new __Usual[0]);
			menuArgs[1] = __Usual.op_Implicit(oProject);
			menuArgs[2] = (__Usual)3;
			menuArgs[3] = (__Usual)2;
			copyMenu = new Vo.ProjectLibrary.ContextMenu(menuArgs);
			copyMenu.AddAIDAndRegister(1098, oMenu);
			copyMenu.AddAIDAndRegister(1213, oMenu);
			((_DropDownToolBar)toolbar).EnableButtonDropDown(copyButton, (_Menu)copyMenu, true);
		}
		// The printer item gets no menu here; EnablePrintDropDown below attaches the report list
		// to item 1090.
		toolbar.AppendItemAID(1090, (ResourceID)new Resource_IDT_PRINTER(new __Usual[0]), (_Menu)null);
		toolbar.AppendSeperator(new __Usual[0]);
		toolbar.AppendItemAID(1077, (ResourceID)new Resource_IDT_ADD(new __Usual[0]), oMenu);
		toolbar.AppendItemAID(1078, (ResourceID)new Resource_IDT_X(new __Usual[0]), oMenu);
		toolbar.AppendItemAID(1082, (ResourceID)new Resource_IDT_LOG(new __Usual[0]), oMenu);
		toolbar.AppendItemAID(1125, (ResourceID)new Resource_IDT_DOCUMENT_NOTE_16(new __Usual[0]), oMenu);
		// Builds the print drop-down entries, all for report 7 and all ending with this list
		// type's ID; only the last entry sets ShowOptionsDialog.
		List<JrxmlReportInfo> reports = new List<JrxmlReportInfo>();
		string reportName = "";
		reportName = Language.GetLang("LANG_EQUIPMENT_REPORT0");
		// With list type ID 5 the parameter string is "&pictures=TRUE&equipment-list-selection=5";
		// the next two entries add not-include-price or existing-equipment flags to the same
		// pattern.
		reports.Add(new JrxmlReportInfo(7, reportName, "&pictures=TRUE&equipment-list-selection=" + VulcanRTFuncs.Functions.AsString((__Usual)oListType.Id)));
		reportName = Language.GetLang("LANG_EQUIPMENT_REPORT1");
		reports.Add(new JrxmlReportInfo(7, reportName, "&not-include-price=TRUE&pictures=TRUE&equipment-list-selection=" + VulcanRTFuncs.Functions.AsString((__Usual)oListType.Id)));
		reportName = Language.GetLang("LANG_EQUIPMENT_REPORT2");
		reports.Add(new JrxmlReportInfo(7, reportName, "&pictures=TRUE&existing-equipment=TRUE&equipment-list-selection=" + VulcanRTFuncs.Functions.AsString((__Usual)oListType.Id)));
		reportName = Language.GetLang("LANG_MORE_OPTIONS");
		JrxmlReportInfo optionsReport = new JrxmlReportInfo(7, reportName, "&equipment-list-selection=" + VulcanRTFuncs.Functions.AsString((__Usual)oListType.Id));
		optionsReport.ShowOptionsDialog = true;
		reports.Add(optionsReport);
		((_DropDownToolBar)toolbar).EnablePrintDropDown(1090, oMenu, reports, JrxmlReportInfo.GetCustomEquipmentReports(this.oProject), true);
		_DrawNextPrevMenus(2);
	}

	public override void FillData(DBItem oItem)
	{
		// The base fill runs first; everything after treats oItem as a Room and only adjusts
		// caption, note and enabled state.
		base.FillData(oItem);
		Room room = (Room)(object)oItem;
		// Caption is list name, room function number, architect number in brackets when not empty,
		// then full name; e.g. list "Kitchen", number "1.001", no architect number, full name
		// "Store" gives "Kitchen - 1.001 - Store".
		this.Caption = (__Usual)(oListType.Name + " - " + ((AbstractRoom)room).RoomFunctionNumber + (VulcanRTFuncs.Functions.Empty((__Usual)room.ArcitectNumber) ? "" : " (" + room.ArcitectNumber + ")") + " - " + room.FullName);
		((AbstractRoomArticleQuantityWindow)this).UpdateInfo((AbstractRoom)room);
		// The note of the room shown so far is saved before Load puts this room's note into the
		// same note window; the change message is published only when that save returns true.
		if ((bool)oNoteWindow.Save(new __Usual[0]))
		{
			Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.Publish<CurrentRoomCoreChanged>(new CurrentRoomCoreChanged((AbstractRoom)room));
		}
		oNoteWindow.Load((AbstractRoom)room, false);
		// OpenYellowNote is called only when note text and note window visibility disagree: a
		// non-empty note with a hidden window, or an empty note with a visible window.
		if ((!VulcanRTFuncs.Functions.Empty((__Usual)((AbstractRoom)room).Note) && !(bool)((Window)oNoteWindow).IsVisible(new __Usual[0])) || (VulcanRTFuncs.Functions.Empty((__Usual)((AbstractRoom)room).Note) && (bool)((Window)oNoteWindow).IsVisible(new __Usual[0])))
		{
			((AbstractRoomArticleQuantityWindow)this).OpenYellowNote();
		}
		// EquipmentRights above 2 hides the save button here, but the responsibility check at the
		// end can show it again.
		if ((int)oProject.User.EquipmentRights > 2)
		{
			oBD.HideSaveButton();
		}
		// Equipment type 2 or EquipmentRights above 2 disables items 1077, 1078, 1098, 1213 and
		// 1262 and skips the enabling branch, so items 1115 and 1116 keep their state.
		if (room.EquipmentTypeFor(oListType) == 2 || (int)oProject.User.EquipmentRights > 2)
		{
			oMenu.DisableItem((__Usual)1077);
			oMenu.DisableItem((__Usual)1078);
			oMenu.DisableItem((__Usual)1098);
			oMenu.DisableItem((__Usual)1213);
			oMenu.DisableItem((__Usual)1262);
		}
		else if (room.EquipmentTypeFor(oListType) == 3)
		{
			// Equipment type 3 disables only items 1115 and 1116.
			oMenu.DisableItem((__Usual)1115);
			oMenu.DisableItem((__Usual)1116);
		}
		else
		{
			// Any other equipment type enables 1115 and 1116 and selects the first row (list views
			// count from 1) when the list is not empty.
			oMenu.EnableItem((__Usual)1115);
			oMenu.EnableItem((__Usual)1116);
			if (oListView.ItemCount > (__Usual)0)
			{
				oListView.SelectItem((__Usual)1, (__Usual)true);
			}
		}
		// Runs last, so level 2 responsibility for the list decides both item 1262 and the save
		// button, overriding the earlier disabling of 1262 and hiding of save.
		if (oProject.User.HasResponsibilityForList(oListType, 2))
		{
			oMenu.EnableItem((__Usual)1262);
			oBD.ShowSaveButton();
		}
		else
		{
			oMenu.DisableItem((__Usual)1262);
			oBD.HideSaveButton();
		}
	}

	[ClipperCallingConvention(new string[] { "oEvent" })]
	public override __Usual Close(params __Usual[] args)
	{
		// The optional first argument is forwarded as oEvent; with no arguments the base Close
		// gets a default value.
		__Usual result, oEvent = default(__Usual);
		if (args != null && args.Length > 0)
		{
			oEvent = args[0];
		}
		// Cleared before the base Close, so the static slot no longer refers to this window once
		// it closes.
		CurrentWindow = null;
		result = base.Close(new __Usual[]
		{
			oEvent
		});
		return result;
	}

	[ClipperCallingConvention(new string[] { })]
	public override void ArticleQuantityMenuNewQuantity(params __Usual[] args)
	{
		Room room = (Room)(object)oItem;
		// Same condition under which FillData disables the menu items, so a call that arrives
		// anyway adds nothing for equipment type 2 or EquipmentRights above 2.
		if (room.EquipmentTypeFor(oListType) == 2 || (int)oProject.User.EquipmentRights > 2)
		{
			return;
		}
		base.ArticleQuantityMenuNewQuantity(new __Usual[0]);
	}

	[ClipperCallingConvention(new string[] { })]
	public override void CopyTo(params __Usual[] args)
	{
		// No loaded room means no source, so nothing happens.
		if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
		{
			return;
		}
		Room room = (Room)(object)oItem;
		// The chooser is limited to rows matching "deleted IS FALSE"; its result is read as a list
		// through ChoosenItems, unlike MoveOccurrences, which passes false and reads the single
		// ChoosenItem.
		RoomChooseDialog dialog = new RoomChooseDialog((Window)this, oProject, true, "deleted IS FALSE", false);
		dialog.Show(new __Usual[]
		{
			(__Usual)3
		});
		// The wait cursor starts after the dialog closes, and each exit path below resets it.
		Library.Functions.ShowWaitCursor();
		__Array chosenRooms = dialog.ChoosenItems;
		if (((DialogWindow)dialog).Result == (__Usual)1)
		{
			uint count = VulcanRTFuncs.Functions.ALen(chosenRooms);
			// The confirmation names the current room's function number and appears only when at
			// least one room was chosen; declining stops before any copy.
			if (count != 0u)
			{
				if (!Library.Functions.YesNoBox(Language.GetLang("LANG_COPY_EQUIPMENT_FROM_ROOM"), string.Format(Language.GetLang("LANG_CHANGE_EQUIPMENT_TO_SAME_AS_ROOM_WARNING"), ((AbstractRoom)room).RoomFunctionNumber), (Window)this))
				{
					Library.Functions.ShowNormalCursor();
					return;
				}
			}
			// Loop index runs from 1 to count and elements are read at index - 1; for 3 chosen
			// rooms the elements read are 0, 1 and 2.
			for (uint index = 1u; index <= count; index = checked(index + 1u))
			{
				Room targetRoom = (Room)(object)__Usual.ToObject(chosenRooms.__GetElement(checked((int)index - 1)));
				((AbstractRoom)room).CopyEquipment(((DBRecord)targetRoom).ID, oListType);
			}
			// RoomCoreChanged is published whenever the dialog returned 1, even when no room was
			// chosen and nothing was copied.
			Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.Publish<RoomCoreChanged>(new RoomCoreChanged());
		}
		Library.Functions.ShowNormalCursor();
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void AddExistingArticle(params __Usual[] args)
	{
		// Slots 2 and 3 are null, where AssignExistingEquipmentToOccurrence passes the selected
		// occurrence's article and room.
		__Usual[] dialogArgs = new __Usual[4];
		dialogArgs[0] = __Usual.op_Implicit(this);
		dialogArgs[1] = Vulcan.__Usual.op_Implicit(oProject);
		dialogArgs[2] = new __Usual((object)null);
		dialogArgs[3] = new __Usual((object)null);
		RoomArticleOccurrence occurrence;
		ExistingEquipmentSelectDialog dialog = new ExistingEquipmentSelectDialog(dialogArgs);
		dialog.Show(new __Usual[]
		{
			(__Usual)3
		});
		if (((DialogWindow)dialog).Result == (__Usual)1)
		{
			ExistingArticle existingArticle = dialog.ExistingArticle;
			bool invalid;
			// A choice counts as valid only if the dialog returned an existing article and that
			// article has a planned article attached.
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(existingArticle)))
			{
				invalid = VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(existingArticle.Article));
			}
			else
			{
				invalid = true;
			}
			if (invalid)
			{
				Library.Functions.InformationBox(Language.GetLang("You selection was not valid"), Language.GetLang("LANG_SELECT_EXISTING_EQUIPMENT_ATTACHED_TO_PLANNED_ARTICLE"), (Window)this);
			}
			else
			{
				// Existing equipment already placed in a room needs a Yes before it is taken into
				// this room; the question gets the old room's number and then this room's.
				if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(existingArticle.Room)))
				{
					string title = Language.GetLang("LANG_CONFIRM_CHANGE");
					string cQuestion = Language.GetLang("LANG_CONFIRM_CHANGE_ARTICLE_FOR_EXISTING_ARTICLE");
					__Usual[] values = new __Usual[2];
					values[0] = (__Usual)((AbstractRoom)existingArticle.Room).RoomFunctionNumber;
					values[1] = (__Usual)((AbstractRoom)(Room)(object)oItem).RoomFunctionNumber;
					if (!Library.Functions.YesNoBox(title, Library.Functions.StringMergeArray(cQuestion, new __Array(values)), (Window)this))
					{
						return;
					}
				}
				// A new occurrence for the existing article's article is created in the current
				// room with quantity 1 and added to the list before it is saved.
				occurrence = (RoomArticleOccurrence)(object)((Room)(object)oItem).CreateOccurrence((DBItem)existingArticle.Article, oItem, oListType);
				((ArticleOccurrence)occurrence).Quantity = 1;
				((Vo.ProjectLibrary.DBRecordListWindowCommon)oItemsListWindow).Add((DBRecord)occurrence);
				// A failed save returns at once: AssignRoom and the reload do not run.
				if (!occurrence.Save())
				{
					return;
				}
				// AssignRoom runs only after the occurrence saved, so it gets the occurrence ID as
				// it stands after Save.
				existingArticle.AssignRoom(((DBRecord)oItem).ID, ((Occurrence)occurrence).ID);
				if (!existingArticle.Save())
				{
					return;
				}
				// Reloads the room only when both saves succeeded.
				FillDataSavingFirst(__Usual.op_Implicit(oItem));
			}
		}
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void AssignExistingEquipmentToOccurrence(params __Usual[] args)
	{
		// Needs both a loaded room and a selected occurrence; either one missing makes the call do
		// nothing.
		if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
		{
			return;
		}
		RoomArticleOccurrence occurrence = (RoomArticleOccurrence)(object)((Vo.ProjectLibrary.DBRecordListWindowCommon)oItemsListWindow).GetSelectedDBRecord(new __Usual[0]);
		if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(occurrence)))
		{
			return;
		}
		__Usual[] dialogArgs = new __Usual[4];
		dialogArgs[0] = __Usual.op_Implicit(this);
		dialogArgs[1] = Vulcan.__Usual.op_Implicit(oProject);
		// The occurrence's article and room go to the dialog, unlike AddExistingArticle, which
		// passes null for both.
		dialogArgs[2] = __Usual.op_Implicit(((ArticleOccurrence)occurrence).Article);
		dialogArgs[3] = __Usual.op_Implicit(((AbstractRoomArticleOccurrence)occurrence).Room);
		ExistingEquipmentSelectDialog dialog = new ExistingEquipmentSelectDialog(dialogArgs);
		dialog.Show(new __Usual[]
		{
			(__Usual)3
		});
		if (((DialogWindow)dialog).Result == (__Usual)1)
		{
			ExistingArticle existingArticle = dialog.ExistingArticle;
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(existingArticle)))
			{
				return;
			}
			bool articleDiffers;
			// No prompt is shown when the chosen equipment has no article; otherwise a different
			// article number needs confirmation.
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(existingArticle.Article)))
			{
				articleDiffers = existingArticle.Article.ArticleNumber != ((ArticleOccurrence)occurrence).Article.ArticleNumber;
			}
			else
			{
				articleDiffers = false;
			}
			if (articleDiffers)
			{
				string title = Language.GetLang("LANG_CONFIRM_CHANGE");
				string cQuestion = Language.GetLang("LANG_CONFIRM_CHANGE_ROOM_FOR_EXISTING_ARTICLE");
				__Usual[] values = new __Usual[2];
				values[0] = (__Usual)existingArticle.Article.ArticleNumber;
				values[1] = (__Usual)((ArticleOccurrence)occurrence).Article.ArticleNumber;
				// Answering No here leaves the equipment unchanged.
				if (!Library.Functions.YesNoBox(title, Library.Functions.StringMergeArray(cQuestion, new __Array(values)), (Window)this))
				{
					return;
				}
			}
			bool roomDiffers;
			// A room change is checked by comparing room function numbers; equipment with no room
			// is taken without a prompt.
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(existingArticle.Room)))
			{
				roomDiffers = ((AbstractRoom)existingArticle.Room).RoomFunctionNumber != ((AbstractRoomArticleOccurrence)occurrence).Room.RoomFunctionNumber;
			}
			else
			{
				roomDiffers = false;
			}
			if (roomDiffers)
			{
				string title = Language.GetLang("LANG_CONFIRM_CHANGE");
				string cQuestion = Language.GetLang("LANG_CONFIRM_CHANGE_ARTICLE_FOR_EXISTING_ARTICLE");
				__Usual[] values = new __Usual[2];
				values[0] = (__Usual)((AbstractRoom)existingArticle.Room).RoomFunctionNumber;
				values[1] = (__Usual)((AbstractRoomArticleOccurrence)occurrence).Room.RoomFunctionNumber;
				if (!Library.Functions.YesNoBox(title, Library.Functions.StringMergeArray(cQuestion, new __Array(values)), (Window)this))
				{
					return;
				}
			}
			// Once confirmed, the equipment's article is replaced by the occurrence's article and
			// it is bound to the occurrence's room and ID; the Save result is not checked before
			// the reload.
			existingArticle.Article = ((ArticleOccurrence)occurrence).Article;
			existingArticle.AssignRoom(((DBRecord)((AbstractRoomArticleOccurrence)occurrence).Room).ID, ((Occurrence)occurrence).ID);
			existingArticle.Save();
			FillDataSavingFirst(__Usual.op_Implicit(oItem));
		}
	}

	[ClipperCallingConvention(new string[] { })]
	public override void CopyFrom(params __Usual[] args)
	{
		((AbstractRoomArticleQuantityWindow)this)._CopyFromRoom(new __Usual[0]);
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void BuildListView(params __Usual[] args)
	{
		((AbstractRoomArticleQuantityWindow)this).PopulateImageList(new __Usual[0]);
		((Vo.Library.ListWindowCommon)oItemsListWindow).DeleteAllColumns();
		// Both column lists are emptied before the columns are added again, so calling this twice
		// does not duplicate columns.
		oItemsListWindow.ClearColumns(new __Usual[0]);
		ArticleManager articleManager;
		__Array articleColumns, includedColumns, excludedColumns;
		DBRecordListColumn column;
		uint index, count;
		Vo.ProjectLibrary.DBRecordListWindowProperties properties = new Vo.ProjectLibrary.DBRecordListWindowProperties(new __Usual[0]);
		// Saved column layouts are keyed by this window's class name plus "_NORMAL", so a subclass
		// gets its own saved layout.
		properties.cUniqueSavedListColumnsKey = VulcanRTFuncs.Functions.Symbol2String((__Symbol)VulcanRTFuncs.Functions.ClassName(this)) + "_NORMAL";
		oItemsListWindow.SetProperties(properties);
		// Both symbol lists are handed to DbRecordColumnsVAR below to pick which article attribute
		// columns it returns.
		includedColumns = new __Array(new __Usual[]
		{
			(__Usual)new __Symbol("ARTICLENUMBER"),
			(__Usual)new __Symbol("NAME")
		});
		excludedColumns = new __Array(new __Usual[]
		{
			(__Usual)new __Symbol("PRICE"),
			(__Usual)new __Symbol("RESPONSIBILITY"),
			(__Usual)new __Symbol("BUDGETGROUP"),
			(__Usual)new __Symbol("BIPTEXT"),
			(__Usual)new __Symbol("PRICEREFERENCE")
		});
		articleManager = (ArticleManager)(object)oProject.ArticleManager;
		// Fixed occurrence columns come first, each with a header, a field symbol, a width and a
		// type letter ("C", "I").
		oItemsListWindow.AddSimpleColumn(Language.GetLang("LANG_ARTICLE_NO") + ":", new __Symbol("ARTICLENUMBER"), 12, "C", 1);
		oItemsListWindow.AddSimpleColumn(Language.GetLang("LANG_NAME") + ":", new __Symbol("NAME"), 18, "C", 3);
		oItemsListWindow.AddSimpleColumn(Language.GetLang("LANG_QUANTITY") + ":", new __Symbol("QUANTITY"), 5, "I", 3);
		oItemsListWindow.AddSimpleColumn(Language.GetLang("LANG_EXSITING_QUANTITY") + ":", new __Symbol("EXISTINGQUANTITY"), 8, "I", 3);
		oItemsListWindow.AddSimpleColumn(Language.GetLang("LANG_PRIORITY") + ":", new __Symbol("PRIORITY"), 6, "C", 3);
		oItemsListWindow.AddSimpleColumn(Language.GetLang("LANG_NUMBER") + ":", new __Symbol("CLASSIFICATIONNUMBER"), 12, "C", 4);
		articleColumns = articleManager.DbRecordColumnsVAR(includedColumns, excludedColumns);
		count = VulcanRTFuncs.Functions.ALen(articleColumns);
		// Each article attribute column becomes a method column that calls GETARTICLEATTRIBUTE
		// with that column's NameSym, keeping its width, type and include option.
		for (index = 1u; index <= count; index = checked(index + 1u))
		{
			column = (DBRecordListColumn)(object)__Usual.ToObject(articleColumns.__GetElement(checked((int)index - 1)));
			oItemsListWindow.AddMethodColumn(((DBRecord)column).Name, new __Symbol("GETARTICLEATTRIBUTE"), (__Usual)column.NameSym, column.Width, column.Type, column.IncludeOption);
		}
		// Has-documents is a logical ("L") method column on the same GETARTICLEATTRIBUTE call,
		// using HASDOCS as the attribute.
		oItemsListWindow.AddMethodColumn(Language.GetLang("LANG_HAS_DOCUMENTS"), new __Symbol("GETARTICLEATTRIBUTE"), (__Usual)new __Symbol("HASDOCS"), 6, "L", 4);
		oItemsListWindow.AddSimpleColumn(Language.GetLang("LANG_OWNER"), new __Symbol("OWNER"), 6, "C", 3);
		oItemsListWindow.AddSimpleColumn(Language.GetLang("LANG_STATUS") + ":", new __Symbol("STATUS"), 15, "C", 3);
		oItemsListWindow.AddSimpleColumn(Language.GetLang("LANG_COMMENT") + ":", new __Symbol("COMMENT"), 15, "C", 3);
		// {0} stands for the join alias, which the builder fills in; each join matches
		// occurrence_data to the row's id with four bound values, and GETDYNDATA reads the joined
		// data.
		string joinTemplate = "occurrence_data {0} ON (ps.id={0}.occurrence_id AND {0}.flag_no=? AND {0}.group_no=? AND {0}.group_element_no=? AND {0}.field_no=?) ";
		__Array extraColumns = DynamicDBRecordColumnBuilder.Build(oProject.ArticleInstanceWindowCache, joinTemplate, new __Symbol("GETDYNDATA"), "id");
		oItemsListWindow.AddColumns(extraColumns);
		extraColumns = OccurrenceSpecColumn.Build(oProject.ArticleTypeWindowCache);
		oItemsListWindow.AddColumns(extraColumns);
		// The list view is built only after every column has been added, including the dynamic and
		// spec columns.
		oItemsListWindow.BuildListView(new __Usual[0]);
	}

	public override bool CheckListItemDesc(Vo.Library.ListItemDesc oLID)
	{
		// Only room list entries pass; any other descriptor type returns false.
		if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oLID), "ROOMLISTITEMDESC"))
		{
			Room room;
			RoomlistItemDesc roomDesc = (RoomlistItemDesc)(object)oLID;
			// SkipChecksOnValidity lets the entry through without checking its room.
			if (roomDesc.SkipChecksOnValidity)
			{
				return true;
			}
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(roomDesc.Room), "ROOM"))
			{
				room = roomDesc.Room;
				// A room is valid only if its equipment type for this list is above 0; a
				// descriptor with no Room object falls through to false.
				return room.EquipmentTypeFor(oListType) > 0;
			}
		}
		return false;
	}

	public virtual __Usual DoGetListItemDesc(ArticleOccurrence oAO, string cDefaultName)
	{
		// cDefaultName is not used; every row gets a RoomArticleOccurrenceListItemDesc for the
		// occurrence.
		return __Usual.op_Implicit(new RoomArticleOccurrenceListItemDesc(oAO));
	}

	[ClipperCallingConvention(new string[] { })]
	public override bool Save(params __Usual[] args)
	{
		// When the note saves, the owner window gets a NOTIFY call naming CURRENTROOMCORECHANGED
		// and the room; the base save runs either way and its result is returned.
		if ((bool)oNoteWindow.Save(new __Usual[0]))
		{
			__Usual[] sendArgs = new __Usual[4];
			sendArgs[0] = this.Owner;
			sendArgs[1] = (__Usual)new __Symbol("NOTIFY");
			sendArgs[2] = (__Usual)new __Symbol("CURRENTROOMCORECHANGED");
			sendArgs[3] = __Usual.op_Implicit(oItem);
			VulcanRTFuncs.Functions.Send(sendArgs);
		}
		return base.Save(new __Usual[0]);
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void ShowInRevit(params __Usual[] args)
	{
		RoomArticleOccurrence occurrence = (RoomArticleOccurrence)(object)((Vo.ProjectLibrary.DBRecordListWindowCommon)oItemsListWindow).GetSelectedDBRecord(new __Usual[0]);
		// Runs only with a loaded room, a selected occurrence and an article on it, since the link
		// call needs the room ID and the article ID.
		if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)) && !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(occurrence)) && !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(((ArticleOccurrence)occurrence).Article)))
		{
			oRevitLink.SelectOccurrenceByRoomAndArticle(((DBRecord)oItem).ID, ((DBRecord)((ArticleOccurrence)occurrence).Article).ID);
		}
	}

	/// <summary>
	/// Decides whether the switch-article submenu is offered for an occurrence in a room.
	/// </summary>
	public virtual bool PermissionsForSwitchArticle(RoomArticleOccurrence oAO, AbstractRoom oRoom)
	{
		if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oAO)))
		{
			return false;
		}
		bool hasPermission;
		if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(((ArticleOccurrence)oAO).Article)))
		{
			// Level 2 permission is needed for the responsibility of the occurrence's article; no
			// occurrence or no article means false.
			hasPermission = Project.User.HasResponsibilityPermission(((ArticleOccurrence)oAO).Article.Responsibility, 2);
		}
		else
		{
			hasPermission = false;
		}
		if (!hasPermission)
		{
			return false;
		}
		// Equipment type 2 blocks switching regardless of permission.
		if (oRoom.EquipmentTypeFor(oListType) == 2)
		{
			return false;
		}
		// Top-level occurrences may switch; a sub-article may switch only if its
		// CanSwapArticleOnSub is true.
		if (!((AbstractRoomArticleOccurrence)oAO).SubArticle)
		{
			return true;
		}
		return oAO.CanSwapArticleOnSub;
	}

	public override void DoMenuInit(Vo.ProjectLibrary._Menu oMenu)
	{
		RoomArticleOccurrence selected;
		ArticleQuantityMenuExistingEquipment existingMenu;
		AbstractRoom room = (AbstractRoom)(object)oItem;
		// The base setup runs first, so the enable and disable calls below win over its settings.
		base.DoMenuInit(oMenu);
		selected = (RoomArticleOccurrence)(object)((Vo.ProjectLibrary.DBRecordListWindowCommon)oItemsListWindow).GetSelectedDBRecord(new __Usual[0]);
		bool hasPermission;
		// hasPermission is computed once for the first selected record and used in the 1381 check
		// and the existing-equipment submenu.
		if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(selected)) && !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(((ArticleOccurrence)selected).Article)))
		{
			hasPermission = Project.User.HasResponsibilityPermission(((ArticleOccurrence)selected).Article.Responsibility, 2);
		}
		else
		{
			hasPermission = false;
		}
		__Array selectedRecords;
		int index, count;
		RoomArticleOccurrence record;
		bool canMove, onlySubArticles;
		if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
		{
			if (VulcanRTFuncs.Functions.IsInstanceOf(oMenu, "ARTICLEQUANTITYSWITCHSUBMENU"))
			{
				// The switch submenu is cleared and rebuilt for the selected occurrence only when
				// switching is allowed; otherwise it keeps its current entries.
				ArticleQuantitySwitchSubMenu switchMenu = (ArticleQuantitySwitchSubMenu)(object)oMenu;
				if (PermissionsForSwitchArticle(selected, room))
				{
					oMenu.ClearMenu(new __Usual[0]);
					switchMenu.Recreate((ArticleOccurrence)selected);
				}
			}
			if (VulcanRTFuncs.Functions.IsInstanceOf(oMenu, "ARTICLEQUANTITYMENU"))
			{
				// Item 1079 is only ever enabled here, when the selected occurrence's data is
				// editable; this code never disables it.
				if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(selected)) && selected.IsOccurrenceDataEditable)
				{
					((Vulcan.VO.Menu)oMenu).EnableItem((__Usual)1079);
				}
				oMenu.EnableSubMenu(Language.GetLang("LANG_SWITCH_ARTICLE"), PermissionsForSwitchArticle(selected, room));
				if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(selected)) && !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(((ArticleOccurrence)selected).Article)))
				{
					oMenu.EnableSubMenu(Language.GetLang("LANG_EXISTING_EQUIPMENT"), true);
				}
				else
				{
					oMenu.EnableSubMenu(Language.GetLang("LANG_EXISTING_EQUIPMENT"), false);
				}
				// hasPermission is false when nothing is selected, so the && stops before selected
				// is read.
				if (hasPermission && room.EquipmentTypeFor(oListType) != 2 && ((DBRecord)selected).Editable && !((AbstractRoomArticleOccurrence)selected).FromStandardRoom)
				{
					((Vulcan.VO.Menu)oMenu).EnableItem((__Usual)1381);
				}
				else
				{
					((Vulcan.VO.Menu)oMenu).DisableItem((__Usual)1381);
				}
				// Item 1385 needs the link client, a running CAD instance and a selected
				// occurrence with an article, matching what ShowInRevit needs.
				if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRevitLink)) && oRevitLink.CadInstanceIsRunning() && !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(selected)) && !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(((ArticleOccurrence)selected).Article)))
				{
					((Vulcan.VO.Menu)oMenu).EnableItem((__Usual)1385);
				}
				else
				{
					((Vulcan.VO.Menu)oMenu).DisableItem((__Usual)1385);
				}
				((Vulcan.VO.Menu)oMenu).DisableItem((__Usual)1398);
				// Item 1398 is first disabled and is enabled only if the selection has at least
				// one non-sub occurrence and each of them is saved, unchanged, not deleted,
				// editable and not from a standard room.
				selectedRecords = ((Vo.ProjectLibrary.DBRecordListWindowCommon)oItemsListWindow).GetSelectedDBRecords(new __Usual[0]);
				count = checked((int)VulcanRTFuncs.Functions.ALen(selectedRecords));
				canMove = true;
				onlySubArticles = true;
				for (index = 1; index <= count; index = checked(index + 1))
				{
					record = (RoomArticleOccurrence)(object)__Usual.ToObject(selectedRecords.__GetElement(checked(index - 1)));
					// Sub-articles are skipped and do not block the move; e.g. one sub-article
					// plus one unchanged editable occurrence enables 1398, while sub-articles
					// alone leave it disabled.
					if (((AbstractRoomArticleOccurrence)record).SubArticle)
					{
						continue;
					}
					onlySubArticles = false;
					if (((DBRecord)record).IsNew || ((DBRecord)record).IsDeleted || record.HasChanged)
					{
						canMove = false;
					}
					else if (!((DBRecord)record).Editable || ((AbstractRoomArticleOccurrence)record).FromStandardRoom)
					{
						canMove = false;
					}
				}
				if (canMove && !onlySubArticles)
				{
					((Vulcan.VO.Menu)oMenu).EnableItem((__Usual)1398);
				}
			}
			else if (VulcanRTFuncs.Functions.IsInstanceOf(oMenu, "ARTICLEQUANTITYMENUEXISTINGEQUIPMENT"))
			{
				// This branch is reached only for a menu that is not an ARTICLEQUANTITYMENU; with
				// a selection it enables both submenus from hasPermission and rebuilds the entries
				// from the occurrence's ExistingEquipment.
				if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(selected)))
				{
					oMenu.EnableSubMenu(Language.GetLang("LANG_REGISTER_NEW"), hasPermission);
					oMenu.EnableSubMenu(Language.GetLang("LANG_ASSIGN_TO_EXISTING"), hasPermission);
					existingMenu = (ArticleQuantityMenuExistingEquipment)(object)oMenu;
					Library.Functions.ShowWaitCursor();
					existingMenu.RebuildFromArray(selected.ExistingEquipment);
					Library.Functions.ShowNormalCursor();
				}
			}
		}
		// Item 1125 is enabled for any ARTICLEQUANTITYMENU, even when no room is loaded.
		if (!VulcanRTFuncs.Functions.Empty(oMenu) && VulcanRTFuncs.Functions.IsInstanceOf(oMenu, "ARTICLEQUANTITYMENU"))
		{
			((Vulcan.VO.Menu)oMenu).EnableItem((__Usual)1125);
		}
	}

	public override bool FillDataSavingFirst(__Usual xItem)
	{
		bool result;
		RoomArticleOccurrence occurrence = default(RoomArticleOccurrence);
		// A number is taken as a room ID, so 42 loads new Room(42, oProject).
		if (VulcanRTFuncs.Functions.IsNumeric(xItem))
		{
			result = base.FillDataSavingFirst(Vulcan.__Usual.op_Implicit(new Room((int)xItem, oProject)));
		}
		else if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(xItem), "ROOM"))
		{
			result = base.FillDataSavingFirst(xItem);
		}
		else if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(xItem), "ROOMARTICLEOCCURRENCE"))
		{
			// An occurrence switches the window to the occurrence's list type before loading its
			// room, so the base fill and FillData use that list type.
			occurrence = (RoomArticleOccurrence)(object)__Usual.ToObject(xItem);
			oListType = ((Occurrence)occurrence).ListType;
			result = base.FillDataSavingFirst(__Usual.op_Implicit(((AbstractRoomArticleOccurrence)occurrence).Room));
		}
		else if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(xItem), "PURCHASEOCCURRENCE"))
		{
			// Purchase occurrences are handled the same way: their list type is taken, then their
			// room is loaded.
			PurchaseOccurrence purchaseOccurrence = (PurchaseOccurrence)(object)__Usual.ToObject(xItem);
			oListType = ((Occurrence)(object)purchaseOccurrence).ListType;
			result = base.FillDataSavingFirst(__Usual.op_Implicit(purchaseOccurrence.Room));
		}
		else
		{
			// Any other value is written to debug output with the item and returns false without
			// loading anything.
			__Usual[] message = new __Usual[2];
			message[0] = (__Usual)"ERROR: Unable to load item";
			message[1] = xItem;
			Library.Functions.DebugOutput(message);
			result = false;
		}
		return result;
	}

	public virtual int GetImageIndex(DBRecord oItem)
	{
		int imageIndex;
		RoomArticleOccurrence occurrence = (RoomArticleOccurrence)(object)oItem;
		// A status icon index of 2 or more is used as it is; below 2 the comment decides: a
		// non-empty comment gives 1, otherwise 99. E.g. 3 gives 3, 0 with a comment gives 1, 0
		// without one gives 99.
		if (!(((Occurrence)occurrence).StatusIconIndex < 2))
		{
			imageIndex = ((Occurrence)occurrence).StatusIconIndex;
		}
		else if (!VulcanRTFuncs.Functions.Empty((__Usual)((AbstractRoomArticleOccurrence)occurrence).Comment))
		{
			imageIndex = 1;
		}
		else
		{
			imageIndex = 99;
		}
		return imageIndex;
	}

	public override __Array GetOccurrenceObjectsFromItem(DBItem oItem, FieldQueryParts oExtra)
	{
		__Array occurrences;
		Room room = (Room)(object)oItem;
		// The show sub-articles checkbox chooses between the query that includes sub-articles and
		// the one that does not; both are limited to this list type.
		if ((bool)oShowSubArticlesCB.Value)
		{
			occurrences = room.GetOccurrencesWithSubArticles(oExtra, oListType);
		}
		else
		{
			occurrences = room.GetOccurrences(oExtra, oListType);
		}
		return occurrences;
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void OpenRuleRunWindow(params __Usual[] args)
	{
		RuleRunWindow ruleWindow;
		Room room = (Room)(object)oItem;
		// The rule window is owned by this window's Owner, not by this window, and is asked to
		// check the current room by ID and function number.
		__Usual[] windowArgs = new __Usual[2];
		windowArgs[0] = this.Owner;
		windowArgs[1] = Vulcan.__Usual.op_Implicit(oProject);
		ruleWindow = new RuleRunWindow(windowArgs);
		ruleWindow.CheckRoom(((DBRecord)oItem).ID, ((AbstractRoom)room).RoomFunctionNumber);
	}

	public override void PrintReport()
	{
		// Nothing is printed without a loaded room; otherwise report 7 runs with the room
		// parameter, e.g. "&room-number=1.001".
		if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
		{
			return;
		}
		Room room = (Room)(object)oItem;
		JrxmlReportManager reportManager = (JrxmlReportManager)(object)oProject.ReportManager;
		reportManager.RunReport(7, "&room-number=" + ((AbstractRoom)room).RoomFunctionNumber);
	}

	[ClipperCallingConvention(new string[] { })]
	public override __Usual QueryClose(params __Usual[] args)
	{
		// When a note window exists the note is saved and the change message published whatever
		// Save returns, unlike FillData, which publishes only on a true result.
		if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oNoteWindow)))
		{
			oNoteWindow.Save(new __Usual[0]);
			Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.Publish<CurrentRoomCoreChanged>(new CurrentRoomCoreChanged((AbstractRoom)(object)oItem));
		}
		return base.QueryClose(new __Usual[0]);
	}

	/// <summary>
	/// Moves the selected occurrences to one other room chosen by the user: either every movable
	/// occurrence is moved, or none is.
	/// </summary>
	public virtual void MoveOccurrences()
	{
		bool blocked = false;
		__Array selectedRecords, movableRecords;
		string filter = "";
		selectedRecords = ((Vo.ProjectLibrary.DBRecordListWindowCommon)oItemsListWindow).GetSelectedDBRecords(new __Usual[0]);
		movableRecords = new __Array(new __Usual[0]);
		// The chooser excludes the first selected record's room and lists only rooms whose
		// equipment type for this list is 1 or 3; the two ? values are that room ID and the list
		// type ID.
		filter = "r.id != ? AND r.id IN (SELECT room_id FROM room_equipment_type WHERE equipment_list_type_id = ? AND (type = 1 OR type = 3)) ";
		__Usual[] filterValues = new __Usual[2];
		filterValues[0] = (__Usual)((DBRecord)((AbstractRoomArticleOccurrence)(RoomArticleOccurrence)(object)__Usual.ToObject(selectedRecords.__GetElement(0))).Room).ID;
		filterValues[1] = (__Usual)((ArticleQuantityWindow)this).ListType.Id;
		__Array filterArgs = new __Array(filterValues);
		RoomChooseDialog dialog = new RoomChooseDialog((Window)this, oProject, false, filter, false, filterArgs);
		dialog.Show(new __Usual[]
		{
			(__Usual)3
		});
		Room targetRoom = (Room)(object)dialog.ChoosenItem;
		// Cancelling leaves ChoosenItem empty and nothing is moved.
		if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(targetRoom)))
		{
			return;
		}
		Library.Functions.ShowWaitCursor();
		int index;
		int count = checked((int)VulcanRTFuncs.Functions.ALen(selectedRecords));
		RoomArticleOccurrence occurrence;
		for (index = 1; index <= count; index = checked(index + 1))
		{
			occurrence = (RoomArticleOccurrence)(object)__Usual.ToObject(selectedRecords.__GetElement(checked(index - 1)));
			// Sub-articles are skipped without a warning; non-editable or standard-room
			// occurrences set blocked and are left out.
			if (((AbstractRoomArticleOccurrence)occurrence).SubArticle)
			{
				continue;
			}
			if (!((DBRecord)occurrence).Editable || ((AbstractRoomArticleOccurrence)occurrence).FromStandardRoom)
			{
				blocked = true;
				continue;
			}
			VulcanRTFuncs.Functions.AAdd(movableRecords, __Usual.op_Implicit(occurrence));
		}
		// A single blocked occurrence stops the whole move with a warning, before any row is
		// updated.
		if (blocked)
		{
			Library.Functions.InformationBox(Language.GetLang("LANG_WARNING"), Language.GetLang("LANG_UNABLE_TO_MOVE_OCCURRENCE"), (Window)this);
			Library.Functions.ShowNormalCursor();
			return;
		}
		count = checked((int)VulcanRTFuncs.Functions.ALen(movableRecords));
		// Each occurrence is moved by rewriting room_id on its article_room_quantity row, matched
		// on old room, article and the occurrence ID as quantity_id.
		for (index = 1; index <= count; index = checked(index + 1))
		{
			occurrence = (RoomArticleOccurrence)(object)__Usual.ToObject(movableRecords.__GetElement(checked(index - 1)));
			string sql = "UPDATE article_room_quantity SET room_id = ? WHERE room_id = ? AND article_id = ? AND quantity_id = ?";
			__Usual[] sqlValues = new __Usual[4];
			sqlValues[0] = (__Usual)((DBRecord)targetRoom).ID;
			sqlValues[1] = (__Usual)((DBRecord)((AbstractRoomArticleOccurrence)occurrence).Room).ID;
			sqlValues[2] = (__Usual)((DBRecord)((ArticleOccurrence)occurrence).Article).ID;
			sqlValues[3] = (__Usual)((Occurrence)occurrence).ID;
			Vo.Library.SQLQuery query = new Vo.Library.SQLQuery(((ProjectBase)oProject).Connection, sql, new __Array(sqlValues), new __Usual((object)null), (__Usual)false);
			// A failed update shows the article number and both room numbers, then the loop goes
			// on with the next occurrence; each query is closed either way.
			if (!((CSQLQuery)query).Success)
			{
				Library.Functions.InformationBox(Language.GetLang("LANG_ERROR"), string.Format(Language.GetLang("LANG_FAILED_TO_MOVE_OCCURRENCE"), ((ArticleOccurrence)occurrence).Article.ArticleNumber, ((AbstractRoomArticleOccurrence)occurrence).Room.RoomFunctionNumber, ((AbstractRoom)targetRoom).RoomFunctionNumber), (Window)this);
			}
			((CSQLQuery)query).Close();
		}
		Library.Functions.ShowNormalCursor();
		// FillData reloads the current room directly, without the save step FillDataSavingFirst
		// adds, so the moved rows leave the list.
		FillData(oItem);
	}
}
