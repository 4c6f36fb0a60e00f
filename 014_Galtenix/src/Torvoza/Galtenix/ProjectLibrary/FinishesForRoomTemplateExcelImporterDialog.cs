/*
 * Imports finish (room surface treatment) values from an Excel sheet onto standard rooms, finding
 * each row's room by either its code or its name as chosen in a combo box. BuildImportAttributes
 * registers the two identifier columns, _ValidateImportAttributes confirms the chosen option and
 * builds the lookup maps, and ImportRow then finds the room for each row, copies every other
 * attribute onto it and saves through the field data manager. The chosen option is held in
 * cSelectedRoomIDOption and decides which identifier column is mandatory. After import, missing
 * logical fields are filled in by SQL and the shell is told that rooms changed.
 */
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.VO;
using static Torvoza.Galtenix.Language.Language;

namespace Torvoza.Galtenix.ProjectLibrary
{
	public class FinishesForRoomTemplateExcelImporterDialog : ExcelUpdaterDialog
	{

		GUIElementComboBox oRoomOptions;

		/// <summary>
		/// These localized texts serve both as combo values and as attribute names, matching the
		/// names given in BuildImportAttributes, which lets SelectedRoomOptionChanged pass an
		/// option string to SetMandatoryAttributeStatus.
		/// </summary>
		private string OPTION_ROOM_NAME = GetLang("LANG_STANDARDROOMNAME");
		private string OPTION_ROOM_CODE = GetLang("LANG_CODE");

		private string cSelectedRoomIDOption = "";

		private SimpleImportAttribute oRoomCodeAttribute;
		private SimpleImportAttribute oRoomNameAttribute;

		/// <summary>
		/// Filled by LoadRoomMaps: rooms by the chosen key, the first room per code, and keys held
		/// by more than one room.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, StandardRoom> oAllRoomsByCode;
		private System.Collections.Generic.Dictionary<string, StandardRoom> oAllRoomsByKey;
		private System.Collections.Generic.Dictionary<string, StandardRoom> oDuplicateRooms;

		public FinishesForRoomTemplateExcelImporterDialog(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject)
			: base(oOwner, oProject, false)
		{
			lEnableMatchedFields = true;

			Caption = GetLang("LANG_IMPORT_FINISHES_FOR_ROOM_TEMPLATE_FROM_EXCEL");

			// Applies mandatory status for whatever option is current; while it is still empty,
			// neither identifier column is mandatory.
			SelectedRoomOptionChanged(cSelectedRoomIDOption);

			return;

		}

		public override void AddExtraSettings(DynamicGUIDrawer oDrawer)
		{
			__Array roomOptionValues = new __Array();

			cSelectedRoomIDOption = OPTION_ROOM_CODE;

			// Each entry pairs display text with value, and both are the option string itself;
			// code is the default, matching DefaultVal below.
			VulcanRTFuncs.Functions.AAdd(roomOptionValues,
				new __Array(OPTION_ROOM_CODE, OPTION_ROOM_CODE)
			);
			VulcanRTFuncs.Functions.AAdd(roomOptionValues,
				new __Array(OPTION_ROOM_NAME, OPTION_ROOM_NAME));

			oRoomOptions = new GUIElementComboBox(roomOptionValues, 4,
				new Dimension(210, 20), "", false);
			oRoomOptions.DefaultVal = cSelectedRoomIDOption;

			oDrawer.Add(GetLang("LANG_IDENTIFICATION_OPTION_FOR_ROOM"), oRoomOptions);
		}


		public override bool ImportRow(__Array aRowData, __Array aAttributes)
		{
			bool result;
			int i;
			string lCurrentCode = "";
			StandardRoom oDataItem;
			SaveResult lResult;
			ImportAttribute oAttribute;

			oLogger.CurrentRowAffected = false;

			// retrieve the value from the excel row based on the room identification option selected
			if (cSelectedRoomIDOption == OPTION_ROOM_CODE)
			{
				// DataColInRow is 1-based while aRowData is indexed from 0, so column 1 is
				// aRowData[0].
				lCurrentCode = global::Library.Functions.FromExcelToString(aRowData[oRoomCodeAttribute.DataColInRow - 1]);
			}
			else if (cSelectedRoomIDOption == OPTION_ROOM_NAME)
			{
				lCurrentCode = global::Library.Functions.FromExcelToString(aRowData[oRoomNameAttribute.DataColInRow - 1]);
			}
			else
			{
				// should not happen
				oLogger.LogErr("Invalid room id option type provided: '" + cSelectedRoomIDOption + "'");
				result = false;
				return result;
			}

			// Rows without an identifier are skipped and still count as success, so the import
			// goes on.
			if (VulcanRTFuncs.Functions.Empty(lCurrentCode))
			{
				result = true;
				return result;
			}

			// skip duplicates when looking-up values
			if (oDuplicateRooms.ContainsKey(lCurrentCode))
			{
				// A key held by more than one room is rejected even though oAllRoomsByKey holds
				// one of them; returning true logs the row and moves on.
				oLogger.LogErr(string.Format(
					GetLang("LANG_MORE_THAN_ONE_ROOM_HAS"), cSelectedRoomIDOption, lCurrentCode));
				result = true;
				return result;
			}

			// check if it exists
			if (oAllRoomsByKey.ContainsKey(lCurrentCode))
			{
				oDataItem = oAllRoomsByKey[lCurrentCode];
			}
			else
			{
				// Unknown keys are logged but, like duplicates, do not stop the import.
				oLogger.LogErr(string.Format(
					GetLang("LANG_COULD_NOT_FIND_A_ROOM_WITH"), cSelectedRoomIDOption, lCurrentCode));
				result = true;
				return result;
			}

			// set data-object
			oFieldDataManager.Item = oDataItem;

			// Each attribute reads its own column from the row and writes it to the room.
			for (i = 1; i <= VulcanRTFuncs.Functions.ALen(aAttributes); i++)
			{
				oAttribute = (ImportAttribute)__Usual.ToObject(aAttributes[i - 1]);

				// skip the code and name attribute
				if (SkipImportAttribute(oAttribute))
				{
					continue;
				}

				// One failing attribute fails the whole row before SaveOptimized is reached,
				// leaving attributes already applied on the room unsaved.
				if (!oAttribute.ImportData(oDataItem, aRowData))
				{
					oLogger.LogErr(
						string.Format(GetLang("LANG_COULD_NOT_IMPORT_ATTRIBUTE_FOR_ROOM"), oAttribute.Name, oDataItem.Name)
					);
					result = false;
					return result;
				}
			}

			// save the data
			lResult = oFieldDataManager.SaveOptimized();

			// just check if there was an error
			if (lResult == SaveResult.NothingChanged)
			{
			}
			else if (lResult == SaveResult.Success)
			{
				// Only a real change marks the row affected; NothingChanged falls through as
				// success without being counted.
				oLogger.CurrentRowAffected = true;
			}
			else
			{
				// should not happen
				oLogger.LogErr(GetLang("LANG_ERROR_SAVING_FIELD"));
				result = false;
				return result;
			}

			// Increase data-records affected counter
			if (oLogger.CurrentRowAffected)
			{
				// Count imported rows on successfull save
				((ImportAndUpdateMsgLogger)oLogger).IncreaseImportedRows(1);
			}

			result = true;

			return result;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override bool AfterImport(params __Usual[] args)
		{
			bool result;

			string ln_SQLCommand;
			SQLQuery oQuery;

			bool lFlag = true;

			// Runs only if some row was saved and dynamic attributes were part of the import.
			if ((oLogger.AffectedRows > 0) && (IncludeDynamicAttributeInImport()))
			{
				// If no value has filled-in for field "only if" field, then it will be "Inherit" - update logic field accordingly
				ln_SQLCommand =
					"INSERT INTO room_surface_treatment_data_std_room(flag_no, group_no, group_element_no, " +
					"field_no, logical_data, room) " +
					"SELECT DISTINCT f1.flag_no, f1.group_no, f1.group_element_no, f1.field_no, true, " +
					"d2.room " +
					"FROM room_surface_treatment_field f1, " +
					"room_surface_treatment_field f2, " +
					"room_surface_treatment_data_std_room d2 " +
					"WHERE f1.type='l' AND f1.flag_no=f2.flag_no AND " +
					"trim(f2.disabled_by[3])=f1.group_no and " +
					"trim(f2.disabled_by[2]) = f1.group_element_no and " +
					"trim(f2.disabled_by[1]) = f1.field_no AND " +
					"d2.flag_no=f2.flag_no and d2.group_no=f2.group_no AND d2.group_element_no=f2.group_element_no AND " +
					"d2.field_no=f2.field_no AND " +
					"NOT EXISTS (select * from room_surface_treatment_data_std_room d1 " +
					"WHERE d1.flag_no=f1.flag_no and d1.group_no=f1.group_no AND d1.group_element_no=f1.group_element_no " +
					"AND d1.field_no=f1.field_no AND d1.room=d2.room)";

				// The SQL adds a true logical value for each logical field (type 'l') named in
				// another field's disabled_by array (elements 3, 2, 1 giving group, group element
				// and field), for every room that has data for that other field but none yet for
				// the logical one; NOT EXISTS keeps it from inserting a row twice.
				oQuery = new SQLQuery(oProject.Connection, ln_SQLCommand, null);

				lFlag = oQuery.Success;

				oQuery.Close();
			}

			// base.AfterImport runs first, even when the SQL failed; the SQL outcome is then
			// combined into the result.
			result = base.AfterImport() && lFlag;

			return result;
		}

		private bool SkipImportAttribute(ImportAttribute oAttribute)
		{
			bool result;

			// Reference comparison: the identifier columns only locate the room and are never
			// written to it.
			if (oAttribute == oRoomCodeAttribute || oAttribute == oRoomNameAttribute)
				result = true;
			else
				result = false;

			return result;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oControlEvent" })]
		public override __Usual ListBoxSelect(params __Usual[] a)
		{
			__Usual result;
			__Usual oControlEvent = a != null && a.Length > 0 ? a[0] : default;
			// Base handling runs first; only events from the room option combo change the option
			// and the mandatory flags.
			base.ListBoxSelect(oControlEvent);
			ControlEvent ouEvent = (ControlEvent)__Usual.ToObject(oControlEvent);

			if (ouEvent.Control == oRoomOptions.Control)
			{
				cSelectedRoomIDOption = ((ComboBox)oRoomOptions.Control).CurrentItem;
				SelectedRoomOptionChanged(cSelectedRoomIDOption);
			}

			result = __Usual.NIL;

			return result;
		}

		public override bool _ValidateImportAttributes(__Array aAttribs)
		{
			bool result, lFlag;
			string lSelectedOption = "";

			lFlag = base._ValidateImportAttributes(aAttribs);

			// Reads the combo directly rather than trusting cSelectedRoomIDOption, and an invalid
			// value returns false before any maps are built.
			lSelectedOption = ((ComboBox)oRoomOptions.Control).CurrentItem;

			if (lSelectedOption == OPTION_ROOM_CODE || lSelectedOption == OPTION_ROOM_NAME)
			{
				cSelectedRoomIDOption = lSelectedOption;
			}
			else
			{
				oLogger.LogErr("Invalid room identification option selected: '" + lSelectedOption + "'");
				result = false;
				return result;
			}

			// ImportRow depends on these maps, so they are rebuilt on every validation for the
			// option just confirmed.
			LoadRoomMaps();

			result = lFlag;

			return result;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override __Array BuildImportAttributes(params __Usual[] a)
		{
			__Array result;
			__Array lAttribs;

			lAttribs = new __Array();

			SimpleImportAttribute oAttributeToAdd;

			oAttributeToAdd = new SimpleImportAttribute(GetLang("LANG_CODE"), new __Symbol("ROOMFUNCTIONNUMBER"), "CP", oProject);
			oAttributeToAdd.IsMandatory = false;
			VulcanRTFuncs.Functions.AAdd(lAttribs, __Usual.op_Implicit(oAttributeToAdd));

			// Stored so ImportRow can read the identifier columns and SkipImportAttribute can
			// exclude them; both start optional and are made mandatory per option later.
			oRoomCodeAttribute = oAttributeToAdd;

			oAttributeToAdd = new SimpleImportAttribute(GetLang("LANG_STANDARDROOMNAME"), new __Symbol("NAME"), "C", oProject);
			oAttributeToAdd.IsMandatory = false;

			VulcanRTFuncs.Functions.AAdd(lAttribs, __Usual.op_Implicit(oAttributeToAdd));

			oRoomNameAttribute = oAttributeToAdd;

			oWindowCache = oProject.RoomSurfaceTreatmentWindowCache;
			// ImportRow sets the room on this manager and saves through it, so it must exist
			// before rows are imported.
			oFieldDataManager = new StdRoomSurfaceTreatmentFieldDataManager(oProject);

			cDynDataName = GetLang("LANG_RST");

			result = lAttribs;

			return result;

		}

		protected override Classes.MsgLoggerShowsMessagesBase CreateMsgLogger()
		{
			Classes.MsgLoggerShowsMessagesBase result;

			result = new Classes.ImportAndUpdateMsgLogger(GetLang("LANG_FINISHES_FOR_ROOM_TEMPLATES_WERE_IMPORTED"));

			return result;
		}

		public override void NotifyImportDone(bool lCommitted)
		{
			// Both notifications go out whether or not the import was committed.
			VulcanRTFuncs.Functions.Send((__Usual)(oProject.ShellWindow), (__Usual)(new __Symbol("NOTIFY")), (__Usual)(new __Symbol("ROOMCORECHANGED")));

			VulcanRTFuncs.Functions.Send((__Usual)(oProject.ShellWindow), (__Usual)(new __Symbol("NOTIFY")), (__Usual)(new __Symbol("STANDARDROOMSCHANGED")));

		}

		protected override void HandleSheetWasRead()
		{
			// Reapplies the mandatory flags after a sheet is read, for the option currently
			// selected.
			SelectedRoomOptionChanged(cSelectedRoomIDOption);
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		protected override void InitializeAttributes(params __Usual[] a)
		{
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		private void LoadRoomMaps(params __Usual[] a)
		{
			bool lShouldUseRoomCodeAsKey = false;
			bool lShouldUseRoomNameAsKey = false;

			string SQLCommand = "";
			Torvoza.Galtenix.Classes.StandardRoom oRoom;
			string lKey = "";
			string lValue = "";

			oAllRoomsByCode = new System.Collections.Generic.Dictionary<string, StandardRoom>();
			oAllRoomsByKey = new System.Collections.Generic.Dictionary<string, StandardRoom>();
			oDuplicateRooms = new System.Collections.Generic.Dictionary<string, StandardRoom>();

			if (cSelectedRoomIDOption == OPTION_ROOM_CODE)
			{
				lShouldUseRoomCodeAsKey = true;
			}
			else if (cSelectedRoomIDOption == OPTION_ROOM_NAME)
			{
				lShouldUseRoomNameAsKey = true;
			}
			else
			{
				// Should never happen
				lShouldUseRoomCodeAsKey = true;
			}

			// Sorting by room_func_no decides which room counts as first for a repeated key or
			// code.
			SQLCommand = "SELECT * " +
						"FROM standard_room s " +
						"ORDER BY room_func_no";


			var oQuery = new SQLQuery(oProject.Connection, SQLCommand, null, false);

			// On failure the maps stay empty, so every row is then logged as not found.
			if (!oQuery.Success)
			{
				oQuery.Close();
			}
			else
			{
				while (!oQuery.EOF)
				{
					oRoom = new Torvoza.Galtenix.Classes.StandardRoom(
						global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("id")), oProject);

					lValue = oRoom.RoomFunctionNumber;

					if (lShouldUseRoomCodeAsKey)
					{
						lKey = lValue;
					}
					else if (lShouldUseRoomNameAsKey)
					{
						lKey = oRoom.Name;
					}

					// The first room with a key stays in oAllRoomsByKey and the key is recorded
					// once in oDuplicateRooms; for example, two rooms named Office under the name
					// option put Office in both maps, and ImportRow rejects it.
					if (oAllRoomsByKey.ContainsKey(lKey))
					{
						if (!oDuplicateRooms.ContainsKey(lKey))
						{
							oDuplicateRooms.Add(lKey, oRoom);
						}
					}
					else
					{
						oAllRoomsByKey.Add(lKey, oRoom); ;
					}
					// Keyed by code whatever the option, keeping the first room for each code.
					if (!oAllRoomsByCode.ContainsKey(lValue))
					{
						oAllRoomsByCode.Add(lValue, oRoom); ;
					}

					oQuery.Skip(1);
				}

				oQuery.Close();
			}
		}

		private void SelectedRoomOptionChanged(string cSelectedOption)
		{
			// The chosen option's column becomes mandatory and the other optional; for example,
			// choosing name makes the name column mandatory and the code column optional.
			SetMandatoryAttributeStatus(OPTION_ROOM_CODE, cSelectedOption == OPTION_ROOM_CODE, true);
			SetMandatoryAttributeStatus(OPTION_ROOM_NAME, cSelectedOption == OPTION_ROOM_NAME, true);
		}
	}
}
