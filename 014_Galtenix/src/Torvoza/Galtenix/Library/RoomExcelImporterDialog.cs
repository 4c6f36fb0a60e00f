/*
 * Imports rooms from spreadsheet rows into a project's level tree, creating one or more rooms per
 * row and optionally writing dynamic field data and applying room templates to them. ImportRow
 * depends on state set up earlier: oNameAttribute and the template columns from
 * BuildImportAttributes, oRoomTemplateMap from _ValidateImportAttributes, and the level tree and
 * nCurrentId from BeforeImport. Each created room takes the next value of nCurrentId, and
 * AfterImport writes the final value back through room_id_seq. Template columns are kept out of
 * the per-attribute loop and are resolved against oRoomTemplateMap only after the room has been
 * saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Vulcan.VO;
using Vulcan;
using Vulcan.Internal;
using Vo.Library;
using Vo.ProjectLibrary;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Library
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	public class RoomExcelImporterDialog : ExcelImporterWithLevelsDialog
	{
		/// <summary>
		/// Column mapped to the NAME symbol; it is made mandatory, and a row whose name cell is
		/// empty creates no room.
		/// </summary>
		private SimpleImportAttribute oNameAttribute;

		/// <summary>
		/// Room templates keyed by room function number, which is the text a template cell must
		/// match exactly; filled by LoadRoomTemplates.
		/// </summary>
		private Dictionary<string, StandardRoom> oRoomTemplateMap;

		/// <summary>
		/// Optional column naming a template whose RFP is copied onto each imported room.
		/// </summary>
		private SimpleImportAttribute oTemplateRdsAttribute;

		/// <summary>
		/// One optional template column per equipment list type, filled in the same order as the
		/// project's EquipmentListTypes.
		/// </summary>
		private IList<TemplateItemListImportAttribute> oTemplateItemListAttributes;

		public RoomExcelImporterDialog(Vulcan.VO.Window oOwner, Project oProject) : base(oOwner, oProject)
		{
			this.lEnableMatchedFields = true;
			this.Caption = Language.Language.GetLang("LANG_IMPORT_ROOMS_FROM_EXCEL");
			this.cErrMsgUnableToAddLevelBecauseHasItems = Torvoza.Galtenix.Language.Language.GetLang("LANG_LEVELS_HAS_ROOMS");
			this.cNumberOfRowsAffected = Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOMWASIMPORTED");
		}

		[ClipperCallingConvention(new string[] { })]
		public override bool AfterImport(params __Usual[] a)
		{
			bool result;
			bool lApplyRFPFieldUpdates = true;

			// The extra SQL only runs when at least one row was imported and dynamic attributes
			// took part in the import.
			if ((((MsgLoggerBase)oLogger).AffectedRows > 0) && (this.IncludeDynamicAttributeInImport()))
			{
				//Apply logicalFieldUpdates
				string cFieldUpstatement = "INSERT INTO rfp_data_room(flag_no, group_no, group_element_no, field_no, logical_data, room) SELECT DISTINCT f1.flag_no, f1.group_no, f1.group_element_no, f1.field_no, true, d2.room FROM rfp_field f1, rfp_field f2, rfp_data_room d2 WHERE f1.type='l' AND f1.flag_no=f2.flag_no AND trim(f2.disabled_by[3])=f1.group_no and trim(f2.disabled_by[2]) = f1.group_element_no and trim(f2.disabled_by[1]) = f1.field_no AND d2.flag_no=f2.flag_no and d2.group_no=f2.group_no AND d2.group_element_no=f2.group_element_no AND d2.field_no=f2.field_no AND NOT EXISTS (select * from rfp_data_room d1 WHERE d1.flag_no=f1.flag_no and d1.group_no=f1.group_no AND d1.group_element_no=f1.group_element_no AND d1.field_no=f1.field_no AND d1.room=d2.room)";

				// For each room that has data in a field f2 whose disabled_by entries 3, 2 and 1
				// name a logical field f1 of the same flag, this inserts a true row for f1 on that
				// room. NOT EXISTS keeps rooms that already hold f1 from getting a second row, and
				// DISTINCT stops several such f2 fields from inserting f1 twice.
				SQLQuery oSQLQuery = new SQLQuery(oProject.Connection, cFieldUpstatement, (__Array)null);

				lApplyRFPFieldUpdates = oSQLQuery.Success;
				oSQLQuery.Close();
			}

			// The && chain short-circuits, so base.AfterImport runs first, and the id sequence is
			// only updated when both it and the SQL step succeed.
			result = ((((true && base.AfterImport()) && lApplyRFPFieldUpdates) && _SetCurrentId("room_id_seq")) ? (true) : (false));
			return result;
		}

		[ClipperCallingConvention(new string[] { })]
		public override bool BeforeImport(params __Usual[] a)
		{
			bool result;
			// The import cannot run without a level tree, so an empty tree makes BeforeImport
			// return false.
			oTopLevel = ((global::RoomManager)oProject.RoomManager).BuildLevelTreeSimple();
			if (VulcanRTFuncs.Functions.Empty(oTopLevel))
			{
				result = false;
			}
			else
			{
				oLevelFactory = new RoomLevelItemSimpleFactory(oProject);
				// Loads the starting room id into nCurrentId; a failed read also cancels the
				// import.
				bool lGotId = _ReadCurrentId("room_id_seq");

				result = lGotId;
			}
			return result;
		}

		[ClipperCallingConvention(new string[] { })]
		public override __Array BuildImportAttributes(params __Usual[] a)
		{
			__Array result;
			__Array aImportAttribs = oProject.RoomManager.ImportAttribs();

			uint nLen = VulcanRTFuncs.Functions.ALen(aImportAttribs);
			uint i = 1U;

			// Only the first attribute with the NAME symbol is taken; if none exists,
			// oNameAttribute stays null.
			while (i <= nLen)
			{
				if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aImportAttribs.__GetElement((int)(i) - 1), "SIMPLEIMPORTATTRIBUTE"))
				{
					SimpleImportAttribute oAttrib;
					oAttrib = (SimpleImportAttribute)__Usual.ToObject(aImportAttribs.__GetElement((int)(i) - 1));
					if (oAttrib.AssignSymbol == new __Symbol("NAME"))
					{
						this.oNameAttribute = oAttrib;
						this.oNameAttribute.IsMandatory = true;
						break;
					}
				}
				i++;
			}

			// The template column is appended after the room manager's own attributes and is not
			// mandatory, so the sheet may leave it out.
			SimpleImportAttribute attributeRdsTemplate = new SimpleImportAttribute(Language.Language.GetLang("LANG_RFP_STATUS"), new __Symbol("FOO"), "C", oProject);
			attributeRdsTemplate.IsMandatory = false;
			VulcanRTFuncs.Functions.AAdd(aImportAttribs, __Usual.op_Implicit(attributeRdsTemplate));
			oTemplateRdsAttribute = attributeRdsTemplate;

			IList<Domain.EquipmentListType> equipmentListTypes = oProject.RoomPreferencesManager.EquipmentListTypes;
			this.oTemplateItemListAttributes = new List<TemplateItemListImportAttribute>(equipmentListTypes.Count);
			// Captions join the equipment status label and the list type's name, giving one
			// separately mappable column per list type.
			foreach (Domain.EquipmentListType equipmentListType in equipmentListTypes)
			{
				TemplateItemListImportAttribute attributeItemList = new TemplateItemListImportAttribute(Torvoza.Galtenix.Language.Language.GetLang("LANG_EQUIPMENT_STATUS") + " - " + equipmentListType.Name, new __Symbol("FOO"), "C", oProject, equipmentListType);
				attributeItemList.IsMandatory = false;
				VulcanRTFuncs.Functions.AAdd(aImportAttribs, __Usual.op_Implicit(attributeItemList));
				oTemplateItemListAttributes.Add(attributeItemList);
			}

			oWindowCache = oProject.RFPWindowCache;
			oFieldDataManager = new RFPFieldDataManager(oProject);
			cDynDataName = Torvoza.Galtenix.Language.Language.GetLang("LANG_RFP");

			// The level and quantity attributes from InitializeAttributes are combined with the
			// room attributes here.
			result = global::Library.Functions.ArrayMerge(this.aCustomAttributes, aImportAttribs);
			return result;
		}

		private void CheckTemplateItemListAttributes(global::Torvoza.Galtenix.Classes.Room oRoom, __Array aRowData, MsgLoggerShowsMessagesBase oLogger)
		{
			foreach (TemplateItemListImportAttribute oAttribute in this.oTemplateItemListAttributes)
			{
				if (oAttribute.IncludeInImport)
				{
					this.CheckTemplateItemListAttribute(oAttribute, oRoom, aRowData, oLogger);
				}
			}
		}

		private void CheckTemplateRdsAttribute(global::Torvoza.Galtenix.Classes.Room oRoom, __Array aRowData, MsgLoggerShowsMessagesBase oLogger)
		{
			string value = "";
			// DataColInRow counts from 1, while __GetElement counts from 0, so column 3 is read
			// from element 2.
			value = global::Library.Functions.FromExcelToString(aRowData.__GetElement(oTemplateRdsAttribute.DataColInRow - 1));
			if (VulcanRTFuncs.Functions.Empty(value))
			{
				return;
			}

			// A name that is missing from the map logs a column error but does not fail the row;
			// the room stays saved without the template.
			if (this.oRoomTemplateMap.ContainsKey(value) == false)
			{
				oLogger.LogErrCol(this.oTemplateRdsAttribute, string.Format(Language.Language.GetLang("LANG_COULD_NOT_FIND_ROOM_TEMPLATE_OR_RDS_TEMPLATE"), value));
			}
			else
			{
				StandardRoom roomTemplate = this.oRoomTemplateMap[value];
				// Templates with an empty TemplateType are accepted as they are; a template with a
				// type must be an RDS template.
				if (((( !(VulcanRTFuncs.Functions.Empty(roomTemplate.TemplateType))) ? (1) : (0)) != 0) && (!(roomTemplate.IsRdsTemplate)))
				{
					oLogger.LogErrCol(this.oTemplateRdsAttribute, string.Format(Language.Language.GetLang("LANG_TEMPLATE_IS_NOT_RDS_TEMPLATE"), roomTemplate.RoomFunctionNumber));
				}
				else
				{
					oRoom.CreateStandardRFP(roomTemplate.ID);
				}
			}
		}

		public override bool ImportRow(__Array aRowData, __Array aAttribs)
		{
			global::Torvoza.Galtenix.Classes.Room oRoom = null;
			bool result = false;
			bool lSuccessImportingAttribute = false;

			((MsgLoggerBase)oLogger).CurrentRowAffected = false;
			// A level read failure returns false and so stops the import; the checks below return
			// true, which only skips the row.
			if (!_ReadLevels(aRowData))
			{
				((MsgLoggerBase)oLogger).LogErr("Error reading levels - aborting");
				return false;
			}

			LevelItem level = oCurrentLevel;
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(level)) || VulcanRTFuncs.Functions.Empty(level.ID))
			{
				((MsgLoggerBase)oLogger).LogErr(Torvoza.Galtenix.Language.Language.GetLang("LANG_LEVEL_NOT_FOUND"));
				result = true;
			}
			else
			{
				int iQuantity;
				// Without a quantity column each row makes one room; a zero, negative or
				// unreadable count gives 0, and the row is skipped. For example, a count of 3 with
				// nCurrentId at 100 creates rooms 100, 101 and 102.
				if (!oRoomQuantityAttrib.IncludeInImport)
				{
					iQuantity = 1;
				}
				else if (global::Library.Functions.FromExcelToInt(aRowData.__GetElement(oRoomQuantityAttrib.DataColInRow - 1)) > 0)
				{
					iQuantity = global::Library.Functions.FromExcelToInt(aRowData.__GetElement(oRoomQuantityAttrib.DataColInRow - 1));
				}
				else
				{
					iQuantity = 0;
				}

				if ((iQuantity == 0) || VulcanRTFuncs.Functions.Empty(global::Library.Functions.FromExcelToString(aRowData.__GetElement(oNameAttribute.DataColInRow - 1))))
				{
					result = true;
				}
				else if (level.HasChildren)
				{
					((MsgLoggerBase)oLogger).LogErr(Torvoza.Galtenix.Language.Language.GetLang("LANG_UNABLE_TO_ADD_ITEM_LEVEL_HAS_SUB_LEVELS"));
					result = true;
				}
				else
				{
					// AScan returns the 1-based position of the first DynamicImportAttribute in
					// aAttribs, or 0 when there is none.
					if (VulcanRTFuncs.Functions.AScan(aAttribs, new DynamicAttributeBlock()) != 0)
					{
						lSuccessImportingAttribute = true;
					}

					for (uint countAddItem=1; countAddItem<=iQuantity; countAddItem++)
					{
						// Every copy is a new room with its own id; all copies get the same row
						// data.
						oRoom = new ImportRoom(nCurrentId, oProject, level.ID);

						ImportAttribute oAttrib;
						bool lCreateField = lSuccessImportingAttribute;

						// The field data manager is pointed at the new room so that the dynamic
						// attributes write into its RFP.
						if (lSuccessImportingAttribute)
						{
							oRoom.CreateUniqueRFP();
							oFieldDataManager.Item = oRoom;
						}

						uint nLen = VulcanRTFuncs.Functions.ALen(aAttribs);
						uint i = 1U;

						while (i <= nLen)
						{
							oAttrib = (ImportAttribute)__Usual.ToObject(aAttribs.__GetElement((int)(i) - 1));

							// Template columns are left out of the loop and applied only after the
							// room has been saved.
							if (this.SkipImportAttribute(oAttrib))
							{
								i++;
								continue;
							}

							// The room is saved once, just before the first dynamic attribute
							// imports its data, so that data is written only for a room that is
							// already stored; lCreateField stops a second save for that room.
							if ((lCreateField) && (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oAttrib), "DYNAMICIMPORTATTRIBUTE")))
							{
								lCreateField = false;
								if (!(oRoom.Save()))
								{
									((MsgLoggerBase)oLogger).LogErr(Language.Language.GetLang("LANG_ERROR_SAVING_ROOM"));
									result = false;
									return result;
								}
							}

							if (!(oAttrib.ImportData(oRoom, aRowData)))
							{
								((MsgLoggerBase)oLogger).LogErrCol(oAttrib, Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_WHEN_IMPORTING_ATTRIBUTE"));
								result = false;
								return result;
							}

							i++;
						}

						// A second save stores the values written by the attributes that followed
						// the first save.
						if (!(oRoom.Save()))
						{
							((MsgLoggerBase)oLogger).LogErr(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_SAVING_ROOM"));
							result = false;
							return result;
						}

						if (lSuccessImportingAttribute)
						{
							SaveResult eResult = oFieldDataManager.SaveOptimized();
							
							// SAVE_ROWS_AFFECTED marks the row as having changed field data; any
							// result other than SAVE_OK or SAVE_ROWS_AFFECTED fails the row.
							if (eResult == SaveResult.SAVE_OK)
							{
							}
							else if (eResult == SaveResult.SAVE_ROWS_AFFECTED)
							{
								((MsgLoggerBase)oLogger).CurrentRowAffected = true;
							}
							else
							{
								((MsgLoggerBase)oLogger).LogErr(Language.Language.GetLang("LANG_ERROR_SAVING_FIELD"));
								result = false;
								return result;
							}
						}

						// Templates are linked to each room that the row makes.
						if (oTemplateRdsAttribute.IncludeInImport == true)
						{
							this.CheckTemplateRdsAttribute(oRoom, aRowData, (MsgLoggerShowsMessagesBase)oLogger);
						}

						this.CheckTemplateItemListAttributes(oRoom, aRowData, (MsgLoggerShowsMessagesBase)oLogger);

						// The id moves forward only after a room is fully saved, so ids stay
						// consecutive across rows.
						nCurrentId++;
					} // for end

					((MsgLoggerBase)oLogger).IncreaseAffectedRows(iQuantity);

					result = true;
				}
			}
			return result;
		}

		private void CheckTemplateItemListAttribute(TemplateItemListImportAttribute oAttribute, global::Torvoza.Galtenix.Classes.Room oRoom, __Array aRowData, MsgLoggerShowsMessagesBase oLogger)
		{
			string value = "";
			value = global::Library.Functions.FromExcelToString(aRowData.__GetElement(oAttribute.DataColInRow - 1));
			if (VulcanRTFuncs.Functions.Empty(value))
			{
				return;
			}

			if (this.oRoomTemplateMap.ContainsKey(value) == false)
			{
				oLogger.LogErrCol(oAttribute, string.Format(Language.Language.GetLang("LANG_COULD_NOT_FIND_ROOM_TEMPLATE_OR_ITEM_LIST_TEMPLATE"), value));
				return;
			}

			StandardRoom roomTemplate = this.oRoomTemplateMap[value];
			// Templates with an empty TemplateType skip both checks and are applied to the current
			// list type as they are.
			if (!(VulcanRTFuncs.Functions.Empty(roomTemplate.TemplateType)))
			{
				if (!(roomTemplate.IsEquipmentTemplate))
				{
					oLogger.LogErrCol(oAttribute, string.Format(Language.Language.GetLang("LANG_TEMPLATE_IS_NOT_ITEM_LIST_TEMPLATE"), roomTemplate.RoomFunctionNumber));
					return;
				}
				// A typed item-list template is applied only in the column whose equipment list
				// type matches its own.
				if ((oAttribute.EquipmentListType.Id != roomTemplate.EquipmentListTypeId))
				{
					oLogger.LogErrCol(oAttribute, string.Format(Language.Language.GetLang("LANG_ITEM_LIST_TEMPLATE_HAS_WRONG_ITEM_LIST_TYPE"), roomTemplate.RoomFunctionNumber, oAttribute.EquipmentListType.Name));
					return;
				}
			}

			oRoom.CreateStandardEquipment(roomTemplate.ID, oAttribute.EquipmentListType);
		}

		public override bool _ValidateImportAttributes(__Array aAttribs)
		{
			bool result = false;
			result = base._ValidateImportAttributes(aAttribs);
			// The template map is reloaded each time the attributes are validated, so ImportRow
			// sees the current templates.
			this.LoadRoomTemplates();
			return result;
		}

		[ClipperCallingConvention(new string[] { })]
		protected override void InitializeAttributes(params __Usual[] a)
		{
			this.aCustomAttributes = new __Array();
			// The level columns are added first and the room count column after them.
			_AddLevelAttribs(((global::RoomManager)oProject.RoomManager).LevelNames);
			this.oRoomQuantityAttrib = new CustomImportAttribute(Language.Language.GetLang("LANG_COUNT_ROOM"), oProject);
			VulcanRTFuncs.Functions.AAdd(this.aCustomAttributes, this.oRoomQuantityAttrib);
		}

		public override void NotifyImportDone(bool lCommitted)
		{
			VulcanRTFuncs.Functions.Send(oProject.ShellWindow, new __Symbol("NOTIFY"), new __Symbol("ROOMCORECHANGED"));
		}

		/// <summary>
		/// The template columns are applied after the attribute loop by CheckTemplateRdsAttribute/
		/// CheckTemplateItemListAttributes, not written onto the room.
		/// </summary>
		private bool SkipImportAttribute(ImportAttribute oAttribute)
		{
			// Any attribute that is not a TemplateItemListImportAttribute becomes null after the
			// cast, so it is found in the list only when the template columns equal this
			// attribute.
			return oAttribute == this.oTemplateRdsAttribute ||
				(this.oTemplateItemListAttributes != null && this.oTemplateItemListAttributes.Contains(oAttribute as TemplateItemListImportAttribute));
		}

		private void LoadRoomTemplates()
		{
			string cQuery = "";
			SQLQuery rs;
			StandardRoom roomStandard;
			string templateId = "";

			// If the query fails the map stays empty, and every template name that is not blank
			// then logs a not-found error.
			this.oRoomTemplateMap = new Dictionary<string, StandardRoom>();

			cQuery = "SELECT * FROM standard_room s ORDER BY room_func_no";
			rs = new SQLQuery(oProject.Connection, cQuery, (__Array)null, false);
			if (!(rs.Success))
			{
				rs.Close();
				return;
			}

			while (!(rs.EOF))
			{
				roomStandard = new StandardRoom(rs, oProject);
				roomStandard.EquipmentListTypeId = rs.FieldGetIntByName("equipment_list_type_id");

				templateId = roomStandard.RoomFunctionNumber;
				// Dictionary.Add throws when two templates share a room function number.
				this.oRoomTemplateMap.Add(templateId, roomStandard);

				rs.Skip(1);
			}
			rs.Close();
		}

		[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
		private sealed class DynamicAttributeBlock : Codeblock
		{
			internal DynamicAttributeBlock() : base(1)
			{
			}

			private __Usual IsDynamicAttribute(__Usual o)
			{
				return VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(o), "DynamicImportAttribute");
			}

			public override __Usual Eval(params __Usual[] aArgs)
			{
				return this.IsDynamicAttribute(_BlockArg(aArgs, 0));
			}
		}
	}
}
