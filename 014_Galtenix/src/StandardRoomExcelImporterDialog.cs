/*
 * Imports standard rooms from a spreadsheet, creating new rooms, updating existing ones, or both,
 * depending on the option chosen in a combo box. BuildImportAttributes finds the name and code
 * columns. _ValidateImportAttributes fixes the mode and the identification option, then loads the
 * existing rooms into lookup maps. BeforeImport reserves a starting id from room_id_seq. ImportRow
 * then handles one row's data at a time, using the maps and nCurrentId. AfterImport fills in
 * implied logical field data and writes the advanced id back to the sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Vo.ProjectLibrary;
using VulcanRTFuncs;
using Infrastructure.Preferences;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
public class StandardRoomExcelImporterDialog : ExcelUpdaterDialog
{
	/// <summary>
	/// These localized labels are both the combo items and the values that ImportRow and
	/// _ValidateImportAttributes compare against, so every mode check compares against the label
	/// text.
	/// </summary>
	private string OPTION_IMPORT_AND_UPDATE;
	private string OPTION_IMPORT;
	private string OPTION_UPDATE;
	private string OPTION_ROOM_NAME;
	private string OPTION_ROOM_CODE;
	private GUIElementComboBox oImportOptions;
	private GUIElementComboBox oRoomOptions;
	/// <summary>
	/// Assigned in BuildImportAttributes by matching the assign symbol; ImportRow reads their
	/// DataColInRow, which is 1-based, hence the -1 when indexing the row.
	/// </summary>
	private SimpleImportAttribute oRoomCodeAttribute;
	private SimpleImportAttribute oRoomNameAttribute;
	private string cDefaultPrefix;
	private string cSelectedImportOption;
	private string cSelectedRoomIDOption;
	private string cSeperator;
	private bool lImport;
	private bool lUpdate;
	/// <summary>
	/// Holds the id passed to each new ImportStandardRoom. BeforeImport reads it from the sequence,
	/// each new room increments it, and AfterImport writes it back.
	/// </summary>
	private int nCurrentId;
	/// <summary>
	/// Keyed by room code, keeping the first room per code; rooms created during the run are added
	/// so IsStandardRoomExists also sees them.
	/// </summary>
	private Dictionary<string, StandardRoom> oAllRoomsByCode;
	/// <summary>
	/// Keyed by code or by name, following the identification option; the first loaded room per key
	/// wins.
	/// </summary>
	private Dictionary<string, StandardRoom> oAllRoomsByKey;
	/// <summary>
	/// Keys held by more than one loaded room; rows with these keys are rejected instead of being
	/// matched.
	/// </summary>
	private Dictionary<string, StandardRoom> oDuplicateRooms;

	public StandardRoomExcelImporterDialog(Vulcan.VO.Window oOwner, Project oProject)
		: base(oOwner, oProject, true)
	{
		OPTION_IMPORT_AND_UPDATE = Language.GetLang("LANG_IMPORT_NEW_AND_UPDATE_EXISTING");
		OPTION_IMPORT = Language.GetLang("LANG_IMPORT_NEW");
		OPTION_UPDATE = Language.GetLang("LANG_UPDATE_EXISTING");
		OPTION_ROOM_NAME = Language.GetLang("LANG_STANDARDROOMNAME");
		OPTION_ROOM_CODE = Language.GetLang("LANG_CODE");
		cDefaultPrefix = "";
		cSelectedImportOption = "";
		cSelectedRoomIDOption = "";
		cSeperator = "";
		lEnableMatchedFields = true;
		this.Caption = Language.GetLang("LANG_IMPORT_OR_UPDATE_STANDARD_ROOMS_FROM_EXCEL");
		cDefaultPrefix = ((ProjectBase)oProject).AppData.GetPreferenceValue("func_no_std_room_prefix");
		cSeperator = ((ProjectBase)oProject).AppData.GetPreferenceValue("func_no_std_room_seperator");
		// Makes the code column mandatory so the attribute status matches the room combo's default
		// item.
		SelectedRoomOptionChanged(OPTION_ROOM_CODE);
	}

	public override void AddExtraSettings(DynamicGUIDrawer oDrawer)
	{
		// Each item uses the same label as its display text and value, so CurrentItem later
		// returns the label itself.
		__Array aImportItems = new __Array(new __Usual[0]);
		VulcanRTFuncs.Functions.AAdd(aImportItems, new __Array(new __Usual[2] { OPTION_IMPORT_AND_UPDATE, OPTION_IMPORT_AND_UPDATE }));
		VulcanRTFuncs.Functions.AAdd(aImportItems, new __Array(new __Usual[2] { OPTION_IMPORT, OPTION_IMPORT }));
		VulcanRTFuncs.Functions.AAdd(aImportItems, new __Array(new __Usual[2] { OPTION_UPDATE, OPTION_UPDATE }));
		((GUIElement)(oImportOptions = new GUIElementComboBox(aImportItems,4, new Vulcan.VO.Dimension(210,20),"",false))).DefaultVal = OPTION_IMPORT_AND_UPDATE;
		oDrawer.Add(new __Usual[2]
		{
			Language.GetLang("LANG_IMPORT_OPTIONS"),
			__Usual.op_Implicit(oImportOptions)
		});
		// The second combo chooses whether rows are matched to existing rooms by code or by name;
		// it defaults to code.
		__Array aRoomItems = new __Array(new __Usual[0]);
		VulcanRTFuncs.Functions.AAdd(aRoomItems, new __Array(new __Usual[2] { OPTION_ROOM_CODE, OPTION_ROOM_CODE }));
		VulcanRTFuncs.Functions.AAdd(aRoomItems, new __Array(new __Usual[2] { OPTION_ROOM_NAME, OPTION_ROOM_NAME }));
		((GUIElement)(oRoomOptions = new GUIElementComboBox(aRoomItems,4, new Vulcan.VO.Dimension(210,20),"",false))).DefaultVal = OPTION_ROOM_CODE;
		oDrawer.Add(new __Usual[2]
		{
			Language.GetLang("LANG_IDENTIFICATION_OPTION_FOR_ROOM"),
			__Usual.op_Implicit(oRoomOptions)
		});
	}

	public override bool ImportRow(__Array aRowData, __Array aAttributes)
	{
		// Works in stages: read the lookup key, pick a new or existing room for the mode, apply
		// the code, import the other attributes, save the room and its dynamic field data, then
		// count the row. Skipped or rejected rows return true; attribute and save failures return
		// false.
		bool lHasDynamicAttributes = false;
		bool lSaveBeforeDynamic = false;
		bool lNewRoom = true;
		((MsgLoggerBase)oLogger).CurrentRowAffected = false;
		StandardRoom standardRoom = null;
		string cFunctionNo = "";
		string cRoomKey = "";
		string cStdRoomName = "";
		bool lDataChanged = false;
		// The key comes from whichever column the identification option names; if the option is
		// neither label, cRoomKey stays empty.
		if (cSelectedRoomIDOption == OPTION_ROOM_CODE)
		{
			cRoomKey = global::Library.Functions.FromExcelToString(aRowData.__GetElement(((ImportAttribute)oRoomCodeAttribute).DataColInRow - 1));
		}
		else if (cSelectedRoomIDOption == OPTION_ROOM_NAME)
		{
			cRoomKey = global::Library.Functions.FromExcelToString(aRowData.__GetElement(((ImportAttribute)oRoomNameAttribute).DataColInRow - 1));
		}
		if (((ImportAttribute)oRoomNameAttribute).IncludeInImport)
		{
			cStdRoomName = global::Library.Functions.FromExcelToString(aRowData.__GetElement(((ImportAttribute)oRoomNameAttribute).DataColInRow - 1));
		}
		// Import-and-update: a keyless row becomes a new room if it has a name and is otherwise
		// skipped without a message. A duplicate key is rejected, a known key updates that room,
		// and an unknown key creates a room.
		if (cSelectedImportOption == OPTION_IMPORT_AND_UPDATE)
		{
			if (VulcanRTFuncs.Functions.Empty(cRoomKey))
			{
				if (VulcanRTFuncs.Functions.Empty(cStdRoomName))
				{
					return true;
				}
				standardRoom = new ImportStandardRoom(nCurrentId, oProject);
				lNewRoom = true;
			}
			else
			{
				if (oDuplicateRooms.ContainsKey(cRoomKey))
				{
					((MsgLoggerBase)oLogger).LogErr(string.Format(Language.GetLang("LANG_MORE_THAN_ONE_STANDARD_ROOM_HAS"), cSelectedRoomIDOption, cRoomKey));
					return true;
				}
				if (oAllRoomsByKey.ContainsKey(cRoomKey))
				{
					standardRoom = oAllRoomsByKey[cRoomKey];
					lNewRoom = false;
				}
				else
				{
					standardRoom = new ImportStandardRoom(nCurrentId, oProject);
					lNewRoom = true;
				}
			}
		}
		else if (cSelectedImportOption == OPTION_IMPORT)
		{
			// A new room needs a name, so nameless rows are skipped; the code clash check below
			// applies only when identifying by code.
			if (VulcanRTFuncs.Functions.Empty(cStdRoomName))
			{
				return true;
			}
			bool lKeyTaken = cSelectedRoomIDOption == OPTION_ROOM_CODE && oAllRoomsByKey.ContainsKey(cRoomKey);
			if (lKeyTaken)
			{
				((MsgLoggerBase)oLogger).LogErr(string.Format(Language.GetLang("LANG_MORE_THAN_ONE_STANDARD_ROOM_HAS"), cSelectedRoomIDOption, cRoomKey));
				return true;
			}
			standardRoom = new ImportStandardRoom(nCurrentId, oProject);
			lNewRoom = true;
		}
		else if (cSelectedImportOption == OPTION_UPDATE)
		{
			// Update-only never creates rooms: an empty key is skipped, and duplicate or unknown
			// keys are logged and skipped.
			if (VulcanRTFuncs.Functions.Empty(cRoomKey))
			{
				return true;
			}
			if (oDuplicateRooms.ContainsKey(cRoomKey))
			{
				((MsgLoggerBase)oLogger).LogErr(string.Format(Language.GetLang("LANG_MORE_THAN_ONE_STANDARD_ROOM_HAS"), cSelectedRoomIDOption, cRoomKey));
				return true;
			}
			if (oAllRoomsByKey.ContainsKey(cRoomKey))
			{
				standardRoom = oAllRoomsByKey[cRoomKey];
				lNewRoom = false;
			}
			else
			{
				((MsgLoggerBase)oLogger).LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_FIND_A_STANDARD_ROOM_WITH"), cSelectedRoomIDOption, cRoomKey));
				return true;
			}
		}
		// The code column is applied here rather than in the attribute loop, which skips it, so
		// that new rooms can be checked for a clashing code first.
		if (((ImportAttribute)oRoomCodeAttribute).IncludeInImport)
		{
			cFunctionNo = global::Library.Functions.FromExcelToString(aRowData.__GetElement(((ImportAttribute)oRoomCodeAttribute).DataColInRow - 1));
			bool lSkipCode;
			if (VulcanRTFuncs.Functions.Empty(cFunctionNo))
			{
				// An empty code cell is ignored when new rooms are allowed; in update-only mode it
				// is still written, replacing the room's code with the empty cell value.
				lSkipCode = lImport;
			}
			else
			{
				lSkipCode = false;
			}
			if (!lSkipCode)
			{
				bool lCodeExists;
				// Only new rooms are checked. Example: if an earlier row created a room with code
				// 105, a later new-room row with 105 is rejected and logged.
				if (lNewRoom)
				{
					lCodeExists = IsStandardRoomExists(cFunctionNo);
				}
				else
				{
					lCodeExists = false;
				}
				if (lCodeExists)
				{
					((MsgLoggerBase)oLogger).LogErr(string.Format(Language.GetLang("LANG_STANDARD_ROOM_WITH_CODE_ALREADY_EXISTS"), Language.GetLang("LANG_CODE"), cFunctionNo));
					return true;
				}
				((AbstractRoom)standardRoom).RoomFunctionNumber = cFunctionNo;
			}
		}
		// AScan returns the 1-based position of the first attribute the codeblock accepts, or 0;
		// any dynamic attribute binds the field data manager to this room.
		if (VulcanRTFuncs.Functions.AScan(aAttributes, (Codeblock)new IsDynamicImportAttributeBlock()) != 0)
		{
			lHasDynamicAttributes = true;
			lSaveBeforeDynamic = true;
			oFieldDataManager.Item = (DBItem)standardRoom;
		}
		for (uint nAttribute = 1u; nAttribute <= VulcanRTFuncs.Functions.ALen(aAttributes); nAttribute = checked(nAttribute + 1))
		{
			ImportAttribute importAttribute = (ImportAttribute)__Usual.ToObject(aAttributes.__GetElement((int)(nAttribute - 1)));
			if ((object)importAttribute == oRoomCodeAttribute)
			{
				continue;
			}
			// When rows are matched by name, that cell is the lookup key, so an existing room's
			// name is not reassigned from it.
			if (cSelectedRoomIDOption == OPTION_ROOM_NAME && (object)importAttribute == oRoomNameAttribute && !lNewRoom)
			{
				continue;
			}
			// The room is saved once, just before the first dynamic attribute, so its record is
			// stored before field data for it is imported; clearing the flag stops later dynamic
			// attributes from saving again.
			if (lSaveBeforeDynamic && VulcanRTFuncs.Functions.IsInstanceOf(importAttribute, "DYNAMICIMPORTATTRIBUTE"))
			{
				lSaveBeforeDynamic = false;
				if (!standardRoom.Save())
				{
					((MsgLoggerBase)oLogger).LogErr(Language.GetLang("LANG_ERROR_SAVING_ROOM"));
					return false;
				}
			}
			if (!importAttribute.ImportData(standardRoom, aRowData))
			{
				((MsgLoggerBase)oLogger).LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_IMPORT_ATTRIBUTE_FOR_STANDARD_ROOM"), ((DBRecord)importAttribute).Name, ((DBRecord)standardRoom).Name));
				return false;
			}
		}
		// Captured before Save. Together with CurrentRowAffected, which is set when dynamic field
		// data changed, it decides below whether an existing room counts as updated.
		lDataChanged = ((DBRecord)standardRoom).HasChanged;
		if (!standardRoom.Save())
		{
			((MsgLoggerBase)oLogger).LogErr(Language.GetLang("LANG_ERROR_SAVING_ROOM"));
			return false;
		}
		if (lHasDynamicAttributes)
		{
			// "No changes applied" leaves the row as it is, "changes applied" marks it affected,
			// and any other result is a failure that ends the row.
			SaveResult saveResult = oFieldDataManager.SaveOptimized();
			if (saveResult != SaveResult.InserOperationExecutedButNoChnagesWereApplied)
			{
				if (saveResult == SaveResult.InserOperationExecutedAndChnagesWereApplied)
				{
					((MsgLoggerBase)oLogger).CurrentRowAffected = true;
				}
				else
				{
					((MsgLoggerBase)oLogger).LogErr(Language.GetLang("LANG_ERROR_SAVING_FIELD"));
					return false;
				}
			}
		}
		RoomPreferencesManager roomPreferencesManager = oProject.RoomPreferencesManager;
		string cRoomName = ((DBRecord)standardRoom).Name;
		// AScanExact returns 0 when the name is absent, so each room name is added to the
		// project's room name preferences only once.
		if (VulcanRTFuncs.Functions.AScanExact(roomPreferencesManager.RoomNames, cRoomName) == 0)
		{
			roomPreferencesManager.AddRoomName(cRoomName);
		}
		if (lNewRoom)
		{
			((ImportAndUpdateMsgLogger)oLogger).IncreaseImportedRows(1);
			// Advancing the id gives the next new room a fresh number; registering the code makes
			// later new-room rows with the same code fail the existence check.
			nCurrentId = checked(nCurrentId + 1);
			if (!VulcanRTFuncs.Functions.Empty(cFunctionNo) && !oAllRoomsByCode.ContainsKey(cFunctionNo))
			{
				oAllRoomsByCode.Add(cFunctionNo, standardRoom);
			}
		}
		else
		{
			bool lRowUpdated;
			// An existing room counts as updated when its record changed or when its dynamic field
			// data changed; otherwise no count is added.
			if (!lDataChanged)
			{
				lRowUpdated = ((MsgLoggerBase)oLogger).CurrentRowAffected;
			}
			else
			{
				lRowUpdated = true;
			}
			if (lRowUpdated)
			{
				((ImportAndUpdateMsgLogger)oLogger).IncreaseUpdatedRows(1);
			}
		}
		return true;
	}

	[ClipperCallingConvention(new string[] { })]
	public override bool AfterImport(params __Usual[] a)
	{
		bool lSuccess = true;
		// The fill-in query runs only when some row was affected and dynamic attributes were part
		// of the import.
		if (((MsgLoggerBase)oLogger).AffectedRows > 0 && IncludeDynamicAttributeInImport())
		{
			// For every room with data in a field whose disabled_by entries (3, 2, 1) name a
			// logical field of the same flag, this inserts a true value for that logical field,
			// unless the room already has a row for it.
			string cmdTxt = "INSERT INTO rfp_data_std_room(flag_no, group_no, group_element_no, field_no, logical_data, room) SELECT DISTINCT f1.flag_no, f1.group_no, f1.group_element_no, f1.field_no, true, d2.room FROM rfp_field f1, rfp_field f2, rfp_data_std_room d2 WHERE f1.type='l' AND f1.flag_no=f2.flag_no AND trim(f2.disabled_by[3])=f1.group_no and trim(f2.disabled_by[2]) = f1.group_element_no and trim(f2.disabled_by[1]) = f1.field_no AND d2.flag_no=f2.flag_no and d2.group_no=f2.group_no AND d2.group_element_no=f2.group_element_no AND d2.field_no=f2.field_no AND NOT EXISTS (select * from rfp_data_std_room d1 WHERE d1.flag_no=f1.flag_no and d1.group_no=f1.group_no AND d1.group_element_no=f1.group_element_no AND d1.field_no=f1.field_no AND d1.room=d2.room)";
			Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(((ProjectBase)oProject).Connection, cmdTxt, (__Array)null);
			lSuccess = oQuery.Success;
			((CSQLQuery)oQuery).Close();
		}
		// The && chain stops at the first false, so SetCurrentId is skipped if the base step or
		// the query failed. Example: nextval gave 100 and three rooms were created with 100, 101
		// and 102, so setval stores 103.
		return base.AfterImport() && lSuccess && SetCurrentId("room_id_seq");
	}

	[ClipperCallingConvention(new string[] { "oControlEvent" })]
	public override __Usual ListBoxSelect(params __Usual[] a)
	{
		__Usual oEvent = default(__Usual);
		// The control event is taken from the first argument when one is passed.
		if (a != null && a.Length > 0)
		{
			oEvent = a[0];
		}
		string cSelectedOption = "";
		base.ListBoxSelect(oEvent);
		ControlEvent controlEvent = (ControlEvent)__Usual.ToObject(oEvent);
		// Choosing import-only disables room matching and clears both mandatory flags; any other
		// mode re-enables it and resets it to matching by code.
		if (controlEvent.Control == oImportOptions.Control)
		{
			cSelectedOption = (string)((ComboBox)oImportOptions.Control).CurrentItem;
			if (cSelectedOption == OPTION_IMPORT)
			{
				((GUIElement)oRoomOptions).Disable();
				cSelectedRoomIDOption = "";
				SelectedRoomOptionChanged("");
			}
			else
			{
				((GUIElement)oRoomOptions).Enable();
				((ComboBox)oRoomOptions.Control).CurrentItemNo = (int)((ComboBox)oRoomOptions.Control).FindItem(OPTION_ROOM_CODE);
				SelectedRoomOptionChanged(OPTION_ROOM_CODE);
			}
		}
		// Changes to the room combo are ignored while import-only is selected.
		if (controlEvent.Control == oRoomOptions.Control && __Usual.__InexactNotEquals(((ComboBox)oImportOptions.Control).CurrentItem, OPTION_IMPORT))
		{
			cSelectedOption = (string)((ComboBox)oRoomOptions.Control).CurrentItem;
			SelectedRoomOptionChanged(cSelectedOption);
		}
		return __Usual._NIL;
	}

	[ClipperCallingConvention(new string[] { })]
	public override bool BeforeImport(params __Usual[] a)
	{
		// Reserves the starting id; if the sequence query fails, this returns false.
		return ReadCurrentId("room_id_seq");
	}

	protected override void HandleSheetWasRead()
	{
		// Reapplies the mandatory status for the room combo's current item after a sheet has been
		// read.
		SelectedRoomOptionChanged((string)((ComboBox)oRoomOptions.Control).CurrentItem);
	}

	[ClipperCallingConvention(new string[] { })]
	public override __Array BuildImportAttributes(params __Usual[] a)
	{
		__Array aImportAttribs = new __Array(new __Usual[0]);
		// The name and code attributes are picked out of the built list by their assign symbols
		// and kept for ImportRow.
		aImportAttribs = new StandardRoomAttributeBuilder(oProject).ImportAttribs();
		for (int nIndex = 1; (int)VulcanRTFuncs.Functions.ALen(aImportAttribs) >= nIndex; nIndex = checked(nIndex + 1))
		{
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aImportAttribs.__GetElement(checked(nIndex - 1)), "SIMPLEIMPORTATTRIBUTE"))
			{
				SimpleImportAttribute simpleImportAttribute = (SimpleImportAttribute)__Usual.ToObject(aImportAttribs.__GetElement(checked(nIndex - 1)));
				if (simpleImportAttribute.AssignSymbol == new __Symbol("NAME"))
				{
					oRoomNameAttribute = simpleImportAttribute;
				}
				else if (simpleImportAttribute.AssignSymbol == new __Symbol("ROOMFUNCTIONNUMBER"))
				{
					oRoomCodeAttribute = simpleImportAttribute;
				}
			}
		}
		// Prepares the standard-room field data manager and cache that the dynamic attributes use.
		oWindowCache = oProject.RFPWindowCache;
		oFieldDataManager = new StdRFPFieldDataManager(oProject);
		cDynDataName = Language.GetLang("LANG_RFP");
		// Custom attributes come first in the merged list, followed by the standard room
		// attributes.
		return global::Library.Functions.ArrayMerge(aCustomAttributes, aImportAttribs);
	}

	private void SelectedRoomOptionChanged(string cSelectedOption)
	{
		// Only the chosen option's column is mandatory; passing an empty string clears both.
		SetMandatoryAttributeStatus(OPTION_ROOM_CODE, cSelectedOption == OPTION_ROOM_CODE, false);
		SetMandatoryAttributeStatus(OPTION_ROOM_NAME, cSelectedOption == OPTION_ROOM_NAME, false);
	}

	public override void NotifyImportDone(bool lCommitted)
	{
		// Sends the shell window a STANDARDROOMSCHANGED notification whatever the value of
		// lCommitted.
		VulcanRTFuncs.Functions.Send(new __Usual[3]
		{
			oProject.ShellWindow,
			new __Symbol("NOTIFY"),
			new __Symbol("STANDARDROOMSCHANGED")
		});
	}

	protected override MsgLoggerShowsMessagesBase CreateMsgLogger()
	{
		// This logger keeps separate counts of imported and updated rows, which ImportRow
		// increases.
		return new ImportAndUpdateMsgLogger(Language.GetLang("LANG_STANDARD_ROOMS_WAS_IMPORTED_OR_UPDATED"));
	}

	[ClipperCallingConvention(new string[] { })]
	protected override void InitializeAttributes(params __Usual[] a)
	{
	}

	/// <summary>
	/// Returns true when Convert.ToUInt32 accepts the text; a FormatException makes it return
	/// false.
	/// </summary>
	private bool IsNumber(string cCode)
	{
		try
		{
			Convert.ToUInt32(cCode);
			return true;
		}
		catch (FormatException)
		{
		}
		return false;
	}

	private bool IsStandardRoomExists(string cRoomFuncNo)
	{
		// Compares each stored room's current RoomFunctionNumber rather than the key, so a room
		// whose code was changed during this run is found by its new code.
		IDictionaryEnumerator enumerator = oAllRoomsByCode.GetEnumerator();
		while (enumerator.MoveNext())
		{
			StandardRoom standardRoom = (StandardRoom)enumerator.Value;
			if (((AbstractRoom)standardRoom).RoomFunctionNumber == cRoomFuncNo)
			{
				return true;
			}
		}
		return false;
	}

	[ClipperCallingConvention(new string[] { })]
	private void LoadRoomMaps(params __Usual[] a)
	{
		string cQuery = "";
		oAllRoomsByCode = new Dictionary<string, StandardRoom>();
		oAllRoomsByKey = new Dictionary<string, StandardRoom>();
		oDuplicateRooms = new Dictionary<string, StandardRoom>();
		bool lByCode = false;
		bool lByName = false;
		// If no identification option is set, rooms are keyed by code.
		if (cSelectedRoomIDOption == OPTION_ROOM_CODE)
		{
			lByCode = true;
		}
		else if (cSelectedRoomIDOption == OPTION_ROOM_NAME)
		{
			lByName = true;
		}
		else
		{
			lByCode = true;
		}
		// Rows come in code order, so when a key repeats, the room with the lowest code stays in
		// oAllRoomsByKey.
		cQuery = "SELECT * FROM standard_room s ORDER BY room_func_no";
		Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(((ProjectBase)oProject).Connection, cQuery, null, false);
		if (!oQuery.Success)
		{
			((CSQLQuery)oQuery).Close();
			return;
		}
		while (!((CSQLQuery)oQuery).EOF)
		{
			StandardRoom standardRoom = new StandardRoom(global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("id")), oProject);
			string roomFunctionNumber = ((AbstractRoom)standardRoom).RoomFunctionNumber;
			string cKey = "";
			if (lByCode)
			{
				cKey = roomFunctionNumber;
			}
			else if (lByName)
			{
				cKey = ((DBRecord)standardRoom).Name;
			}
			// Example: when matching by name, two rooms named Lab with codes 010 and 020 put the
			// 010 room under Lab, and the 020 room adds Lab to the duplicates, so rows for Lab are
			// rejected.
			if (oAllRoomsByKey.ContainsKey(cKey))
			{
				if (!oDuplicateRooms.ContainsKey(cKey))
				{
					oDuplicateRooms.Add(cKey, standardRoom);
				}
			}
			else
			{
				oAllRoomsByKey.Add(cKey, standardRoom);
			}
			if (!oAllRoomsByCode.ContainsKey(roomFunctionNumber))
			{
				oAllRoomsByCode.Add(roomFunctionNumber, standardRoom);
			}
			((CSQLQuery)oQuery).Skip(1);
		}
		((CSQLQuery)oQuery).Close();
	}

	private bool ReadCurrentId(string cSequenceName)
	{
		// nextval both returns the next sequence value and consumes it.
		Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(((ProjectBase)oProject).Connection, "SELECT nextval(?)", new __Array(new __Usual[] { cSequenceName }));
		if (!oQuery.Success)
		{
			((CSQLQuery)oQuery).Close();
			return false;
		}
		nCurrentId = (int)oQuery.FieldGet(1);
		((CSQLQuery)oQuery).Close();
		return true;
	}

	private bool SetCurrentId(string cSequenceName)
	{
		// setval stores nCurrentId as the sequence's current value, so later nextval calls
		// continue above it.
		Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(((ProjectBase)oProject).Connection, "SELECT setval(?,?)", new __Array(new __Usual[] { cSequenceName, nCurrentId }));
		if (!oQuery.Success)
		{
			((CSQLQuery)oQuery).Close();
			return false;
		}
		((CSQLQuery)oQuery).Close();
		return true;
	}

	public override bool _ValidateImportAttributes(__Array aAttribs)
	{
		bool lValid = base._ValidateImportAttributes(aAttribs);
		string cOption = (string)((ComboBox)oImportOptions.Control).CurrentItem;
		// The chosen mode sets lImport and lUpdate; ImportRow uses lImport to decide whether an
		// empty code cell is skipped.
		cSelectedImportOption = cOption;
		if (cOption == OPTION_IMPORT)
		{
			lImport = true;
			lUpdate = false;
		}
		else if (cOption == OPTION_IMPORT_AND_UPDATE)
		{
			lImport = true;
			lUpdate = true;
		}
		else if (cOption == OPTION_UPDATE)
		{
			lImport = false;
			lUpdate = true;
		}
		// Update modes need a valid identification option. Import-only needs the name column, and
		// if it is left out the name attribute is marked as an error.
		if (lUpdate)
		{
			cOption = (string)((ComboBox)oRoomOptions.Control).CurrentItem;
			if (cOption == OPTION_ROOM_CODE || cOption == OPTION_ROOM_NAME)
			{
				cSelectedRoomIDOption = cOption;
			}
			else
			{
				((MsgLoggerBase)oLogger).LogErr("Invalid room identification option selected: '" + cOption + "'");
				return false;
			}
		}
		else if (!((ImportAttribute)oRoomNameAttribute).IncludeInImport)
		{
			((ImportAttribute)oRoomNameAttribute).MarkError();
			lValid = false;
		}
		// The maps are loaded after the identification option is fixed, because their keys depend
		// on it, and they are rebuilt on each validation.
		LoadRoomMaps();
		return lValid;
	}

	private sealed class IsDynamicImportAttributeBlock : Codeblock
	{
		/// <summary>
		/// One parameter: AScan passes each attribute in turn to Eval.
		/// </summary>
		internal IsDynamicImportAttributeBlock()
			: base(1)
		{
		}

		public override __Usual Eval(params __Usual[] a)
		{
			__Usual oAttribute = Codeblock._BlockArg(a, 0);
			return VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(oAttribute), "DynamicImportAttribute");
		}
	}
}
