/*
 * Lists the room occurrences of one article (or, in IFC mode, of an IFC element type) and lets the
 * user edit, move, delete or switch the article of the selected rows. ToggleIfcView switches
 * between the layouts built by BuildNormalListView and BuildIFCListView. The lShowIfc flag it
 * flips also decides how RefreshListViewWith fills aItems and which menu items MenuInit enables.
 * In normal mode rows come from the SQL that _BuildQuery builds, loaded by
 * OccurrencesInRoomPlanned, which also fills aExtraColData with one entry per kept row. Actions
 * that write to the database then refresh the list or the selected items, and several of them ask
 * oView to update its selected articles.
 */
using System.Collections.Generic;
using Vulcan;
using Torvoza.Galtenix.Classes;
using VO = Vulcan.VO;
using RT = VulcanRTFuncs.Functions;
using Lang = Torvoza.Galtenix.Language.Language;
using RoomChooseDialog = Vo.ProjectLibrary.RoomChooseDialog;
using NewRoomArticleQuantityDialog = renraVo.NewRoomArticleQuantityDialog;
using NewStandardRoomArticleQuantityDialog = renraVo.NewStandardRoomArticleQuantityDialog;
using NewArticleQuantityDialog = Vo.ProjectLibrary.NewArticleQuantityDialog;

public class ArticleRoomOccurrenceListWindow : ArticleOccurrenceListWindow
{
	/// <summary>
	/// Set only by ToggleIfcView; while true, RefreshListViewWith reads through the IFC reader,
	/// Return highlights in the IFC view and MenuInit offers the IFC item set.
	/// </summary>
	protected bool lShowIfc = false;
	/// <summary>
	/// Read only by _BuildQuery, and only when the article has no offered article; it then limits
	/// the rows to purchase occurrences whose offered_article_id is null.
	/// </summary>
	public bool lFilterPurchaseData = false;

	/// <summary>
	/// Builds the IFC column layout: room number, name, quantities, drawn count and project, with a
	/// three-icon image list whose positions are the indices that GetImageIndex returns for IFC
	/// rows.
	/// </summary>
	public virtual void BuildIFCListView(params __Usual[] args)
	{
		// Columns and rows are cleared first so this layout replaces, rather than adds to,
		// whatever layout was shown before.
		aColumns = new __Array(new __Usual[0]);
		((VO.ListView)oListView).DeleteAll();

		Vo.ProjectLibrary.DBRecordListWindowProperties oProperties = new Vo.ProjectLibrary.DBRecordListWindowProperties();
		// The "_IFC" suffix gives this layout its own saved-column key, so user changes to it
		// never overwrite the "_NORMAL" layout's saved columns.
		oProperties.cUniqueSavedListColumnsKey = RT.AsString((__Usual)RT.ClassName(this)) + "_IFC";
		SetProperties(oProperties);

		AddSimpleColumn(Lang.GetLang("LANG_ROOM_FUNC_NO"), new __Symbol("ROOMFUNCTIONNUMBER"), 10, "C", 1);
		AddSimpleColumn(Lang.GetLang("LANG_NAME") + ":", new __Symbol("ROOMNAME"), 12, "C", 3);
		AddSimpleColumn(Lang.GetLang("LANG_QUANTITY") + ":", new __Symbol("QUANTITY"), 6, "I", 3);
		AddSimpleColumn(Lang.GetLang("LANG_EXSITING_QUANTITY") + ":", new __Symbol("EXISTINGQUANTITY"), 6, "I", 3);
		AddSimpleColumn(Lang.GetLang("LANG_ON_DRAWING") + ":", new __Symbol("NODRAWN"), 8, "I", 3);
		AddSimpleColumn(Lang.GetLang("LANG_PROJECT") + ":", new __Symbol("ROOMPROJECTNAME"), 10, "C", 3);

		VO.ImageList oImageList = new VO.ImageList((__Usual)3, (__Usual)new VO.Dimension((__Usual)16, (__Usual)16), __Usual._NIL, (__Usual)33);
		oImageList.Add((__Usual)new VO.Icon((__Usual)3));
		oImageList.Add((__Usual)new VO.Icon((__Usual)1));
		oImageList.Add((__Usual)new VO.Icon((__Usual)new Resource_IDT_IFC(), __Usual._NIL, (__Usual)16, (__Usual)16));
		((VO.ListView)ListView).SmallImageList = (__Usual)oImageList;

		// Runs after the columns and image list are set, so the list is built with both in place.
		BuildListView();
	}

	/// <summary>
	/// Handles the "switch article with" entry of the options menu, where the chosen article
	/// travels in the hyperlabel's cargo; every event, handled here or not, is then passed on to
	/// the base class.
	/// </summary>
	public override __Usual MenuCommand(params __Usual[] args)
	{
		__Usual oEvent = default(__Usual);
		if (args != null && args.Length > 0)
		{
			oEvent = args[0];
		}

		if (!RT.Empty(oEvent))
		{
			// Only menu items carrying a HyperLabelWithCargo can hold an article, so other events
			// skip straight to the base call.
			if (RT.IsInstanceOfUsual(RT.IVarGet(__Usual.ToObject(oEvent), "HyperLabel"), "HYPERLABELWITHCARGO"))
			{
				// The option from the Options Menu
				Vo.Library.HyperLabelWithCargo oOptionsMenuHyper = (Vo.Library.HyperLabelWithCargo)__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oEvent), "HyperLabel"));
				if (oOptionsMenuHyper.NameSym == (__Usual)new __Symbol("SWITCHARTICLEWITH"))
				{
					// A cargo that is not an Article is ignored, leaving the selection unchanged.
					if (RT.IsInstanceOfUsual(oOptionsMenuHyper.Cargo, "ARTICLE"))
					{
						// Cargo is the chosen article
						DoSwitchArticleWith((Article)__Usual.ToObject(oOptionsMenuHyper.Cargo));
					}
				}
			}
		}

		return base.MenuCommand(oEvent);
	}

	/// <summary>
	/// Moves the selected occurrences to a room the user picks, by rewriting room_id in
	/// article_room_quantity. The move is all-or-nothing at the check stage: if any selected
	/// occurrence is not editable or comes from a standard room, a warning is shown and none are
	/// moved. Sub-articles are left out silently.
	/// </summary>
	public virtual void MoveOccurrences()
	{
		// Move selected occurrences to a new room
		RoomChooseDialog _oDlg1;
		__Array S_aSelRecs;
		__Array aFixed;
		Room oRoom;
		bool lUnableToMove = false;
		string cAppend;

		S_aSelRecs = GetSelectedDBRecords();
		aFixed = new __Array(new __Usual[0]);

		// find equipment list type of first occurrence (should be all the same)
		Domain.EquipmentListType oELT = ((AbstractRoomArticleOccurrence)__Usual.ToObject(S_aSelRecs.__GetElement(0))).ListType;

		// The room dialog is limited to rooms that have the first occurrence's equipment list type
		// with a room_equipment_type type of 1 or 3; the single placeholder is filled from
		// aAppend.
		cAppend = "r.id IN (SELECT room_id FROM room_equipment_type " +
					"WHERE equipment_list_type_id = ? " +
					"AND (type = 1 OR type = 3)) ";
		__Array aAppend = new __Array(new __Usual[] { (__Usual)oELT.Id });

		_oDlg1 = new RoomChooseDialog(this, oProject, false, cAppend, false, aAppend);
		_oDlg1.Show((__Usual)3);

		oRoom = (Room)_oDlg1.ChoosenItem;

		// A cancelled dialog leaves no chosen room; the method returns before the pointer is
		// changed, so there is nothing to restore.
		if (oRoom == null)
		{
			return;
		}

		Pointer = (__Usual)new VO.Pointer((__Usual)5);

		// Just pick room occurrences
		int nCount = checked((int)RT.ALen(S_aSelRecs));
		for (int i = 0; i < nCount; i++)
		{
			AbstractRoomArticleOccurrence oRAO = (AbstractRoomArticleOccurrence)__Usual.ToObject(S_aSelRecs.__GetElement(i));
			// Sub-articles are skipped without setting lUnableToMove, so they neither block the
			// move nor get moved.
			if (oRAO.SubArticle)
			{
				continue;
			}
			// One blocked occurrence is enough to cancel the whole move; the loop goes on only to
			// finish the scan.
			if (!oRAO.Editable || oRAO.FromStandardRoom)
			{
				lUnableToMove = true;
				continue;
			}
			RT.AAdd(aFixed, __Usual.op_Implicit(oRAO));
		}

		if (lUnableToMove)
		{
			Library.Functions.InformationBox(Lang.GetLang("LANG_WARNING"), Lang.GetLang("LANG_UNABLE_TO_MOVE_OCCURRENCE"), this);
			Pointer = (__Usual)new VO.Pointer((__Usual)6);
		}
		else
		{
			// Update room for each occurrence
			nCount = checked((int)RT.ALen(aFixed));
			// Each row is updated in its own query. A failed update shows an error naming the
			// article and both rooms, and the loop goes on with the next occurrence, so a partial
			// move is possible here.
			for (int i = 0; i < nCount; i++)
			{
				RoomArticleOccurrence oAO = (RoomArticleOccurrence)__Usual.ToObject(aFixed.__GetElement(i));

				// The old room, the article and the occurrence ID as quantity_id identify the
				// single article_room_quantity row to move.
				Vo.Library.SQLQuery oResult = new Vo.Library.SQLQuery(oProject.Connection,
					"UPDATE article_room_quantity " +
						"SET room_id = ? " +
						"WHERE room_id = ? AND article_id = ? AND quantity_id = ?",
					new __Array(new __Usual[] { (__Usual)oRoom.ID, (__Usual)oAO.Room.ID, (__Usual)oAO.Article.ID, (__Usual)oAO.ID }),
					new __Usual((object)null),
					(__Usual)false);

				if (!oResult.Success)
				{
					Library.Functions.InformationBox(Lang.GetLang("LANG_ERROR"), // "Feil"
						string.Format(Lang.GetLang("LANG_FAILED_TO_MOVE_OCCURRENCE"),
							oAO.Article.ArticleNumber,
							oAO.Room.RoomFunctionNumber,
							oRoom.RoomFunctionNumber),
						this);
				}
				// Closed whether or not the update succeeded, so no query is left open per loop
				// pass.
				oResult.Close();
			}
			Pointer = (__Usual)new VO.Pointer((__Usual)6);
			// Reloads the list so moved rows show their new room.
			RefreshListView();
		}
	}

	/// <summary>
	/// Picks the small-image index for a row. IFC occurrences use their quantity and drawn counts;
	/// other records use their STATUSICONINDEX property; anything else gets 0.
	/// </summary>
	public override int GetImageIndex(DBRecord oItem)
	{
		int nImageIndex;

		if (RT.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "IFCROOMARTICLEOCCURRENCE"))
		{
			IfcRoomArticleOccurrence oIO = (IfcRoomArticleOccurrence)oItem;

			// A room ID of 0 is tested first, so such rows get 2 whatever their counts.
			if (oIO.Room.ID == 0)
			{
				nImageIndex = 2;
			}
			else if (oIO.NoDrawn == oIO.Quantity)
			{
				// For example, Quantity 4 with NoDrawn 4 gives 3.
				nImageIndex = 3;
			}
			else if ((oIO.Article == null || oIO.Article.ToBeDrawn) && oIO.Quantity == 0 && oIO.NoDrawn == 1)
			{
				// For example, Quantity 0 with NoDrawn 1 and no article (or one to be drawn) gives
				// 2; the NoDrawn == Quantity test above already failed because 1 differs from 0.
				nImageIndex = 2;
			}
			else if (oIO.NoDrawn != oIO.Quantity && (oIO.Article == null || oIO.Article.ToBeDrawn))
			{
				// For example, Quantity 5 with NoDrawn 2 and an article to be drawn gives 1; the
				// same counts with an article not to be drawn fall through to 99.
				nImageIndex = 1;
			}
			else
			{
				nImageIndex = 99;
			}
		}
		else if (oItem != null && RT.IsAccess(oItem, "STATUSICONINDEX"))
		{
			int nValue = (int)RT.IVarGet(oItem, "STATUSICONINDEX");

			// Status values of 0 or 1 are not used as an index and map to 99, so only values from
			// 2 upward choose an icon of the normal image list.
			if (nValue > 1)
			{
				nImageIndex = nValue;
			}
			else
			{
				nImageIndex = 99;
			}
		}
		else
		{
			nImageIndex = 0;
		}

		return nImageIndex;
	}

	/// <summary>
	/// Finds where a row of a query result sits in aItems, matching on the occurrence ID or on the
	/// room, article and quantity triple. RT.AScan returns a 1-based position, or 0 when no item
	/// matches.
	/// </summary>
	public override int GetItemIndexByQueryResult(Vo.Library.SQLQuery oQuery)
	{
		int nRoomID = oQuery.FieldGetIntByName("room_id");
		int nArticleID = oQuery.FieldGetIntByName("article_id");
		int nQuantityID = oQuery.FieldGetIntByName("quantity_id");
		int nOccurrenceId = oQuery.FieldGetIntByName("occurrence_id");

		// The block compares each item's ID with both the occurrence ID and the quantity ID, in
		// the same way that _BuildQuery binds an occurrence's ID to both of those columns.
		int nItemIndex = checked((int)RT.AScan((__Usual)aItems,
			(__Usual)(Codeblock)new OccurrenceMatchBlock(nOccurrenceId, nRoomID, nArticleID, nQuantityID)));

		return nItemIndex;
	}

	/// <summary>
	/// Loads the normal-mode rows for oArticle as RoomArticleOccurrence objects, each on a Room
	/// built from the same query row. It also fills aExtraColData with one entry per kept row.
	/// </summary>
	public virtual __Array OccurrencesInRoomPlanned()
	{
		Vo.Library.SQLQuery oQuery;
		Room oThisRoom;
		RoomArticleOccurrence oThisOccurrence;
		string cQuery;
		__Array aResult;

		// This empty array first serves as the parameter list that _BuildQuery appends to, and is
		// only then replaced by the result array.
		aResult = new __Array(new __Usual[0]);

		// No level, no item filter and no search result, so the query covers every room occurrence
		// of the article in the project.
		cQuery = _BuildQuery(null, null, null, aResult);

		oQuery = new Vo.Library.SQLQuery(oProject.Connection, cQuery, aResult, (__Usual)false);

		// On failure an empty array is returned and aExtraColData keeps its old contents, because
		// it is reset only after the query succeeds.
		if (!oQuery.Success)
		{
			oQuery.Close();
			return new __Array(new __Usual[0]);
		}

		aResult = new __Array(new __Usual[0]);
		// Reset here so that its entries line up one-to-one, by position, with the occurrences
		// added to aResult below.
		aExtraColData = new __Array(new __Usual[0]);
		while (!oQuery.EOF)
		{
			oThisRoom = new Room(oQuery.FieldGetIntByName("id"), oProject, oQuery, true);
			oThisOccurrence = new RoomArticleOccurrence(oArticle, oThisRoom,
				oProject.RoomPreferencesManager.EquipmentListTypeByID(oQuery.FieldGetIntByName("equipment_list_type_id")), oProject);
			oThisOccurrence.Load(oQuery);

			// A row without a quantity_id whose status index is 2 is left out; the Skip must come
			// before continue or the loop would read the same row forever.
			if (oQuery.FieldGetByName("quantity_id") == __Usual._NIL)
			{
				if (oThisOccurrence.StatusIndex == 2)
				{
					oQuery.Skip(1);
					continue;
				}
			}
			// The occurrence and its extra column data are added together, which keeps the two
			// arrays the same length and order.
			RT.AAdd(aResult, __Usual.op_Implicit(oThisOccurrence));
			RT.AAdd(aExtraColData, (__Usual)_FillExtraDataForRow(oQuery));

			oQuery.Skip(1);
		}

		oQuery.Close();

		return aResult;
	}

	/// <summary>
	/// Reloads aItems for the current mode and article, redraws through the base refresh, then
	/// shows net and gross quantity sums in the owner's status bar.
	/// </summary>
	public virtual void RefreshListViewWith(Article oArticle)
	{
		int nNetSum;
		int nGrossSum;
		RoomArticleOccurrence oROA;

		// In IFC mode the reader loads by article if one is given, else by the IFC element type of
		// the window.
		if (lShowIfc)
		{
			Torvoza.Galtenix.ProjectLibrary.IFC.IfcArticleReader oReader = new Torvoza.Galtenix.ProjectLibrary.IFC.IfcArticleReader(__Usual.op_Implicit(oProject));
			if (oArticle == null)
			{
				aItems = oReader.GetArticleOccurrencePlanned(oIfcElementType);
			}
			else
			{
				aItems = oReader.GetArticleOccurrencePlanned(oArticle);
			}
		}
		else if (oArticle != null)
		{
			// In normal mode with a null article, aItems is not reloaded and the base refresh
			// redraws the items it already holds.
			aItems = OccurrencesInRoomPlanned();
		}

		base.RefreshListView();

		nGrossSum = nNetSum = 0;

		// Count sum
		int nCount = checked((int)RT.ALen(aItems));
		// Null entries are skipped; the sums use checked addition, so an overflow raises an
		// exception instead of wrapping. For example, rows with net 2 and 3 and gross 4 and 5 give
		// Net 5 and Gross 9.
		for (int i = 0; i < nCount; i++)
		{
			oROA = (RoomArticleOccurrence)__Usual.ToObject(aItems.__GetElement(i));
			if (oROA != null)
			{
				nNetSum = checked(nNetSum + oROA.NetQuantity);
				nGrossSum = checked(nGrossSum + oROA.Quantity);
			}
		}

		// The sums are shown only when there is an owner with a non-empty StatusBar; the NONET and
		// NOGROSS symbols name the status-bar fields that receive the two texts.
		if (!RT.Empty(Owner) && !RT.Empty(RT.IVarGet(__Usual.ToObject(Owner), "StatusBar")))
		{
			RT.Send(RT.IVarGet(__Usual.ToObject(Owner), "StatusBar"), (__Usual)new __Symbol("SETTEXT"),
				(__Usual)(Lang.GetLang("LANG_NET") + ": " + RT.AsString((__Usual)nNetSum)), (__Usual)new __Symbol("NONET"));
			RT.Send(RT.IVarGet(__Usual.ToObject(Owner), "StatusBar"), (__Usual)new __Symbol("SETTEXT"),
				(__Usual)(Lang.GetLang("LANG_GROSS") + ": " + RT.AsString((__Usual)nGrossSum)), (__Usual)new __Symbol("NOGROSS"));
		}
	}

	/// <summary>
	/// Returns whether one selected occurrence may be deleted. A null record is rejected silently;
	/// a non-editable one is rejected after showing a message to the user.
	/// </summary>
	private bool _CheckOccurrence(AbstractRoomArticleOccurrence oAO)
	{
		bool lIsOk;

		if (oAO == null)
		{
			lIsOk = false;
		}
		else if (!oAO.Editable)
		{
			Library.Functions.InformationBox(Lang.GetLang("LANG_CHANGE_OCCURRENCE"), // "Endre forekomst"
				Lang.GetLang("LANG_OCCURRENCE_NOT_EDITABLE"), this); // "Kan ikke endre lagret forekomst av utstyr"
			lIsOk = false;
		}
		else
		{
			lIsOk = true;
		}

		return lIsOk;
	}

	/// <summary>
	/// The menu entry only forwards to Delete, so it goes through the same editability checks.
	/// </summary>
	public virtual void ArticleQuantityMenuDeleteQuantity(params __Usual[] args)
	{
		Delete();
	}

	/// <summary>
	/// Deletes the selection only when every selected occurrence passes _CheckOccurrence. The first
	/// failure returns at once, so nothing is deleted and at most one message is shown.
	/// </summary>
	public override void Delete(params __Usual[] args)
	{
		__Array aSelected = GetSelectedDBRecords();
		for (int i = 0; i < checked((int)RT.ALen(aSelected)); i++)
		{
			AbstractRoomArticleOccurrence oAO = (AbstractRoomArticleOccurrence)__Usual.ToObject(aSelected.__GetElement(i));
			if (!_CheckOccurrence(oAO))
			{
				return;
			}
		}
		// Runs only after the whole selection has passed, then oView refreshes its selected
		// articles to match the deletion.
		base.Delete();
		oView.UpdateSelectedArticles();
	}

	public override __Usual OnReturnKeyDown(params __Usual[] args)
	{
		// GetKeyState reports a key held down with a negative value, so Ctrl+Return opens the room
		// article quantity window in either mode.
		if (VulcanVOWin32APILibrary.Functions.GetKeyState(17) < 0) // VK_CONTROL
		{
			oView.OpenRoomArticleQuantityWindow();
		}
		else if (lShowIfc)
		{
			// Plain Return in IFC mode highlights the selected occurrences in the IFC view instead
			// of opening the edit dialog.
			IFCHighlightArticleSpaceOccurrences();
		}
		else
		{
			EditOccurrence();
		}

		return __Usual._NIL;
	}

	/// <summary>
	/// Builds the normal column layout: fixed room and occurrence columns, then room columns from
	/// the room manager, then dynamic occurrence-data columns, with a 13-icon image list for status
	/// icons.
	/// </summary>
	public virtual void BuildNormalListView(params __Usual[] args)
	{
		RoomManager oManager;
		__Array aCols;

		aColumns = new __Array(new __Usual[0]);
		((VO.ListView)oListView).DeleteAll();

		Vo.ProjectLibrary.DBRecordListWindowProperties oProperties = new Vo.ProjectLibrary.DBRecordListWindowProperties();
		// The "_NORMAL" key keeps this layout's saved columns apart from the IFC layout's.
		oProperties.cUniqueSavedListColumnsKey = RT.AsString((__Usual)RT.ClassName(this)) + "_NORMAL";
		oProperties.nPermissionGroup = 3;
		oProperties.nWritePermission = 2;
		oProperties.lEnableDelete = true;
		SetProperties(oProperties);

		// These room field symbols are passed to the room manager, which returns the extra room
		// columns to add after the fixed ones.
		aCols = new __Array(new __Usual[] {
			(__Usual)new __Symbol("ROOMFUNCTIONNUMBER"),
			(__Usual)new __Symbol("ARCITECTNUMBER"),
			(__Usual)new __Symbol("NAME"),
			(__Usual)new __Symbol("PROJECTNAME"),
			(__Usual)new __Symbol("FULLNAME") });
		// The first three columns read their values through the ROOM access of each occurrence
		// rather than from the occurrence itself.
		oManager = (RoomManager)oProject.RoomManager;
		AddAccessColumn(Lang.GetLang("LANG_ROOM_FUNC_NO"), new __Symbol("ROOM"), new __Symbol("ROOMFUNCTIONNUMBER"), 10, "C", 1);
		AddAccessColumn(Lang.GetLang("LANG_ACTUAL_ROOMNUMBER"), new __Symbol("ROOM"), new __Symbol("ARCITECTNUMBER"), 8, "C", 3);
		AddAccessColumn(Lang.GetLang("LANG_NAME") + ":", new __Symbol("ROOM"), new __Symbol("NAME"), 12, "C", 3);
		AddSimpleColumn(Lang.GetLang("LANG_NUMBER") + ":", new __Symbol("CLASSIFICATIONNUMBER"), 12, "C", 4);
		AddSimpleColumn(Lang.GetLang("LANG_QUANTITY"), new __Symbol("QUANTITY"), 6, "I", 3);
		AddSimpleColumn(Lang.GetLang("LANG_EXSITING_QUANTITY"), new __Symbol("EXISTINGQUANTITY"), 7, "I", 3);
		AddSimpleColumn(Lang.GetLang("LANG_PRIORITY"), new __Symbol("PRIORITY"), 6, "C", 4);
		AddSimpleColumn(Lang.GetLang("LANG_OWNER"), new __Symbol("OWNER"), 8, "C", 4);
		AddSimpleColumn(Lang.GetLang("LANG_COMMENT"), new __Symbol("COMMENT"), 12, "C", 4);
		AddSimpleColumn(Lang.GetLang("LANG_EQUIPMENT_LIST") + ":", new __Symbol("EQUIPMENTLISTNAME"), 15, "C", 4);
		AddSimpleColumn(Lang.GetLang("LANG_STATUS"), new __Symbol("STATUS"), 15, "C", 3);

		// Add special db columns
		__Array aRoomColumns = oManager.DbRecordColumns(aCols);
		// The loop runs from 1 to the length, as runtime arrays count, and subtracts one for the
		// 0-based element access.
		uint nCount = RT.ALen(aRoomColumns);
		for (uint i = 1u; i <= nCount; i++)
		{
			DBRecordListColumn oColumn = (DBRecordListColumn)__Usual.ToObject(aRoomColumns.__GetElement(checked((int)i - 1)));
			// Every column from the room manager gets include option 4.
			oColumn.IncludeOption = 4;
			// Extra columns are added as they are; other columns are added as access columns read
			// through each occurrence's ROOM.
			if (RT.IsInstanceOf(oColumn, "DBRECORDLISTCOLUMNEXTRA"))
			{
				AddColumn(oColumn);
			}
			else
			{
				AddAccessColumn(oColumn.Name, new __Symbol("ROOM"), oColumn.NameSym, oColumn.Width, oColumn.Type, oColumn.IncludeOption);
			}
		}

		// The join template is tied to _BuildQuery, where "ps" is the alias of
		// purchase_occurrence; if that alias changes, these dynamic columns no longer join. Each
		// join binds four parameters: flag, group, group element and field number.
		string sColumnSQLTextJoin = "occurrence_data {0} ON (ps.id = {0}.occurrence_id AND {0}.flag_no = ? AND {0}.group_no = ? AND {0}.group_element_no = ? AND {0}.field_no = ?) ";
		__Array aDynColumns = DynamicDBRecordColumnBuilder.Build(oProject.ArticleInstanceWindowCache, sColumnSQLTextJoin, new __Symbol((string)null), "id");

		// The dynamic columns are merged in last, so they always follow the fixed and room
		// columns.
		aColumns = Library.Functions.ArrayMerge(aColumns, aDynColumns);

		// Add images to list
		VO.ImageList oImageList = new VO.ImageList((__Usual)13, (__Usual)new VO.Dimension((__Usual)16, (__Usual)16), __Usual._NIL, (__Usual)33);
		oImageList.Add((__Usual)new VO.Icon((__Usual)new Resource_IDT_TENDERSUBGROUP(), __Usual._NIL, (__Usual)16, (__Usual)16));
		oImageList.Add((__Usual)new VO.Icon((__Usual)new Resource_IDT_TENDER(), __Usual._NIL, (__Usual)16, (__Usual)16));
		oImageList.Add((__Usual)new VO.Icon((__Usual)new Resource_IDT_OFFER(), __Usual._NIL, (__Usual)16, (__Usual)16));
		oImageList.Add((__Usual)new VO.Icon((__Usual)new Resource_IDT_AGREEMENT(), __Usual._NIL, (__Usual)16, (__Usual)16));
		oImageList.Add((__Usual)new VO.Icon((__Usual)new Resource_IDT_ORDER(), __Usual._NIL, (__Usual)16, (__Usual)16));
		oImageList.Add((__Usual)new VO.Icon((__Usual)new Resource_IDT_ADDORDER(), __Usual._NIL, (__Usual)16, (__Usual)16));
		oImageList.Add((__Usual)new VO.Icon((__Usual)new Resource_IDT_WARNING_OVERLAY(), __Usual._NIL, (__Usual)16, (__Usual)16));
		oImageList.Add((__Usual)new VO.Icon((__Usual)new Resource_blank(), __Usual._NIL, (__Usual)16, (__Usual)16));
		oImageList.Add((__Usual)new VO.Icon((__Usual)new Resource_IDT_Y(), __Usual._NIL, (__Usual)16, (__Usual)16));
		oImageList.Add((__Usual)new VO.Icon((__Usual)new Resource_IDT_PACKAGE(), __Usual._NIL, (__Usual)16, (__Usual)16));
		oImageList.Add((__Usual)new VO.Icon((__Usual)new Resource_IDT_PACKAGE(), __Usual._NIL, (__Usual)16, (__Usual)16));
		oImageList.Add((__Usual)new VO.Icon((__Usual)new Resource_IDT_PACKAGE_ERROR(), __Usual._NIL, (__Usual)16, (__Usual)16));
		oImageList.Add((__Usual)new VO.Icon((__Usual)new Resource_IDT_PACKAGE_OK(), __Usual._NIL, (__Usual)16, (__Usual)16));

		((VO.ListView)ListView).SmallImageList = (__Usual)oImageList;

		BuildListView();
	}

	/// <summary>
	/// Opens the quantity dialog for the selection and saves what it returns. Multiple selections
	/// are loaded and saved together, a single one through the last record checked. Returns false
	/// when the selection is empty or blocked, and true otherwise, even if the dialog is cancelled.
	/// </summary>
	public override bool EditOccurrence(params __Usual[] args)
	{
		AbstractRoomArticleOccurrence oAO = null;
		NewArticleQuantityDialog oDlgNewA;
		__Array aSR;

		aSR = GetSelectedDBRecords();
		// An empty selection returns before any dialog or message.
		if (RT.Empty((__Usual)aSR))
		{
			return false;
		}

		// Check occurrences and abort if not all are editable
		for (int i = 0; i < checked((int)RT.ALen(aSR)); i++)
		{
			oAO = (AbstractRoomArticleOccurrence)__Usual.ToObject(aSR.__GetElement(i));
			// A record is blocked when it is null, or when it is a RoomArticleOccurrence that is
			// neither editable nor has editable occurrence data; a non-editable record of another
			// occurrence type passes this check.
			if (oAO == null || (!oAO.Editable && RT.IsInstanceOfUsual(__Usual.op_Implicit(oAO), "ROOMARTICLEOCCURRENCE") && !((RoomArticleOccurrence)oAO).IsOccurrenceDataEditable))
			{
				Library.Functions.InformationBox(Lang.GetLang("LANG_CHANGE_OCCURRENCE"), // "Endre forekomst"
					Lang.GetLang("LANG_OCCURRENCE_NOT_EDITABLE"), this); // "Kan ikke endre lagret forekomst av utstyr"
				return false;
			}
		}

		// After the loop oAO holds the last selected record, so its type alone decides between the
		// standard-room and the room dialog.
		if (RT.IsInstanceOf(oAO, "STANDARDROOMARTICLEOCCURRENCE"))
		{
			oDlgNewA = new NewStandardRoomArticleQuantityDialog(__Usual.op_Implicit(this), __Usual.op_Implicit(oProject));
		}
		else
		{
			oDlgNewA = new NewRoomArticleQuantityDialog(__Usual.op_Implicit(this), __Usual.op_Implicit(oProject));
		}
		// Er aSR en array med et valgt element eller aSR en array med flere elementer.
		if (((VO.ListView)ListView).SelectedCount > (__Usual)1)
		{
			// With more than one row selected, the dialog is loaded with every selected record
			// instead of one occurrence.
			oDlgNewA.LoadMultiple(aSR);
		}
		else
		{
			oDlgNewA.Load(oAO, true);
		}
		oDlgNewA.Show((__Usual)3);
		// Only a result of 1 leads to saving; any other result leaves the records as they are and
		// the method still returns true.
		if (oDlgNewA.Result == (__Usual)1)
		{
			if (((VO.ListView)ListView).SelectedCount > (__Usual)1)
			{
				// Field data of room occurrences is collected here so it can be saved in one
				// optimized call after the loop, instead of once per occurrence.
				List<FieldDataManager> aFieldDataManagers = new List<FieldDataManager>();
				for (int i = 0; i < checked((int)RT.ALen(aSR)); i++)
				{
					// Is the the occurrence of a RoomArticleOccurrence
					if (RT.IsInstanceOfUsual(aSR.__GetElement(i), "ROOMARTICLEOCCURRENCE"))
					{
						RoomArticleOccurrence roomArticleOccurrence = (RoomArticleOccurrence)__Usual.ToObject(aSR.__GetElement(i));
						// The occurrence is saved without its occurrence data, because that data
						// is saved later through its field data manager.
						roomArticleOccurrence.SaveSkipOccurrenceData();
						aFieldDataManagers.Add((FieldDataManager)roomArticleOccurrence.OccurrenceFieldDataManager);
					}
					else if (RT.IsInstanceOfUsual(aSR.__GetElement(i), "DBITEM"))
					{
						// Selected records that are not room occurrences but are DBItems are saved
						// with their ordinary Save.
						DBItem dbItem = (DBItem)__Usual.ToObject(aSR.__GetElement(i));
						dbItem.Save();
					}
				}
				if (aFieldDataManagers.Count > 0)
				{
					// Skipped when no room occurrence was selected, so no empty batch is sent.
					FieldDataManager.SaveOptimized(aFieldDataManagers, oProject);
				}
			}
			else
			{
				oAO.Save();
			}
			// Only the selected rows are redrawn rather than reloading the whole list.
			UpdateSelectedItems();
			//Needed to update marknad
			oView.UpdateSelectedArticles();
		}

		return true;
	}

	/// <summary>
	/// Switches between the normal and the IFC layout. Columns are removed first, and window
	/// redrawing is locked while the new layout is built.
	/// </summary>
	public virtual unsafe void ToggleIfcView(params __Usual[] args)
	{
		DeleteAllColumns();
		// Lock window update while updating window.
		VulcanVOWin32APILibrary.Functions.LockWindowUpdate(Handle());

		// lShowIfc changes only after the build, so anything the build methods call still sees the
		// previous mode.
		if (lShowIfc)
		{
			BuildNormalListView();
			lShowIfc = false;
		}
		else
		{
			BuildIFCListView();
			lShowIfc = true;
		}
		// Passing null releases the lock taken above so the window redraws with the new layout.
		VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
	}

	public virtual void IFCHighlightArticleSpaceOccurrences(params __Usual[] args)
	{
		oView.IfcHighlightEquipmentInRoom(GetSelectedDBRecords());
	}

	/// <summary>
	/// Tells the owner about the newly selected record, but only if the owner has an
	/// OCCURRENCECHANGED method; the event itself is not passed on to the base class.
	/// </summary>
	public override __Usual ListViewSelectionChanged(params __Usual[] args)
	{
		if (!RT.Empty(Owner) && RT.IsMethod(__Usual.ToObject(Owner), "OCCURRENCECHANGED"))
		{
			RT.Send(Owner, (__Usual)new __Symbol("OCCURRENCECHANGED"), __Usual.op_Implicit(GetSelectedDBRecord()));
		}

		return __Usual._NIL;
	}

	/// <summary>
	/// Lets the user pick any article and puts it on every selected occurrence; cancelling, or
	/// getting no item, changes nothing.
	/// </summary>
	public virtual void SwitchArticle(params __Usual[] args)
	{
		ArticleChooseDialog oChooseBookingGroupWindow;
		DBItem oChoosenItem;

		// No filter text and no equipment list type are given, so the choice is not limited to one
		// list type.
		oChooseBookingGroupWindow = new ArticleChooseDialog(this, oProject, false, (string)null, (Domain.EquipmentListType)null, false);
		oChooseBookingGroupWindow.Show((__Usual)3);
		oChoosenItem = oChooseBookingGroupWindow.ChoosenItem;

		if (oChooseBookingGroupWindow.Result == (__Usual)1 && oChoosenItem != null)
		{
			DoSwitchArticleWith((Article)oChoosenItem);
		}
	}

	/// <summary>
	/// Sets the given article on each selected occurrence and saves each one on its own, then
	/// reloads the whole list. Used by SwitchArticle, the options-menu command and
	/// ArticleMenuNewChildArticle.
	/// </summary>
	public virtual void DoSwitchArticleWith(Article oArticle)
	{
		__Array aSR;
		AbstractRoomArticleOccurrence oAO;

		aSR = GetSelectedDBRecords();
		int nCount = checked((int)RT.ALen(aSR));
		for (int i = 0; i < nCount; i++)
		{
			oAO = (AbstractRoomArticleOccurrence)__Usual.ToObject(aSR.__GetElement(i));
			oAO.Article = oArticle;
			oAO.Save();
		}
		RefreshListView();
	}

	public override void PrintReport()
	{
		JrxmlReportManager oReportManager = (JrxmlReportManager)oProject.ReportManager;
		// Runs report 11 with the current article's article number passed as a query-string
		// parameter.
		oReportManager.RunReport(11, "&article-number=" + oArticle.ArticleNumber);
	}

	/// <summary>
	/// Creates a child article of the focused occurrence's article by copying its core data, saves
	/// it, opens it and moves the selected occurrences over to it. Nothing happens when the
	/// occurrence has no article or the save fails.
	/// </summary>
	public virtual void ArticleMenuNewChildArticle(params __Usual[] args)
	{
		Article oParentArticle;
		AbstractRoomArticleOccurrence oAO;
		Article oNewArt;
		ArticleManager oAM;

		oAO = (AbstractRoomArticleOccurrence)GetSelectedDBRecord();
		oParentArticle = oAO.Article;
		if (oParentArticle != null)
		{
			// ID 0 makes a new article; its parent is set before the save, so the saved record
			// already holds the link.
			oNewArt = new Article(0, oProject);
			oParentArticle.CopyCoreDataTo(oNewArt);

			oNewArt.ParentArticle = oParentArticle;
			if (oNewArt.Save())
			{
				oAM = (ArticleManager)oProject.ArticleManager;
				oAM.OpenArticle(oNewArt, this);
				// Switch the selected article to the new one
				DoSwitchArticleWith(oNewArt);
			}
		}
	}

	/// <summary>
	/// Sets which menu items are enabled for the current selection and mode. It decides whether the
	/// article may be switched, rebuilds the switch submenu, disables the whole item set, and then
	/// enables items by mode and selection count.
	/// </summary>
	public override __Usual MenuInit(params __Usual[] args)
	{
		__Usual oME = default(__Usual);
		if (args != null && args.Length > 0)
		{
			oME = args[0];
		}

		if (!RT.Empty(oME) && RT.IsInstanceOfUsual(RT.IVarGet(__Usual.ToObject(oME), "Menu"), "_MENU"))
		{
			Vo.ProjectLibrary._Menu oMenu = (Vo.ProjectLibrary._Menu)__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oME), "Menu"));
			RoomArticleOccurrence oOcc;
			__Array aSelected = GetSelectedDBRecords();
			int nCount = checked((int)RT.ALen(aSelected));
			// Starts true and is ANDed over the selection. Once one occurrence fails, the rest are
			// not checked, so one blocked row disables switching for the whole selection.
			bool lCanSwitchArt = true;
			for (int i = 0; i < nCount; i++)
			{
				oOcc = (RoomArticleOccurrence)__Usual.ToObject(aSelected.__GetElement(i));
				// Switching needs an article, permission level 2 on the article's responsibility,
				// and either an editable occurrence or a sub-article that allows swapping.
				if (lCanSwitchArt)
				{
					lCanSwitchArt = oOcc != null && oOcc.Article != null
						&& oProject.User.HasResponsibilityPermission(oOcc.Article.Responsibility, 2)
						&& (oOcc.Editable || (oOcc.SubArticle && oOcc.CanSwapArticleOnSub));
				}
			}
			oOcc = (RoomArticleOccurrence)GetSelectedDBRecord();
			if (RT.IsInstanceOf(oMenu, "ARTICLEQUANTITYSWITCHSUBMENU") && oOcc != null)
			{
				oOcc = (RoomArticleOccurrence)GetSelectedDBRecord();
				ArticleQuantitySwitchSubMenu oMenued = (ArticleQuantitySwitchSubMenu)oMenu;
				// The submenu is rebuilt for the focused occurrence only when switching is
				// allowed; otherwise it keeps its old entries.
				if (lCanSwitchArt)
				{
					oMenu.ClearMenu();
					oMenued.Recreate(oOcc);
				}
			}
			// The submenu stays disabled when nothing is focused, whatever lCanSwitchArt holds.
			if (oOcc != null)
			{
				oMenu.EnableSubMenu(Lang.GetLang("LANG_SWITCH_ARTICLE"), lCanSwitchArt);
			}
			else
			{
				oMenu.EnableSubMenu(Lang.GetLang("LANG_SWITCH_ARTICLE"), false);
			}
			// Everything is disabled first, so only the items the branches below enable end up
			// active.
			oMenu.DisableItem((__Usual)1076); // edit
			oMenu.DisableItem((__Usual)1312); // move
			oMenu.DisableItem((__Usual)1312); // move
			oMenu.DisableItem((__Usual)1398); // Sync data
			oMenu.DisableItem((__Usual)1041); // delete
			oMenu.DisableItem((__Usual)1027); // copy
			oMenu.DisableItem((__Usual)1079); // New childarticle
			oMenu.DisableItem((__Usual)1078); // new child occurrence
			oMenu.DisableItem((__Usual)1268); // print report
			// The IFC item is removed each time and added back only in IFC mode, where it is the
			// default action.
			oMenu.DeleteItem((__Usual)1353); // Show in IFC view
			if (lShowIfc)
			{
				oMenu.AppendItem((__Usual)1353); // Show in IFC view
				oMenu.EnableItem((__Usual)1353); // Show in IFC view
				oMenu.SetDefault(1353u);
			}
			// Check ordinary mode (the mode in which all components on rooms is shown)
			if (lShowIfc)
			{
				// Enable allowed menu items
				oMenu.EnableItem((__Usual)1076); // edit
				oMenu.EnableItem((__Usual)1027); // copy
				oMenu.EnableItem((__Usual)1041); // delete
			}
			else
			{
				// Multiple selection enables these items only when the article has no offered
				// article; otherwise only export is enabled, at the end.
				if (SelectedCount > 1 && oArticle.OfferedArticle == null)
				{
					oMenu.EnableItem((__Usual)1079); // New childarticle
					oMenu.EnableItem((__Usual)1078); // new child occurrence
					oMenu.EnableItem((__Usual)1312); // Move
					oMenu.EnableItem((__Usual)1090); // Export to excel

					nCount = checked((int)RT.ALen(aSelected));
					// Sync is allowed when every non-sub occurrence is editable, is not from a
					// standard room and shares one equipment list type. For example, a sub-article
					// plus two editable rows of list type 5 enables it; a second row of type 7
					// disables it.
					bool lCanSync = true;
					bool lOnlySubArticles = true;
					Domain.EquipmentListType oEqType = null;
					for (int i = 0; i < nCount; i++)
					{
						oOcc = (RoomArticleOccurrence)__Usual.ToObject(aSelected.__GetElement(i));
						// Sub-articles take no part in the sync test.
						if (oOcc.SubArticle)
						{
							continue;
						}
						lOnlySubArticles = false;
						Domain.EquipmentListType oThisEqType = oOcc.ListType;
						// Fail if different Equipment list types for the selection
						if (oEqType != null && oEqType.Id != oThisEqType.Id)
						{
							// Breaks early since one mismatch is enough to disable sync.
							lCanSync = false;
							break;
						}
						if (!oOcc.Editable || oOcc.FromStandardRoom)
						{
							lCanSync = false;
							break;
						}
						oEqType = oThisEqType;
					}
					// A selection made up only of sub-articles never enables sync.
					if (lCanSync && !lOnlySubArticles)
					{
						oMenu.EnableItem((__Usual)1398); // Sync data
					}
				}
				else if (SelectedCount == 1)
				{
					oOcc = (RoomArticleOccurrence)GetSelectedDBRecord();

					oMenu.EnableItem((__Usual)1076); // edit
					// New child occurrence and Move also need the article to have no offered
					// article and the status icon index to be below 2.
					if (oOcc.Editable && oArticle.OfferedArticle == null && oOcc.StatusIconIndex < 2)
					{
						oMenu.EnableItem((__Usual)1078); // new child occurrence
						oMenu.EnableItem((__Usual)1312); // Move
					}
					if (oOcc.Editable && !oOcc.FromStandardRoom)
					{
						oMenu.EnableItem((__Usual)1398); // Sync data
					}
					oMenu.EnableItem((__Usual)1079); // New childarticle
					oMenu.EnableItem((__Usual)1041); // delete
					oMenu.EnableItem((__Usual)1027); // copy

					// The report is offered only for equipment list type codes above 1.
					if (oOcc.EquipmenListTypeCode > 1)
					{
						oMenu.EnableItem((__Usual)1268); // print report
					}
					else
					{
						oMenu.DisableItem((__Usual)1268);
					}
				}
			}
			// Export is enabled in every mode and for every selection count.
			oMenu.EnableItem((__Usual)1090); // Export to excel
		}

		return base.MenuInit(oME);
	}

	/// <summary>
	/// Builds the SQL for this article's room occurrences from purchase_occurrence and appends the
	/// matching values to aParams in the order their placeholders appear. Optional parts come from
	/// the advanced search, the offered article, lFilterPurchaseData and a list of items to
	/// restrict to.
	/// </summary>
	public override string _BuildQuery(LevelItem oLevel, __Array aOnlyTheseItems, SearchViewWindowResult oAdvancedSearchRes, __Array aParams)
	{
		string cQuery = "";
		string cSelectPart = "";
		string cFromPart = "";
		string cWherePart = "";
		QueryPartsResult oQueryPart;

		oQueryPart = _BuildQueryParts((QueryPartsResult)oAdvancedSearchRes);

		// The occurrence columns come from "ps", the alias that the dynamic-column join built in
		// BuildNormalListView also relies on.
		cSelectPart = "SELECT r.id, r.name, r.created, r.created_by, " +
						"r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by, " +
						"r.room_func_no, r.level, r.no, r.rfp_type, r.rfp_standard_room, r.drawing_no, r.drawing_name, " +
						"r.arcitect_no, r.user_room_no, r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note,  " +
						"r.treatment_circumference, r.treatment_height, r.room_surface_treatment_type, " +
						"r.room_surface_treatment_created, r.room_surface_treatment_created_by, r.room_surface_treatment_standard_room, " +
						"r.wall_area_deduction, " +
						"room_rfp_type(r.id), " +
						"room_surface_treatment_type(r.id) as room_surface_treatment_type_text, " +
						"(SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE " +
						"room_function_structure.id = r.level) as gross_net_factor, " +
						"(SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists " +
						(oQueryPart == null ? "" : oQueryPart.SelectPart) +
						", ps.id as ps_id, ps.*, a.responsibility, sub_parent.article_func_no as sub_parent_article_func_no, " +
						"swapped_article.article_func_no as swapped_article_func_no, ret.type as equipment_type_code, " +
						"occ.category_id AS equipment_list_category_id, occ.article_sub_category_id as article_sub_category_id, " +
						"occ.classification_number as occ_classification_number";
		// Tender rights below 4 add the tender lock column; the same test adds the tender join
		// below, and the column depends on that join.
		if ((int)oProject.User.TenderRights < 4)
		{
			cSelectPart += ", tender.locked as tender_lock";
		}

		cFromPart = " FROM " +
						"purchase_occurrence('article-only-room', ?, ?) ps " +
						"JOIN room r ON (r.id=ps.room_id) " +
						"JOIN article a USING (article_id) " +
						"LEFT JOIN room_equipment_type ret ON (r.id=ret.room_id AND ps.equipment_list_type_id=ret.equipment_list_type_id) " +
						"LEFT JOIN occurrence occ ON (occ.occurrence_id = ps.id) " +
						"LEFT JOIN article sub_parent ON (ps.sub_article_parent_id = sub_parent.article_id) " +
						"LEFT JOIN article swapped_article ON (ps.original_article_id = swapped_article.article_id) ";
		if ((int)oProject.User.TenderRights < 4)
		{
			cFromPart += "LEFT JOIN tender ON ps.tender_id=tender.tender_id ";
		}

		// These two values fill the two placeholders of purchase_occurrence and must be added
		// before any search or filter parameters.
		RT.AAdd(aParams, (__Usual)oArticle.ID);
		RT.AAdd(aParams, (__Usual)oProject.Number);

		// Search parameters follow in the same order as their SQL parts: the joined FROM part,
		// then the left-joined part.
		if (oQueryPart != null)
		{
			cFromPart = cFromPart + oQueryPart.FromPart;
			Library.Functions.AAppend(aParams, oQueryPart.FromParams);
			cFromPart += oQueryPart.LeftFromPart;
			Library.Functions.AAppend(aParams, oQueryPart.LeftFromParams);
		}

		// An offered article takes precedence; lFilterPurchaseData is then not used at all.
		if (oArticle.OfferedArticle != null)
		{
			cWherePart = " WHERE offered_article_id=?";
			RT.AAdd(aParams, (__Usual)oArticle.OfferedArticle.ID);
		}
		else if (lFilterPurchaseData)
		{
			cWherePart = " WHERE ps.offered_article_id IS NULL";
		}

		// Each item adds one OR group with four placeholders, matching either by occurrence ID or
		// by room, article and quantity. For example, two items give WHERE ((...) OR (...)) with
		// eight parameters.
		if (!RT.Empty((__Usual)aOnlyTheseItems))
		{
			// The group is opened with WHERE or AND, depending on whether an earlier filter
			// already started the clause.
			if (string.IsNullOrEmpty(cWherePart))
			{
				cWherePart = " WHERE (";
			}
			else
			{
				cWherePart += " AND (";
			}
			for (int i = 1; i <= checked((int)RT.ALen(aOnlyTheseItems)); i++)
			{
				if (i > 1)
				{
					cWherePart += " OR ";
				}
				ArticleOccurrence oOccurrence = (ArticleOccurrence)__Usual.ToObject(aOnlyTheseItems.__GetElement(i - 1));
				cWherePart += "(coalesce(ps.occurrence_id, 0) = ? OR (ps.room_id = ? AND ps.article_id = ? AND ps.quantity_id = ?))";
				// The occurrence's ID is bound both as occurrence_id and as quantity_id, the same
				// rule OccurrenceMatchBlock applies when matching rows to items.
				RT.AAdd(aParams, (__Usual)oOccurrence.ID);
				RT.AAdd(aParams, (__Usual)oOccurrence.OccursIn.ID);
				RT.AAdd(aParams, (__Usual)oOccurrence.Item.ID);
				RT.AAdd(aParams, (__Usual)oOccurrence.ID);
			}
			cWherePart += ") ";
		}

		// The rows are always ordered by room function number.
		cQuery = cSelectPart + cFromPart + cWherePart;
		// Order by
		cQuery += " ORDER BY r.room_func_no ";

		return cQuery;
	}

	/// <summary>
	/// Splits the arguments into control and key code, lets the base class handle the key first,
	/// and then deletes the selection for key code 68.
	/// </summary>
	public override void OnKey(params __Usual[] args)
	{
		__Usual oControl = default(__Usual);
		__Usual wKeyCode = default(__Usual);
		if (args != null && args.Length > 0)
		{
			oControl = args[0];
			if (args.Length > 1)
			{
				wKeyCode = args[1];
			}
		}

		base.OnKey(oControl, wKeyCode);
		if (wKeyCode == (__Usual)68u)
		{
			Delete();
		}
	}

	/// <summary>
	/// The refresh always runs for the window's current article and mode.
	/// </summary>
	public override void RefreshListView(params __Usual[] args)
	{
		RefreshListViewWith(oArticle);
	}

	/// <summary>
	/// Search block for RT.AScan in GetItemIndexByQueryResult, holding the four IDs of one query
	/// row.
	/// </summary>
	private sealed class OccurrenceMatchBlock : Codeblock
	{
		private readonly int nOccurrenceId;
		private readonly int nRoomID;
		private readonly int nArticleID;
		private readonly int nQuantityID;

		/// <summary>
		/// The base argument 1 gives the block one parameter, the element being scanned.
		/// </summary>
		internal OccurrenceMatchBlock(int nOccurrenceId, int nRoomID, int nArticleID, int nQuantityID) : base(1)
		{
			this.nOccurrenceId = nOccurrenceId;
			this.nRoomID = nRoomID;
			this.nArticleID = nArticleID;
			this.nQuantityID = nQuantityID;
		}

		public override __Usual Eval(params __Usual[] args)
		{
			__Usual x = Codeblock._BlockArg(args, 0);
			object oItem = __Usual.ToObject(x);

			// True when the element's ID equals the occurrence ID, or when its OccursIn and Item
			// IDs equal the room and article IDs and its own ID equals the quantity ID.
			return (__Usual)(RT.IVarGet(oItem, "ID") == (__Usual)nOccurrenceId ||
				(RT.IVarGet(__Usual.ToObject(RT.IVarGet(oItem, "OccursIn")), "ID") == (__Usual)nRoomID &&
				RT.IVarGet(__Usual.ToObject(RT.IVarGet(oItem, "Item")), "ID") == (__Usual)nArticleID &&
				RT.IVarGet(oItem, "ID") == (__Usual)nQuantityID));
		}
	}
}
