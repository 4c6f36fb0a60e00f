using System;
using System.Collections.Generic;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Library
{
	public class RoomArticleQuantityWindow : AbstractRoomArticleQuantityWindow
	{
		protected Torvoza.Galtenix.WCF.IDbToModelWcfClient oRevitLink;

		public override void ArticleQuantityMenuNewQuantity(params __Usual[] a)
		{
			Room room = (Torvoza.Galtenix.Classes.Room) oItem;
			// New quantities are refused for technical-equipment rooms and for users whose
			// EquipmentRights is above 2. FillData disables the same menu items.
			if (room.EquipmentTypeFor(oListType) == EquipmentRoomEquipmentType.TECHNICAL_EQUIPMENT || (int)oProject.User.EquipmentRights > 2)
			{
				return;
			}
			else base.ArticleQuantityMenuNewQuantity(); 
		}

		public override void CopyTo(params __Usual[] a)
		{

			if (Functions.Empty(__Usual.op_Implicit(oItem)))
			{
				return;
			}
			Torvoza.Galtenix.Classes.Room oSourceRoom = default(Torvoza.Galtenix.Classes.Room);
			RoomChooseDialog oRoomChooseDialog = default(RoomChooseDialog);
			__Array oChoosenRooms = new __Array();

			oSourceRoom = (Torvoza.Galtenix.Classes.Room) oItem;
			oRoomChooseDialog = new RoomChooseDialog(this, oProject, true, "deleted IS FALSE", false);
			oRoomChooseDialog.Show((int) WindowShowState.MODAL);

			Pointer = new Pointer(Pointer.CursorType.WaitCursor);

			oChoosenRooms = oRoomChooseDialog.ChoosenItems;

			if (oRoomChooseDialog.Result == 1)
			{
				uint nRoomCount = Functions.ALen(oChoosenRooms);
				if (nRoomCount != 0)
				{
					// The overwrite warning appears only when at least one room was chosen.
					// Declining it restores the arrow cursor, because the wait cursor is already
					// set.
					if (!global::Library.Functions.YesNoBox(Language.Language.GetLang("LANG_COPY_EQUIPMENT_FROM_ROOM"), string.Format(Language.Language.GetLang("LANG_CHANGE_EQUIPMENT_TO_SAME_AS_ROOM_WARNING"), oSourceRoom.RoomFunctionNumber), this))
					{
						Pointer = new Pointer(Pointer.CursorType.Arrow);
						return;
					}
				}
				// VO arrays are 1-based in ALen terms, but __GetElement takes a 0-based index,
				// hence d - 1.
				for (int d = 1; d <= nRoomCount; d++)
				{
					Torvoza.Galtenix.Classes.Room r = (Torvoza.Galtenix.Classes.Room) (__Usual.ToObject(oChoosenRooms.__GetElement(d - 1)));

					oSourceRoom.CopyEquipment(r.ID, oListType);
				}
				// The owner is notified only if it implements RoomCoreChanged, so owners without
				// that method still work.
				if (Functions.IsMethod(__Usual.ToObject(Owner), "ROOMCORECHANGED"))
				{
					Functions.Send(Owner, __SYMBOL.RoomCoreChanged);
				}
			}
			Pointer = new Pointer(Pointer.CursorType.Arrow);
		}

		public virtual void AddExistingArticle(params __Usual[] a)
		{
			ExistingEquipmentSelectDialog oEquipmentSelectDialog;
			ExistingArticle oExistingEquipmentArticle;

			oEquipmentSelectDialog = new ExistingEquipmentSelectDialog(this, oProject);
			oEquipmentSelectDialog.Show((int) WindowShowState.MODAL);
			if (oEquipmentSelectDialog.Result == 1)
			{
				oExistingEquipmentArticle = oEquipmentSelectDialog.ExistingArticle;
				if (Functions.Empty(__Usual.op_Implicit(oExistingEquipmentArticle)) || Functions.Empty(__Usual.op_Implicit(oExistingEquipmentArticle.Article)))
				{
					global::Library.Functions.InformationBox(Language.Language.GetLang("You selection was not valid"), Language.Language.GetLang("LANG_SELECT_EXISTING_EQUIPMENT_ATTACHED_TO_PLANNED_ARTICLE"), (Vulcan.VO.Window) this);
				}
				else
				{
					// Confirmation is asked only when the existing equipment is already linked to
					// a room, because it is about to be moved to this room.
					if (!Functions.Empty(__Usual.op_Implicit(oExistingEquipmentArticle.Room)))
					{
						if (!global::Library.Functions.YesNoBox(Language.Language.GetLang("LANG_CONFIRM_CHANGE"), global::Library.Functions.StringMergeArray(Language.Language.GetLang("LANG_CONFIRM_CHANGE_ARTICLE_FOR_EXISTING_ARTICLE"), new __Array(new __Usual[] {oExistingEquipmentArticle.Room.RoomFunctionNumber, ((Torvoza.Galtenix.Classes.Room) oItem).RoomFunctionNumber})), (Vulcan.VO.Window) this))
						{
							return;
						}
					}
					
					// The occurrence must be saved before AssignRoom, since AssignRoom needs its
					// generated ID. If either save fails, the method returns without reloading the
					// list.
					RoomArticleOccurrence oNewRoomOccurrence;
					oNewRoomOccurrence = (Torvoza.Galtenix.Classes.RoomArticleOccurrence) (((Torvoza.Galtenix.Classes.Room) oItem).CreateOccurrence((Torvoza.Galtenix.Classes.DBItem) (oExistingEquipmentArticle.Article), oItem, oListType));
					oNewRoomOccurrence.Quantity = 1;

					((DBRecordListWindowCommon) (oItemsListWindow)).Add(oNewRoomOccurrence);
					
					if (!oNewRoomOccurrence.Save())
					{
						return;
					}
					oExistingEquipmentArticle.AssignRoom(oItem.ID, oNewRoomOccurrence.ID);
					if (!oExistingEquipmentArticle.Save())
					{
						return;
					}
					FillDataSavingFirst(__Usual.op_Implicit(oItem));
				}
			}
		}

		public virtual void AssignExistingEquipmentToOccurrence(params __Usual[] a)
		{
			RoomArticleOccurrence oRoomOccurrenceQuantityOld;
			ExistingEquipmentSelectDialog oEquipmentSelectDialog;
			ExistingArticle oExistingEquipmentArticle;

			if (Functions.Empty(__Usual.op_Implicit(oItem)))
			{
				return;
			}
			oRoomOccurrenceQuantityOld = (Torvoza.Galtenix.Classes.RoomArticleOccurrence) (oItemsListWindow.GetSelectedDBRecord());
			if (Functions.Empty(__Usual.op_Implicit(oRoomOccurrenceQuantityOld)))
			{
				return;
			}

			oEquipmentSelectDialog = new ExistingEquipmentSelectDialog(this, oProject, oRoomOccurrenceQuantityOld.Article, oRoomOccurrenceQuantityOld.Room);
			oEquipmentSelectDialog.Show((int) WindowShowState.MODAL);
			if (oEquipmentSelectDialog.Result == 1)
			{
				oExistingEquipmentArticle = oEquipmentSelectDialog.ExistingArticle;
				if (Functions.Empty(__Usual.op_Implicit(oExistingEquipmentArticle)))
				{
					return;
				}
				// Each confirmation covers one kind of change, first the article and then the
				// room. Both are skipped when the existing item has no article or room yet.
				if (!Functions.Empty(__Usual.op_Implicit(oExistingEquipmentArticle.Article)) && oExistingEquipmentArticle.Article.ArticleNumber != oRoomOccurrenceQuantityOld.Article.ArticleNumber)
				{
					if (!global::Library.Functions.YesNoBox(Language.Language.GetLang("LANG_CONFIRM_CHANGE"), global::Library.Functions.StringMergeArray(Language.Language.GetLang("LANG_CONFIRM_CHANGE_ROOM_FOR_EXISTING_ARTICLE"), new __Array(new __Usual[] {oExistingEquipmentArticle.Article.ArticleNumber, oRoomOccurrenceQuantityOld.Article.ArticleNumber})), (Vulcan.VO.Window) this))
					{
						return;
					}
				}
				if (!Functions.Empty(__Usual.op_Implicit(oExistingEquipmentArticle.Room)) && oExistingEquipmentArticle.Room.RoomFunctionNumber != oRoomOccurrenceQuantityOld.Room.RoomFunctionNumber)
				{
					if (!global::Library.Functions.YesNoBox(Language.Language.GetLang("LANG_CONFIRM_CHANGE"), global::Library.Functions.StringMergeArray(Language.Language.GetLang("LANG_CONFIRM_CHANGE_ARTICLE_FOR_EXISTING_ARTICLE"), new __Array(new __Usual[] {oExistingEquipmentArticle.Room.RoomFunctionNumber, oRoomOccurrenceQuantityOld.Room.RoomFunctionNumber})), (Vulcan.VO.Window) this))
					{
						return;
					}
				}
				// The existing equipment takes the selected occurrence's article and room,
				// replacing whatever it had before.
				oExistingEquipmentArticle.Article = oRoomOccurrenceQuantityOld.Article;
				oExistingEquipmentArticle.AssignRoom(oRoomOccurrenceQuantityOld.Room.ID, oRoomOccurrenceQuantityOld.ID);
				oExistingEquipmentArticle.Save();
				FillDataSavingFirst(__Usual.op_Implicit(oItem));
			}
		}

		public override void CopyFrom(params __Usual[] a)
		{
			_CopyFromRoom();
		}

		public virtual void AssignNewExistingEquipementToOccurrence(params __Usual[] a)
		{
			ExistingArticleTabWindowWrapper oWindow;
			ExistingArticle oExistingEquipmentArticle;

			RoomArticleOccurrence oOccurrence = (RoomArticleOccurrence)(oItemsListWindow.GetSelectedDBRecord());
			if (Functions.Empty(__Usual.op_Implicit(oOccurrence)))
			{
			}
			else
			{
				if (Functions.Empty(__Usual.op_Implicit(oOccurrence.Room)) || Functions.Empty(__Usual.op_Implicit(oOccurrence.Article)))
				{
                    global::Library.Functions.DebugOutput("ERROR: room or article empty - unable to assign existing quanitty");
				}
				else 
				{
					Pointer = new Vulcan.VO.Pointer(Pointer.CursorType.WaitCursor);

					oExistingEquipmentArticle = new ExistingArticle(oProject);
					oExistingEquipmentArticle.Article = oOccurrence.Article;
					oExistingEquipmentArticle.AssignRoom(oOccurrence.Room.ID, oOccurrence.ID);

					oWindow = new ExistingArticleTabWindowWrapper(oProject.ShellWindow, oProject, oExistingEquipmentArticle, true);
					Pointer = new Vulcan.VO.Pointer(Pointer.CursorType.Arrow);
					oWindow.Show();
					// Result 1 means the user accepted the dialog. The list is reloaded through
					// FillDataSavingFirst so that pending edits are saved first.
					if (oWindow.Result == 1)
					{
						//We want to save in the event that the user has registered new information and
						//has not saved the existing equipment information.
						Pointer = new Vulcan.VO.Pointer(Pointer.CursorType.WaitCursor);
						FillDataSavingFirst(__Usual.op_Implicit(oItem));
						Pointer = new Vulcan.VO.Pointer(Pointer.CursorType.Arrow);
					}
				}
			}
		}

		private void DrawToolbar(Torvoza.Galtenix.Classes.Project oProject, _Menu oMenu)
		{
			_ToolbarWithIcons oToolbar = new _ToolbarWithIcons(oProject, 2);
			Functions.IVarPut(__Usual.ToObject(Menu), "Toolbar", oToolbar);
			ToolBar = Functions.IVarGet(__Usual.ToObject(Menu), "Toolbar");


			oToolbar.AppendItemAID(Id.MENU_RELOAD,
							   "",
							   new Resource_IDT_NAV_LEFT_GREEN(),
							   oMenu);

			oToolbar.AppendItemAID(Id.MENU_QUIT,
							   "",
							   new Resource_IDT_NAV_RIGHT_GREEN(),
							   oMenu);

			oToolbar.AppendSeperator();

			oToolbar.AppendItemAID(Id.LANG_LABEL_SAVE,
							   new Resource_IDT_DISC_BLUE(),
							   oMenu);
			// The copy drop-down is shown only when the user can read every responsibility on this
			// list type. A single missing permission hides it.
			bool bCopyRights = true;
			foreach (string cResponsibility in oListType.Responsibilities)
			{
				if (!this.oProject.User.HasResponsibilityPermission(cResponsibility, global::Domain.User.ResponsibilityPermission.Permission_read))
				{
					bCopyRights = false;
				}
			}


			if (bCopyRights == true)
			{
				int copyButtonIndex = oToolbar.AppendItemParams(__SYMBOL.NA,
					Language.Language.GetLang("LANG_COPY") + "...",
					"",
					new Resource_IDT_COPY(),
					2,
					3,
					0,
					oMenu);

				Vo.ProjectLibrary.ContextMenu copyContextMenu = new Vo.ProjectLibrary.ContextMenu(new __Array(), oProject, 3, 2);
				copyContextMenu.AddAIDAndRegister(Vo.Id.TIP_COPY_FROM, oMenu);
				copyContextMenu.AddAIDAndRegister(Vo.Id.TIP_COPY_TO, oMenu);
				oToolbar.EnableButtonDropDown(copyButtonIndex, (_Menu)copyContextMenu, true);
			}

			oToolbar.AppendItemAID(Id.MENU_PRINT,
							   new Resource_IDT_PRINTER(),
							   null);

			oToolbar.AppendSeperator();


			oToolbar.AppendItemAID(Id.MENU_NEW_RECODE,
							   new Resource_IDT_ADD(),
							   oMenu);
			oToolbar.AppendItemAID(Id.MENU_DEL_RECODE,
							   new Resource_IDT_X(),
							   oMenu);
			oToolbar.AppendItemAID(Id.TIP_NEW_OUTPUT_LOG,
							   new Resource_IDT_LOG(),
							   oMenu);
			oToolbar.AppendItemAID(Id.TIP_UPDATE_NOTE,
							   new Resource_IDT_DOCUMENT_NOTE_16(),
							   oMenu);

			List<JrxmlReportInfo> reports = new List<JrxmlReportInfo>();
			string buttonText = "";

			buttonText = Language.Language.GetLang("LANG_EQUIPMENT_REPORT0");
			// The options are appended to the report query string. Every variant restricts the
			// report to this list type through equipment-list-selection.
			reports.Add(new JrxmlReportInfo(ReportType.UtstyrsRapport, buttonText, "&pictures=TRUE&equipment-list-selection=" + Functions.AsString(oListType.Id)));

			buttonText = Language.Language.GetLang("LANG_EQUIPMENT_REPORT1");
			reports.Add(new JrxmlReportInfo(ReportType.UtstyrsRapport, buttonText, "&not-include-price=TRUE&pictures=TRUE&equipment-list-selection=" + Functions.AsString(oListType.Id)));

			buttonText = Language.Language.GetLang("LANG_EQUIPMENT_REPORT2");
			reports.Add(new JrxmlReportInfo(ReportType.UtstyrsRapport, buttonText, "&pictures=TRUE&existing-equipment=TRUE&equipment-list-selection=" + Functions.AsString(oListType.Id)));

			buttonText = Language.Language.GetLang("LANG_MORE_OPTIONS");
			JrxmlReportInfo moreOptionsReport = new JrxmlReportInfo(ReportType.UtstyrsRapport, buttonText, "&equipment-list-selection=" + Functions.AsString(oListType.Id));
			moreOptionsReport.ShowOptionsDialog = true;
			reports.Add(moreOptionsReport);

			oToolbar.EnablePrintDropDown(Id.MENU_PRINT, oMenu, reports, JrxmlReportInfo.GetCustomEquipmentReports(this.oProject), true);

			_DrawNextPrevMenus(2);
		}

		public override void  FillData(Torvoza.Galtenix.Classes.DBItem oItem)
		{
			base.FillData(oItem);
			Room oRoom;
			oRoom = (Torvoza.Galtenix.Classes.Room) oItem;

			// The architect number is added in parentheses only when it is present. Example: "List
			// - 1.01 (A12) - Office".
			Caption = (__Usual)(oListType.Name + " - " + oRoom.RoomFunctionNumber + (Functions.Empty((__Usual) oRoom.ArcitectNumber) ? "": " (" + oRoom.ArcitectNumber + ")") + " - " + oRoom.FullName);


			UpdateInfo(oRoom);
			// Pending note edits are saved before the note is reloaded for the new room. The owner
			// is notified only when something was saved.
			if (__Usual.ToLogic(oNoteWindow.Save()))
			{
				Functions.Send(Owner, __SYMBOL.NOTIFY, __SYMBOL.CurrentRoomCoreChanged, oRoom);
			}
			oNoteWindow.Load(oRoom, false);
			// The note window is toggled only when its visibility disagrees with whether the room
			// has a note: a note is shown, and an empty note is hidden.
			if ((!(Functions.Empty((__Usual) oRoom.Note)) && __Usual.ToLogic(LogicalNot(__Usual.ToLogic(oNoteWindow.IsVisible())))) || (Functions.Empty((__Usual) oRoom.Note) && __Usual.ToLogic(oNoteWindow.IsVisible())))
			{
				OpenYellowNote();
			}
			
			
			if((int)oProject.User.EquipmentRights > 2)
			{
				oBD.HideSaveButton();
			}
			
			// Technical equipment and EquipmentRights above 2 both lock editing, and external-use
			// rooms only lose the copy items.
			if (oRoom.EquipmentTypeFor(oListType) == EquipmentRoomEquipmentType.TECHNICAL_EQUIPMENT || (int)oProject.User.EquipmentRights > 2)
			{
				oMenu.DisableItem(Id.MENU_NEW_RECODE);
				oMenu.DisableItem(Id.MENU_DEL_RECODE);
				oMenu.DisableItem(Id.TIP_COPY_FROM);
				oMenu.DisableItem(Id.TIP_COPY_TO);
				oMenu.DisableItem(Id.LANG_LABEL_SAVE);
			}
			else if (oRoom.EquipmentTypeFor(oListType) == EquipmentRoomEquipmentType.EXTERNAL_USE)
			{
				oMenu.DisableItem(Id.LANG_COPY_EQUIPMENT_FROM);
				oMenu.DisableItem(Id.LANG_COPY_EQUIPMENT_TO);
			}
			else
			{
				oMenu.EnableItem(Id.LANG_COPY_EQUIPMENT_FROM);
				oMenu.EnableItem(Id.LANG_COPY_EQUIPMENT_TO);
				if(oListView.ItemCount > 0)
				{
					// The first row is index 1 and is selected only if the list has rows.
					oListView.SelectItem(1, true);
				}
			}

			// Edit permission on the list is checked last, so it decides the save button and save
			// item regardless of the checks above.
			if (oProject.User.HasResponsibilityForList(oListType, global::Domain.User.ResponsibilityPermission.Permission_edit))
			{
				oMenu.EnableItem(Id.LANG_LABEL_SAVE);
				oBD.ShowSaveButton();
			}
			else
			{
				oMenu.DisableItem(Id.LANG_LABEL_SAVE);
				oBD.HideSaveButton();
			}
		}

		public override Vulcan.__Usual DoGetListItemDesc(Torvoza.Galtenix.Classes.ArticleOccurrence oAO, string cDefaultName)
		{
			return new Torvoza.Galtenix.Classes.RoomArticleOccurrenceListItemDesc(oAO);
		}

		public override bool Save(params __Usual[] a)
		{
			if (__Usual.ToLogic(oNoteWindow.Save()))
			{
				Functions.Send(Owner, __SYMBOL.NOTIFY, __SYMBOL.CurrentRoomCoreChanged, oItem);
			}
			return base.Save();
		}


		public virtual void ShowInRevit(params __Usual[] a)
		{
			RoomArticleOccurrence roomOccurence = (RoomArticleOccurrence)(oItemsListWindow.GetSelectedDBRecord());
			if (!Functions.Empty(__Usual.op_Implicit(oItem)) && !Functions.Empty(__Usual.op_Implicit(roomOccurence)) && !Functions.Empty(__Usual.op_Implicit(roomOccurence.Article)))
			{
				oRevitLink.SelectOccurrenceByQuantityId(oItem.ID,
					roomOccurence.Article.ID,
					roomOccurence.ID);
			}

		}

		public virtual void BuildListView(params __Usual[] a)
		{

			PopulateImageList();
			oItemsListWindow.DeleteAllColumns();
			oItemsListWindow.ClearColumns();
			// The key is the class name plus "_NORMAL", so saved column layouts are kept per
			// window class.
			oItemsListWindow.SetProperties(new DBRecordListWindowProperties { cUniqueSavedListColumnsKey = Functions.Symbol2String(Functions.ClassName(this)) + "_NORMAL" });
			
			__Array aDbRecordColsTags = new __Array(new __Usual[] { (__Usual) __SYMBOL.ArticleNumber, __SYMBOL.Name});
			
			__Array aDbRecordColsOptional = new __Array(new __Usual[] { (__Usual) __SYMBOL.Price, __SYMBOL.Responsibility,
																			__SYMBOL.BudgetGroup, __SYMBOL.BipText,
																			__SYMBOL.PriceReference});

			
			ArticleManager mgrArticle = (ArticleManager) (oProject.ArticleManager);
			oItemsListWindow.AddSimpleColumn(Language.Language.GetLang("LANG_ARTICLE_NO") + ":", __SYMBOL.ArticleNumber, 12, "C", 1);
			oItemsListWindow.AddSimpleColumn(Language.Language.GetLang("LANG_NAME") + ":", __SYMBOL.Name, 18, "C", 3);
			oItemsListWindow.AddSimpleColumn(Language.Language.GetLang("LANG_QUANTITY") + ":", __SYMBOL.Quantity, 5, "I", 3);
			oItemsListWindow.AddSimpleColumn(Language.Language.GetLang("LANG_EXSITING_QUANTITY") + ":", __SYMBOL.ExistingQuantity, 8, "I", 3);
			oItemsListWindow.AddSimpleColumn(Language.Language.GetLang("LANG_PRIORITY") + ":", __SYMBOL.Priority, 6, "C", 3);
			oItemsListWindow.AddSimpleColumn(Language.Language.GetLang("LANG_NUMBER") + ":", __SYMBOL.ClassificationNumber, 12, "C", 4);
			
			__Array aDbRecordColumns = mgrArticle.DbRecordColumnsVAR(aDbRecordColsTags, aDbRecordColsOptional);
			foreach (Vulcan.__Usual v in aDbRecordColumns)
            {
				DBRecordListColumn col = (DBRecordListColumn) __Usual.ToObject(v);

				oItemsListWindow.AddMethodColumn(col.Name, __SYMBOL.GetArticleAttribute, col.NameSym, col.Width, col.Type, col.IncludeOption); 
			}

			oItemsListWindow.AddMethodColumn(Language.Language.GetLang("LANG_HAS_DOCUMENTS"), __SYMBOL.GetArticleAttribute, (Vulcan.__Usual) __SYMBOL.HasDocs, 6, "L", 4); 
			
			oItemsListWindow.AddSimpleColumn(Language.Language.GetLang("LANG_OWNER"), __SYMBOL.Owner, 6, "C", 3);
			oItemsListWindow.AddSimpleColumn(Language.Language.GetLang("LANG_STATUS") + ":", __SYMBOL.Status, 15, "C", 3);
			oItemsListWindow.AddSimpleColumn(Language.Language.GetLang("LANG_COMMENT") + ":", __SYMBOL.Comment, 15, "C", 3);
			
			// {0} is filled in with a table alias by DynamicDBRecordColumnBuilder. The four
			// placeholders select one occurrence data field per column.
			string query = "occurrence_data {0} ON (ps.id={0}.occurrence_id AND {0}.flag_no=? AND {0}.group_no=? AND {0}.group_element_no=? AND {0}.field_no=?) ";
			__Array tableAliasDynamic = DynamicDBRecordColumnBuilder.Build(oProject.ArticleInstanceWindowCache, query, __SYMBOL.GetDynData, "id");
            oItemsListWindow.AddColumns(tableAliasDynamic);

			tableAliasDynamic = OccurrenceSpecColumn.Build(oProject.ArticleTypeWindowCache);
			oItemsListWindow.AddColumns(tableAliasDynamic);
			
			oItemsListWindow.BuildListView();
		}

		public override bool CheckListItemDesc(ListItemDesc oLID)
		{
			if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oLID), "ROOMLISTITEMDESC"))
			{
				RoomlistItemDesc oLID2 = (RoomlistItemDesc)oLID;
				// Descriptors flagged to skip validity checks are always accepted.
				if (oLID2.SkipChecksOnValidity) //Do not check
				{
					return true;
				}
				if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oLID2.Room), "ROOM"))
				{
					Torvoza.Galtenix.Classes.Room oRoom = oLID2.Room;
					// A room qualifies only if its equipment type for this list is above
					// NOT_APPLICABLE. Anything else, including non-room descriptors, returns
					// false.
					return oRoom.EquipmentTypeFor(oListType) > EquipmentRoomEquipmentType.NOT_APPLICABLE;
				}
			}

			return false;
		}
		
		public override bool PermissionsForSwitchArticle(RoomArticleOccurrence oAO, AbstractRoom oRoom)
		{
			if (Functions.Empty(__Usual.op_Implicit(oAO)))
			{
				return false;
			}
			else
			{
				bool hasPermission = !Functions.Empty(__Usual.op_Implicit(oAO.Article)) && Project.User.HasResponsibilityPermission(oAO.Article.Responsibility, User.ResponsibilityPermission.Permission_edit);

				if (hasPermission && oRoom.EquipmentTypeFor(oListType) != EquipmentRoomEquipmentType.TECHNICAL_EQUIPMENT)
				{
					// Sub-articles may be switched only when CanSwapArticleOnSub allows it. Main
					// articles need only the edit permission and a room that is not technical
					// equipment.
					if (!oAO.SubArticle || oAO.CanSwapArticleOnSub)
					{
						return true;
					}
				}

				return false;
			}

		}

		public override void DoMenuInit(_Menu oMenu)
		{
			AbstractRoom oRoom = (AbstractRoom)oItem;
			base.DoMenuInit(oMenu);

			Torvoza.Galtenix.Classes.RoomArticleOccurrence oAO = (Torvoza.Galtenix.Classes.RoomArticleOccurrence) (oItemsListWindow.GetSelectedDBRecord());
			bool Permissions = 		(!Functions.Empty(__Usual.op_Implicit(oAO))) &&
					(!Functions.Empty(__Usual.op_Implicit(oAO.Article)) 
					&& Project.User.HasResponsibilityPermission(oAO.Article.Responsibility, User.ResponsibilityPermission.Permission_edit));
			
			if (!Functions.Empty(__Usual.op_Implicit(oItem)))
			{
				if (Functions.IsInstanceOf((__Usual) oMenu, "ARTICLEQUANTITYSWITCHSUBMENU"))
				{
					ArticleQuantitySwitchSubMenu oRoomQuantitySwitchSubMenu = (ArticleQuantitySwitchSubMenu) oMenu;


					// The switch submenu is rebuilt for the selected occurrence only when
					// switching is allowed. Otherwise its previous entries stay.
					if (PermissionsForSwitchArticle(oAO, oRoom))
					{
						oMenu.ClearMenu();
						oRoomQuantitySwitchSubMenu.Recreate(oAO);              
					}
                }

				if (Functions.IsInstanceOf((__Usual) oMenu, "ARTICLEQUANTITYMENU"))
				{
					
					if (!Functions.Empty(__Usual.op_Implicit(oAO)) && oAO.IsOccurrenceDataEditable == true)
					{
						oMenu.EnableItem(Id.MENU_QUANTITY_FILL);
					}
					
					oMenu.EnableSubMenu(Language.Language.GetLang("LANG_SWITCH_ARTICLE"), PermissionsForSwitchArticle(oAO, oRoom));
					
					if (!Functions.Empty(__Usual.op_Implicit(oAO)) && !Functions.Empty(__Usual.op_Implicit(oAO.Article)))
					{
						oMenu.EnableSubMenu(Language.Language.GetLang("LANG_EXISTING_EQUIPMENT"), true);
					}
					else
					{
						oMenu.EnableSubMenu(Language.Language.GetLang("LANG_EXISTING_EQUIPMENT"), false);
					}


					if (Permissions && oRoom.EquipmentTypeFor(oListType) != EquipmentRoomEquipmentType.TECHNICAL_EQUIPMENT
						&& oAO.Editable && !oAO.FromStandardRoom)
					{
						oMenu.EnableItem(Id.LANG_ADD_EXISTING);
					}
					else
					{
						oMenu.DisableItem(Id.LANG_ADD_EXISTING);
					}


					// CAD selection needs a link that reports a single running CAD instance, plus
					// a selected occurrence with an article.
					if (!Functions.Empty(__Usual.op_Implicit(oRevitLink)) && oRevitLink.SingleCadInstanceIsRunning() && !Functions.Empty(__Usual.op_Implicit(oAO)) && !Functions.Empty(__Usual.op_Implicit(oAO.Article)))
					{
						oMenu.EnableItem(Id.MENU_SELECT_IN_CAD);
					}
					else
					{
						oMenu.DisableItem(Id.MENU_SELECT_IN_CAD);
					}
					// Moving starts disabled and is enabled again only by the check below.
					oMenu.DisableItem(Id.MENU_MOVE_TO_ROOM);

					__Array aSelectedOccurences = oItemsListWindow.GetSelectedDBRecords();
					int dim2 = (int) Functions.ALen(aSelectedOccurences);
					bool hadNoMainInstalationSelected = true;
					bool enableMoveOccurences = true;
					// The move item is enabled only when at least one main article is selected and
					// every selected main article is saved, unchanged, editable and not from a
					// standard room. Sub-articles are ignored, which matches what MoveOccurrences
					// skips.
					for (int i = 1; i <= dim2; i++)
					{
						RoomArticleOccurrence o = (RoomArticleOccurrence) __Usual.ToObject(aSelectedOccurences.__GetElement(i - 1));
						if (o.SubArticle)
						{
							continue;
						}
						hadNoMainInstalationSelected = false;
						if (o.IsNew == true || o.IsDeleted == true || o.HasChanged == true || o.Editable == false || o.FromStandardRoom == true)
						{
							enableMoveOccurences = false;
							break;
						}
					}
					if (enableMoveOccurences == true && hadNoMainInstalationSelected == false)
					{
						oMenu.EnableItem(Id.MENU_MOVE_TO_ROOM);
					}
				}
				else if (Functions.IsInstanceOf((__Usual) oMenu, "ARTICLEQUANTITYMENUEXISTINGEQUIPMENT"))
				{
					if (!Functions.Empty(__Usual.op_Implicit(oAO)))
					{
						oMenu.EnableSubMenu(Language.Language.GetLang("LANG_REGISTER_NEW"), Permissions);
						oMenu.EnableSubMenu(Language.Language.GetLang("LANG_ASSIGN_TO_EXISTING"), Permissions);

						ArticleQuantityMenuExistingEquipment oRoomQuantityMenuExisting = (ArticleQuantityMenuExistingEquipment) oMenu;
						Pointer = new Vulcan.VO.Pointer(Pointer.CursorType.WaitCursor);
						oRoomQuantityMenuExisting.RebuildFromArray(oAO.ExistingEquipment);
						Pointer = new Vulcan.VO.Pointer(Pointer.CursorType.Arrow);
					}
				}
			}
			if (!Functions.Empty(oMenu) && Functions.IsInstanceOf((__Usual) oMenu, "ARTICLEQUANTITYMENU"))
			{
				oMenu.EnableItem(Id.MENU_EDIT);
				oMenu.EnableItem(Id.TIP_UPDATE_NOTE);
			}
		}

		public override bool FillDataSavingFirst(Vulcan.__Usual xItem)
		{
			// A number is taken as a room ID. Room occurrences and purchase occurrences also
			// switch oListType before their room is loaded. Any other input, or a space or check
			// result without a room, is logged and returns false.
			if (Functions.IsNumeric(xItem))
			{
				return base.FillDataSavingFirst(new Torvoza.Galtenix.Classes.Room(__Usual.ToInt(xItem), oProject));
			}
			else if (Functions.IsInstanceOf((__Usual.ToObject(xItem)), "ROOM"))
			{
				return base.FillDataSavingFirst(xItem);
			}
			else if (Functions.IsInstanceOf((__Usual.ToObject(xItem)), "IFCSPACE"))
			{
				Torvoza.Galtenix.Classes.IfcSpace oIfcSpace = (Torvoza.Galtenix.Classes.IfcSpace) (__Usual.ToObject(xItem));
				if (!Functions.Empty(__Usual.op_Implicit(oIfcSpace.Room)))
				{
					return base.FillDataSavingFirst(__Usual.op_Implicit(oIfcSpace.Room));
				}
			}
			else if (Functions.IsInstanceOf((__Usual.ToObject(xItem)), "ROOMARTICLEOCCURRENCE"))
			{
				Torvoza.Galtenix.Classes.RoomArticleOccurrence oOccurrence = (Torvoza.Galtenix.Classes.RoomArticleOccurrence) (__Usual.ToObject(xItem));

				oListType = oOccurrence.ListType;
				return base.FillDataSavingFirst(__Usual.op_Implicit(oOccurrence.Room));
			}
			else if (Functions.IsInstanceOf((__Usual.ToObject(xItem)), "PURCHASEOCCURRENCE"))
			{
				Torvoza.Galtenix.Classes.PurchaseOccurrence oOccurrence = (Torvoza.Galtenix.Classes.PurchaseOccurrence) (__Usual.ToObject(xItem));

				oListType = oOccurrence.ListType;
				return base.FillDataSavingFirst(__Usual.op_Implicit(oOccurrence.Room));
			}
			else if (Functions.IsInstanceOf((__Usual.ToObject(xItem)), "IFCEQUIPMENTCHECKRESULT"))
			{
				Torvoza.Galtenix.Classes.Room oRoom = (Torvoza.Galtenix.Classes.Room) (__Usual.ToObject(Functions.IVarGet((__Usual.ToObject(xItem)), "oRoom")));
				if (!Functions.Empty(__Usual.op_Implicit(oRoom)) && !Functions.Empty(oRoom.ID))
				{
					return base.FillDataSavingFirst(Functions.IVarGet((__Usual.ToObject(xItem)), "oRoom"));
				}
			}
			global::Library.Functions.DebugOutput("ERROR: Unable to load item", xItem);
			return false;
		}

		public override int GetImageIndex(Torvoza.Galtenix.Classes.DBRecord oItem)
		{
			Torvoza.Galtenix.Classes.RoomArticleOccurrence oRAO = (Torvoza.Galtenix.Classes.RoomArticleOccurrence) oItem;
			// Status icons use index 2 and up. Index 1 marks a comment, and 99 is returned when
			// there is neither a status icon nor a comment.
			if (oRAO.StatusIconIndex >= 2)
			{
				return oRAO.StatusIconIndex;
			}
			if (!Functions.Empty(oRAO.Comment))
			{
				return 1;
			}
			return 99;
		}
		
		public override Vulcan.__Array GetOccurrenceObjectsFromItem(Torvoza.Galtenix.Classes.DBItem oItem, Torvoza.Galtenix.Classes.FieldQueryParts oExtra)
		{
			Vulcan.__Array arOccs;

			
			Torvoza.Galtenix.Classes.Room oRoom = (Torvoza.Galtenix.Classes.Room) oItem;

			// The checkbox decides whether sub-articles are loaded with the occurrences.
			if ((bool)oShowSubArticlesCB.Value)
			{
				arOccs = oRoom.GetOccurrencesWithSubArticles(oExtra, oListType);
			}
			else
			{
            	arOccs = oRoom.GetOccurrences(oExtra, oListType);
			}

			return arOccs;
		}

		public virtual void OpenRuleRunWindow(params Vulcan.__Usual[] a)
		{
			RuleRunWindow runrulewindow;
			Torvoza.Galtenix.Classes.Room oRoom = (Torvoza.Galtenix.Classes.Room) oItem;

			runrulewindow = new RuleRunWindow(Owner, oProject);
			runrulewindow.CheckRoom(oItem.ID, oRoom.RoomFunctionNumber);
		}

		public override void PrintReport()
		{
			if (Functions.Empty(__Usual.op_Implicit(oItem)))
			{
				return;
			}
			Room oRoom = (Room)oItem;
			JrxmlReportManager manager = (JrxmlReportManager)oProject.ReportManager;
			manager.RunReport(ReportType.UtstyrsRapport, "&room-number=" + oRoom.RoomFunctionNumber);
		}

		public override Vulcan.__Usual QueryClose(params Vulcan.__Usual[] a)
		{	
			if (!Functions.Empty(__Usual.op_Implicit(oNoteWindow)))
			{
				// The owner is notified whether or not the note had changes.
				oNoteWindow.Save();
				Functions.Send(Owner, __SYMBOL.NOTIFY, __SYMBOL.CurrentRoomCoreChanged, oItem);
			}
			return base.QueryClose(); 
		}

		public virtual void MoveOccurrences()
		{
			bool hasForbidden = false;
			__Array selectedRecords = oItemsListWindow.GetSelectedDBRecords();
			__Array occurrancesToMove = new __Array();
			//Find rooms that permit the currenly selected occurances based on eq_typ and call room choose dialog
			string condition = "";
			// Offered target rooms exclude the current room and must have an equipment type of 1
			// or 3 for this list in room_equipment_type. Both placeholders are bound in order:
			// first the source room id, then the list type id.
			condition = "r.id != ? AND r.id IN ("
			 + "SELECT room_id"
			 + " FROM room_equipment_type"
			 + " WHERE equipment_list_type_id = ?" +
			 " AND (type = 1 OR type = 3))" +
			 " ";
			// The dialog's room filter is built from the first selected record only, so the
			// selection is assumed non-empty and all selected records are assumed to share that
			// room.
			RoomArticleOccurrence oFirstOccurrence = (RoomArticleOccurrence) __Usual.ToObject(selectedRecords.__GetElement(0));
			__Array conditionParameters = new __Array(new __Usual[] {oFirstOccurrence.Room.ID, ListType.Id});
			RoomChooseDialog dlg = new RoomChooseDialog(this, oProject, false, condition, false, conditionParameters);
			dlg.Show((int) WindowShowState.MODAL);
			Room targetRoom = (Room) dlg.ChoosenItem;
			
			if (Functions.Empty(targetRoom))
			{
				return;
			}
			
			Pointer = new Vulcan.VO.Pointer(Vulcan.VO.Pointer.CursorType.WaitCursor);

			int selectedCount = (int) Functions.ALen(selectedRecords);
			for (int i = 1; i <= selectedCount; i++)
			{
				RoomArticleOccurrence oQuantity = (RoomArticleOccurrence) __Usual.ToObject(selectedRecords.__GetElement(i - 1));
					// Skip subarticles 
				if(oQuantity.SubArticle)
				{
					continue;
				}

				// Check selected occurances for non writeable or occurance(standard) and give warning if any
				if (!oQuantity.Editable || oQuantity.FromStandardRoom)
				{
					hasForbidden = true;
					continue;
				}
				else
				{
					Functions.AAdd(occurrancesToMove, __Usual.op_Implicit(oQuantity));
				}
			}
			if (hasForbidden)
			{
				global::Library.Functions.InformationBox(Language.Language.GetLang("LANG_WARNING"), Language.Language.GetLang("LANG_UNABLE_TO_MOVE_OCCURRENCE"), this);			
				Pointer = new Vulcan.VO.Pointer(Pointer.CursorType.Arrow);
			}
			else // update records in db
			{
				int moveCount = (int) Functions.ALen(occurrancesToMove);
				for (int j = 1; j <= moveCount; j++)
				{
					RoomArticleOccurrence oQuantity = (RoomArticleOccurrence) __Usual.ToObject(occurrancesToMove.__GetElement(j - 1));
					var connection = oProject.Connection;
					// The update matches room, article and quantity id together, so a row already
					// moved or changed elsewhere matches nothing. A failed query only shows a
					// message, and the loop goes on with the rest.
					string moveOccurencesSql = "UPDATE article_room_quantity SET room_id = ? WHERE room_id = ? AND article_id = ? AND quantity_id = ?";
					SQLQuery q = new SQLQuery(connection, moveOccurencesSql, new __Array(new __Usual[] {targetRoom.ID, oQuantity.Room.ID, oQuantity.Article.ID, oQuantity.ID}), null, false);
					if (!q.Success)
					{
						global::Library.Functions.InformationBox(Language.Language.GetLang("LANG_ERROR"),string.Format(Language.Language.GetLang("LANG_FAILED_TO_MOVE_OCCURRENCE"), oQuantity.Article.ArticleNumber, oQuantity.Room.RoomFunctionNumber, targetRoom.RoomFunctionNumber), this);
					}
					q.Close();
				}
				Pointer = new Vulcan.VO.Pointer(Pointer.CursorType.Arrow);
				// The list is reloaded once at the end so moved rows leave this room's list.
				FillData(oItem);
			}
		}

	}


}
