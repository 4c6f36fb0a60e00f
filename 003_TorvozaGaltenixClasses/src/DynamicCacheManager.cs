/*
 * Loads a four-level tab layout of flags, groups, group elements and fields from PostgreSQL into a
 * WindowCache tree, and writes edits back. Build opens four result sets and walks them as a nested
 * merge: each _Build* loop consumes rows while the parent keys still match, so all four must
 * arrive ordered by those keys. Save regenerates the statements from the relation names and saves
 * each flag, which saves its groups, elements and fields in turn, pruning deleted nodes level by
 * level. Deletions consult dependant tables and may prompt. Queued pointer rewrites and dependant
 * value changes finish Save.
 */
using System;
using System.Collections;
using Npgsql;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	using SQLQuery = Vo.Library.SQLQuery;
	using Torvoza.Galtenix.Library;
	using Functions = global::Library.Functions;
	using RtFunctions = global::VulcanRTFuncs.Functions;

	public abstract class DynamicCacheManager
	{
		/// <summary>
		/// Passed as the warning box type in _CheckDependant; the dialog result is then compared
		/// with IDYES to decide whether dependant rows are deleted.
		/// </summary>
		private const int BUTTONYESNO = 4;

		private const int IDYES = 6;

		/// <summary>
		/// Query text for the flag rows, read by Build; nothing here assigns it, so a subclass
		/// fills it and the other cQuery fields, and it must return rows ordered by flag_no.
		/// </summary>
		protected string cQueryFlag = "";

		/// <summary>
		/// Group rows must come ordered by flag_no then group_no, since _BuildFlagCache stops at
		/// the first row whose flag_no differs from the flag being built.
		/// </summary>
		protected string cQueryGroup = "";

		/// <summary>
		/// Group element rows must be ordered by flag_no, group_no and group_element_no for the
		/// same reason; _BuildGroupCache checks both parent keys on each row.
		/// </summary>
		protected string cQueryGroupElement = "";

		/// <summary>
		/// Field query, run through a raw NpgsqlDataReader rather than SQLQuery; its rows must be
		/// ordered by flag_no, group_no and group_element_no in the same order as the element rows.
		/// </summary>
		protected string cQueryField = "";

		/// <summary>
		/// Window name handed to WindowCache by Build.
		/// </summary>
		protected string cName = "";

		/// <summary>
		/// Table name for flags; it is concatenated directly into every generated flag statement.
		/// </summary>
		protected string cFlagRel = "";

		protected string cGroupRel = "";

		protected string cGroupElementRel = "";

		protected string cFieldRel = "";

		/// <summary>
		/// Statements from cInsertFlag through cLastField are rebuilt by each Save call from the
		/// relation names; the private _Save* methods read them, so they are only meaningful once
		/// Save has started.
		/// </summary>
		protected string cInsertFlag = "";

		protected string cUpdateFlag = "";

		protected string cDeleteFlag = "";

		protected string cInsertGroup = "";

		protected string cUpdateGroup = "";

		protected string cDeleteGroup = "";

		protected string cInsertGroupElement = "";

		protected string cUpdateGroupElement = "";

		protected string cDeleteGroupElement = "";

		protected string cInsertField = "";

		protected string cUpdateField = "";

		protected string cDeleteField = "";

		/// <summary>
		/// The cLast* queries read back the number a fresh insert received by selecting the current
		/// maximum key within the parent, matching the inserts' own Max()+1 numbering.
		/// </summary>
		protected string cLastFlag = "";

		protected string cLastGroup = "";

		protected string cLastGroupElement = "";

		protected string cLastField = "";

		/// <summary>
		/// Connection used by the private save methods; Save assigns it, while Build, IsDependant
		/// and the dependant helpers take their own connection argument instead.
		/// </summary>
		protected cSQLConnection oConnection;

		/// <summary>
		/// Passed to WindowCache by Build as its draw-tabs flag.
		/// </summary>
		protected bool lDrawTab;

		/// <summary>
		/// When set, the flag query must return a placement column, and the flag insert and update
		/// statements carry an extra placement parameter.
		/// </summary>
		protected bool lUsePlacement = false;

		/// <summary>
		/// Chooses the data-type entry added for the placement parameter in _SaveFlag: 99 when set,
		/// true otherwise.
		/// </summary>
		protected bool lPlacementNotNull = false;

		/// <summary>
		/// Cursor state shared between Build and _BuildFieldCache: true while the field reader sits
		/// on a valid row. Build sets it with the first Read and each consumed field row advances
		/// it, so once the reader is exhausted no later element receives fields.
		/// </summary>
		private bool lFieldReaderValid = false;

		/// <summary>
		/// Names of tables holding data keyed by flag_no, group_no, group_element_no and field_no;
		/// each name is concatenated into count, delete and update statements. When null or empty,
		/// no dependant checks run and deletions go ahead without a prompt.
		/// </summary>
		protected __Array aDataDependantTables = null;

		/// <summary>
		/// Rows of [flag_no, group_no, group_element_no, field_no, new FieldCache] added by
		/// AddEnableDisableIdPair, mapping an original field key to the field that replaces it.
		/// </summary>
		protected __Array aEnableDisableIdPair = null;

		/// <summary>
		/// Rows of [FieldCache, original flag_no] added by AddEnableDisableElement, naming fields
		/// whose DisabledBy still holds original key numbers.
		/// </summary>
		protected __Array aEnableDisableChildrenElements = null;

		/// <summary>
		/// DependantObject entries queued by AddDependant; Save applies them after the flags are
		/// written and then clears the list.
		/// </summary>
		protected System.Collections.ArrayList oDependantObjects = null;

		/// <summary>
		/// When set, group elements carry an element_type column: read as "I" for Instance_Only and
		/// anything else for Type_And_Instance, written as "I" or "T". It changes both the columns
		/// read and the generated element insert and update.
		/// </summary>
		protected bool lContainsElementType = false;

		public DynamicCacheManager()
		{
		}

		public abstract WindowCache GetCache(AppData oAppData);

		public abstract void InvalidateCache(AppData oAppData);

		[Vulcan.Internal.ClipperCallingConvention(new string[]{})]
		public abstract string GetConfirmSavingCacheString(params __Usual[] a);

		/// <summary>
		/// Builds the groups of one flag from oQueryGroup starting at its current row, which must
		/// be this flag's first group. Every loaded group goes into the first column, aColumns[0].
		/// Each group's elements are built before the group cursor advances, which keeps
		/// oQueryGroupElement and the field reader in step with it.
		/// </summary>
		private void _BuildFlagCache(FlagCache oFlagCache, SQLQuery oQueryGroup, SQLQuery oQueryGroupElement, NpgsqlDataReader oFieldReader)
		{
			GroupCache oGroupCache = null;
			int nGroupColumn = 0;
			int nGroupRow = 0;
			string cGroupNo = "";
			string cGroupLabel = "";
			string cFrame = "";
			string cGroupHelp = "";
			string cFlagNo = "";
			string cGroupTemplate = "";
			cFlagNo = oFlagCache.FlagNo;
			// Starts the flag with a single empty column, so even a flag with no group rows has
			// the one-column shape that _SaveFlag also restores.
			oFlagCache.aColumns = RtFunctions.ArrayCreate(1u);
			oFlagCache.aColumns.__SetElement((__Usual)new __Array(new __Usual[]{}), 0);
			// The loop ends at end of data or at the first row of another flag; that row stays
			// current for the next flag's call, which is why group rows must arrive grouped by
			// flag_no.
			while (! (oQueryGroup.EOF) && Functions.StrEquals(cFlagNo, Functions.FromDBToString(oQueryGroup.FieldGetByName("flag_no"))))
			{
				cGroupNo = Functions.FromDBToString(oQueryGroup.FieldGetByName("group_no"));
				cGroupLabel = Functions.FromDBToString(oQueryGroup.FieldGetByName("group_label"));
				cFrame = Functions.FromDBToString(oQueryGroup.FieldGetByName("frame"));
				cGroupHelp = Functions.FromDBToString(oQueryGroup.FieldGetByName("group_help_text"));
				nGroupColumn = Functions.FromDBToInt(oQueryGroup.FieldGetByName("pos_column"));
				nGroupRow = Functions.FromDBToInt(oQueryGroup.FieldGetByName("pos_row"));
				cGroupTemplate = Functions.FromDBToString(oQueryGroup.FieldGetByName("group_template"));
				// The group keeps a reference to its flag; _BuildGroupCache reads
				// oGroupCache.Flag.FlagNo from it to match element rows.
				oGroupCache = new GroupCache((__Usual)oFlagCache, (__Usual)cGroupNo, (__Usual)cFrame, (__Usual)cGroupHelp, (__Usual)cGroupLabel, (__Usual)nGroupColumn, (__Usual)nGroupRow, (__Usual)cGroupTemplate);
				RtFunctions.AAdd((__Array)oFlagCache.aColumns.__GetElement(0), (__Usual)oGroupCache);
				// Recursing before Skip lets the element cursor consume exactly this group's
				// elements before the next group row is compared.
				this._BuildGroupCache(oGroupCache, oQueryGroupElement, oFieldReader);
				oQueryGroup.Skip(1);
			}
		}

		/// <summary>
		/// Same merge pattern one level down: consumes element rows whose flag_no and group_no both
		/// match the group, building each element's fields from the shared reader before the
		/// element cursor moves on.
		/// </summary>
		private void _BuildGroupCache(GroupCache oGroupCache, SQLQuery oQueryGroupElement, NpgsqlDataReader oFieldReader)
		{
			GroupElementCache oGroupElementCache = null;
			while (! (oQueryGroupElement.EOF) && RtFunctions.__StringEquals(Functions.FromDBToString(oQueryGroupElement.FieldGetByName("flag_no")), oGroupCache.Flag.FlagNo) && RtFunctions.__StringEquals(Functions.FromDBToString(oQueryGroupElement.FieldGetByName("group_no")), oGroupCache.GroupNo))
			{
				// element_type is only read when the subclass has that column; "I" maps to
				// Instance_Only and any other value to Type_And_Instance.
				if (this.lContainsElementType)
				{
					oGroupElementCache = new GroupElementCache((__Usual)oGroupCache, (__Usual)Functions.FromDBToString(oQueryGroupElement.FieldGetByName("group_element_no")), (__Usual)Functions.FromDBToString(oQueryGroupElement.FieldGetByName("group_element_label")), (__Usual)Functions.FromDBToString(oQueryGroupElement.FieldGetByName("group_element_help_text")), (__Usual)Functions.FromDBToInt(oQueryGroupElement.FieldGetByName("group_element_position")), (__Usual)Functions.FromDBToString(oQueryGroupElement.FieldGetByName("group_element_template")), (__Usual)Functions.FromDBToDword(oQueryGroupElement.FieldGetByName("label_owner_alignment")), (__Usual)(oQueryGroupElement.FieldGetStringByName("element_type") == "I" ? ElementType.Instance_Only : ElementType.Type_And_Instance));
				}
				else
				{
					oGroupElementCache = new GroupElementCache((__Usual)oGroupCache, (__Usual)Functions.FromDBToString(oQueryGroupElement.FieldGetByName("group_element_no")), (__Usual)Functions.FromDBToString(oQueryGroupElement.FieldGetByName("group_element_label")), (__Usual)Functions.FromDBToString(oQueryGroupElement.FieldGetByName("group_element_help_text")), (__Usual)Functions.FromDBToInt(oQueryGroupElement.FieldGetByName("group_element_position")), (__Usual)Functions.FromDBToString(oQueryGroupElement.FieldGetByName("group_element_template")), (__Usual)Functions.FromDBToDword(oQueryGroupElement.FieldGetByName("label_owner_alignment")));
				}

				RtFunctions.AAdd((__Array)oGroupCache.aElements, (__Usual)oGroupElementCache);
				this._BuildFieldCache(oGroupElementCache, oFieldReader);
				oQueryGroupElement.Skip(1);
			}
		}

		/// <summary>
		/// Writes one field according to its state: inserted when new and not deleted, deleted from
		/// the table when deleted and already stored, updated when changed, left alone otherwise.
		/// Returns false on any failed query so callers stop saving; a dependant check the user
		/// declines keeps the field but still returns true.
		/// </summary>
		private bool _SaveField(FieldCache oField)
		{
			bool lValue = true;
			SQLQuery oQuery = null;
			string cFlagNo = "";
			string cGroupNo = "";
			string cGroupElementNo = "";
			cFlagNo = oField.GroupElement.Group.Flag.FlagNo;
			cGroupNo = oField.GroupElement.Group.GroupNo;
			cGroupElementNo = oField.GroupElement.GroupElementNo;
			if (oField.IsNew && ! (oField.IsDeleted))
			{
				// The numbering subquery in cInsertField needs the element, group and flag
				// numbers, and the same three values then fill the key columns, hence the
				// repetition. The second array holds one entry per parameter in the same order, 30
				// each.
				oQuery = new SQLQuery(this.oConnection, this.cInsertField, new __Array(new __Usual[]{(__Usual)cGroupElementNo, (__Usual)cGroupNo, (__Usual)cFlagNo, (__Usual)cGroupElementNo, (__Usual)cGroupNo, (__Usual)cFlagNo, (__Usual)oField.Description, (__Usual)oField.Type, (__Usual)oField.DefaultNum, (__Usual)oField.DefaultLogic, (__Usual)oField.DefaultChar, (__Usual)Functions.FromArrayToDB(oField.DataEnum), (__Usual)("{" + String.Join(", ", oField.DisabledBy) + "}"), (__Usual)oField.GuiNum, (__Usual)oField.GuiLogic, (__Usual)oField.GuiChar, (__Usual)oField.IsGui, (__Usual)oField.ReadOnly, (__Usual)oField.Label, (__Usual)oField.Position, (__Usual)oField.LabelShow, (__Usual)oField.CalculateFunction, (__Usual)oField.CalculateField, (__Usual)oField.IfcPropertySet, (__Usual)oField.IfcProperty, (__Usual)oField.Width, (__Usual)oField.Height, (__Usual)oField.OwnerAlignment, (__Usual)oField.GUID, (__Usual)oField.DataType}), default(__Usual), (__Usual)new __Array(new __Usual[]{(__Usual)false, (__Usual)false, (__Usual)false, (__Usual)false, (__Usual)false, (__Usual)false, (__Usual)true, (__Usual)false, (__Usual)true, (__Usual)true, (__Usual)true, (__Usual)true, (__Usual)true, (__Usual)true, (__Usual)true, (__Usual)true, (__Usual)false, (__Usual)false, (__Usual)true, (__Usual)false, (__Usual)false, (__Usual)true, (__Usual)true, (__Usual)true, (__Usual)true, (__Usual)true, (__Usual)true, (__Usual)true, (__Usual)99, (__Usual)true}));
				if (!oQuery.Success)
				{
					oQuery.Close();
					lValue = false;
					return lValue;
				}

				oQuery.Close();
				// Reads back MAX(field_no) within the element as the number the insert assigned;
				// with existing fields 10 and 11 the insert writes 12 and this returns 12, and an
				// element without fields starts at 10.
				oQuery = new SQLQuery(this.oConnection, this.cLastField, new __Array(new __Usual[]{(__Usual)cGroupElementNo, (__Usual)cGroupNo, (__Usual)cFlagNo}), default(__Usual), (__Usual)false);
				if (!oQuery.Success)
				{
					oQuery.Close();
					lValue = false;
					return lValue;
				}

				oField.FieldNo = Functions.FromDBToString(oQuery.FieldGetByName("field_no"));
				oQuery.Close();
				// Fetch the guid of the inserted field
				oQuery = new SQLQuery(this.oConnection, "SELECT guid FROM " + this.cFieldRel + " WHERE field_no=? and group_element_no=?  and group_no=? and flag_no=?", new __Array(new __Usual[]{(__Usual)oField.FieldNo, (__Usual)cGroupElementNo, (__Usual)cGroupNo, (__Usual)cFlagNo}), default(__Usual), (__Usual)false);
				if (!oQuery.Success)
				{
					oQuery.Close();
					lValue = false;
					return lValue;
				}

				oField.GUID = Functions.FromDBToString(oQuery.FieldGetByName("guid"));
				oQuery.Close();
				// The stored guid and number now match the table, so the field is no longer marked
				// changed.
				oField.HasChanged = false;
				oField.Undelete();
			}
			else
			{
				// A new field deleted before it was ever saved never reached the table, so only
				// stored fields get a DELETE; either way the method returns here without the state
				// reset at the end.
				if (oField.IsDeleted)
				{
					if (!oField.IsNew)
					{
						__Array aFieldKey = new __Array(new __Usual[]{(__Usual)oField.FieldNo, (__Usual)cGroupElementNo, (__Usual)cGroupNo, (__Usual)cFlagNo});
						// _CheckDependant returns false when the user declines or a query fails;
						// the field is then kept and true is returned so saving continues.
						if (!(this._CheckDependant("field_no=? AND group_element_no=? AND group_no=? AND flag_no=?", aFieldKey)))
						{
							oField.Undelete();
							return true;
						}

						oQuery = new SQLQuery(this.oConnection, this.cDeleteField, aFieldKey, default(__Usual), (__Usual)false);
						if (!oQuery.Success)
						{
							oQuery.Close();
							lValue = false;
							return lValue;
						}

						oQuery.Close();
						// After deleting a field of type "l", any field whose disabled_by names a
						// field, element and group that no longer exist within the same flag gets
						// an empty '{}' array. disabled_by is stored as {field_no,
						// group_element_no, group_no}, so PostgreSQL's one-based [1], [2] and [3]
						// pick those parts.
						if (oField.Type == "l")
						{
							oQuery = new SQLQuery(this.oConnection, "UPDATE " + this.cFieldRel + " SET disabled_by = '{}' WHERE disabled_by <> '{}' AND (" + "SELECT count(*) FROM " + this.cFieldRel + " p WHERE p.flag_no = " + this.cFieldRel + ".flag_no AND p.group_no = " + "trim(" + this.cFieldRel + ".disabled_by[3]) AND p.group_element_no = trim(" + this.cFieldRel + ".disabled_by[2]) " + "AND p.field_no = trim(" + this.cFieldRel + ".disabled_by[1])) = 0;", (__Array)null);
							if (!oQuery.Success)
							{
								oQuery.Close();
								lValue = false;
								return lValue;
							}

							oQuery.Close();
						}
					}

					return true;
				}
				else
				{
					if (oField.HasChanged)
					{
						// Parameters list the 24 data columns in cUpdateField's SET order,
						// followed by the four key values for the WHERE clause; the type array
						// again holds one entry per parameter, 28 in all.
						oQuery = new SQLQuery(this.oConnection, this.cUpdateField, new __Array(new __Usual[]{(__Usual)oField.Description, (__Usual)oField.Type, (__Usual)oField.DefaultNum, (__Usual)oField.DefaultLogic, (__Usual)oField.DefaultChar, (__Usual)Functions.FromArrayToDB(oField.DataEnum), (__Usual)("{" + String.Join(", ", oField.DisabledBy) + "}"), (__Usual)oField.GuiNum, (__Usual)oField.GuiLogic, (__Usual)oField.GuiChar, (__Usual)oField.IsGui, (__Usual)oField.ReadOnly, (__Usual)oField.Label, (__Usual)oField.Position, (__Usual)oField.LabelShow, (__Usual)oField.CalculateFunction, (__Usual)oField.CalculateField, (__Usual)oField.IfcPropertySet, (__Usual)oField.IfcProperty, (__Usual)oField.Width, (__Usual)oField.Height, (__Usual)oField.OwnerAlignment, (__Usual)oField.GUID, (__Usual)oField.DataType, (__Usual)oField.FieldNo, (__Usual)cGroupElementNo, (__Usual)cGroupNo, (__Usual)cFlagNo}), default(__Usual), (__Usual)new __Array(new __Usual[]{(__Usual)true, (__Usual)false, (__Usual)true, (__Usual)true, (__Usual)true, (__Usual)true, (__Usual)true, (__Usual)true, (__Usual)true, (__Usual)true, (__Usual)false, (__Usual)false, (__Usual)true, (__Usual)false, (__Usual)false, (__Usual)true, (__Usual)true, (__Usual)true, (__Usual)true, (__Usual)true, (__Usual)true, (__Usual)true, (__Usual)99, (__Usual)true, (__Usual)false, (__Usual)false, (__Usual)false, (__Usual)false}));
						if (!oQuery.Success)
						{
							oQuery.Close();
							lValue = false;
							return lValue;
						}

						oQuery.Close();
						oField.Undelete();
					}
				}
			}

			// Clears the change markers: OldType and OldGuiNum drive the warning in SaveFields,
			// and OriginalDataEnum is what GetAllFieldsWithDataEnumChanges looks for, so
			// afterwards neither reports this field.
			oField.HasChanged = false;
			oField.IsNew = false;
			oField.OriginalDataEnum = null;
			oField.OldType = "";
			oField.OldGuiNum = 0;
			return lValue;
		}

		public virtual bool UsePlacement
		{
			get
			{
				bool TempValue = lUsePlacement;
				return TempValue;
			}
		}

		/// <summary>
		/// Consumes rows from the forward-only field reader while lFieldReaderValid holds and the
		/// row's flag, group and element numbers equal this element's. The reader cannot be
		/// rewound, so field rows must arrive in the same order as the element rows or they are not
		/// attached where expected.
		/// </summary>
		private void _BuildFieldCache(GroupElementCache oGroupElementCache, NpgsqlDataReader oFieldReader)
		{
			FieldCache oFieldCache = null;
			string cFlagNo = "";
			string cGroupNo = "";
			string cGroupElementNo = "";
			string cFieldNo = "";
			string cDescription = "";
			string cType = "";
			string cDefaultChar = "";
			string cGuiChar = "";
			string cFieldLabel = "";
			__VOFloat nDefaultNum = null, nGuiNum = null;
			bool lDefaultLogic = false, lGuiLogic = false, lIsGui = false, lReadOnly = false;
			__Array oDataEnum = null;
			int nLabelShow = 0, nFieldPosition = 0, nWidth = 0, nHeight = 0, nDataType = 0;
			uint nOwnerAlignment = 0;
			string cGUID = "";
			System.String[] cDisabledBy = null;
			string cCalculateFunction = "";
			string cCalculateField = "";
			string cIfcPropertySet = "";
			string cIfcProperty = "";
			// Make sure that we still are looping within the correct ID's of flag, group and element
			cFlagNo = oGroupElementCache.Group.Flag.FlagNo;
			cGroupNo = oGroupElementCache.Group.GroupNo;
			cGroupElementNo = oGroupElementCache.GroupElementNo;
			while (lFieldReaderValid && ! (cFlagNo != Functions.FromDBToString(oFieldReader["flag_no"])) && ! (cGroupNo != Functions.FromDBToString(oFieldReader["group_no"])) && ! (cGroupElementNo != Functions.FromDBToString(oFieldReader["group_element_no"])))
			{
				cFieldNo = Functions.FromDBToString(oFieldReader["field_no"]);
				cDescription = Functions.FromDBToString(oFieldReader["description"]);
				cType = Functions.FromDBToString(oFieldReader["type"]);
				cDefaultChar = Functions.FromDBToString(oFieldReader["default_char"]);
				cGuiChar = Functions.FromDBToString(oFieldReader["gui_char"]);
				cFieldLabel = Functions.FromDBToString(oFieldReader["field_label"]);
				// data_enum may be a one- or two-dimensional text array; FromDbToVoArray handles
				// both.
				oDataEnum = this.FromDbToVoArray(oFieldReader["data_enum"]);
				// disabled_by arrives as a text array; NULL becomes an empty array, and each entry
				// is trimmed so UpdateDisableEnablePointers compares it exactly against key
				// numbers.
				if((oFieldReader["disabled_by"] == System.DBNull.Value))
				{
					cDisabledBy = new string[]{};
				}
				else
				{
					cDisabledBy = (System.String[])(oFieldReader["disabled_by"]);
					for (int nIndex = 1; nIndex <= cDisabledBy.Length; nIndex++)
					{
						cDisabledBy[nIndex - 1] = cDisabledBy[nIndex - 1].Trim();
					}
				}

				// default_num and gui_num pass through FromDBToInt before becoming floats, so only
				// their integer value is carried into the cache.
				nDefaultNum = (__VOFloat)Functions.FromDBToInt(oFieldReader["default_num"]);
				nGuiNum = (__VOFloat)Functions.FromDBToInt(oFieldReader["gui_num"]);
				lDefaultLogic = Functions.FromDBToLogic(oFieldReader["default_logic"]);
				lGuiLogic = Functions.FromDBToLogic(oFieldReader["gui_logic"]);
				lIsGui = Functions.FromDBToLogic(oFieldReader["is_gui"]);
				lReadOnly = Functions.FromDBToLogic(oFieldReader["read_only"]);
				nFieldPosition = Functions.FromDBToInt(oFieldReader["field_position"]);
				nLabelShow = Functions.FromDBToInt(oFieldReader["field_label_show"]);
				nDataType = Functions.FromDBToInt(oFieldReader["data_type"]);
				cCalculateFunction = Functions.FromDBToString(oFieldReader["calculate_func"]);
				cCalculateField = Functions.FromDBToString(oFieldReader["calculate_field"]);
				cIfcPropertySet = Functions.FromDBToString(oFieldReader["ifc_propertyset_name"]);
				cIfcProperty = Functions.FromDBToString(oFieldReader["ifc_property_name"]);
				nWidth = Functions.FromDBToInt(oFieldReader["width"]);
				nHeight = Functions.FromDBToInt(oFieldReader["height"]);
				nOwnerAlignment = Functions.FromDBToDword(oFieldReader["owner_alignment"]);
				cGUID = Functions.FromDBToString(oFieldReader["guid"]);
				oFieldCache = new FieldCache(oGroupElementCache, cFieldNo, cDescription, cType, (double)nDefaultNum, (__Usual)lDefaultLogic, cDefaultChar, oDataEnum, cDisabledBy, (double)nGuiNum, lGuiLogic, cGuiChar, lIsGui, lReadOnly, cFieldLabel, nFieldPosition, nLabelShow, "", cCalculateFunction, cCalculateField, cIfcPropertySet, cIfcProperty, nWidth, nHeight, nOwnerAlignment, cGUID, nDataType);
				RtFunctions.AAdd((__Array)oGroupElementCache.aFields, (__Usual)oFieldCache);
				// Apart from Build's first Read this is the only place the reader moves; the flag
				// then tells every loop level whether rows remain.
				lFieldReaderValid = oFieldReader.Read();
			}
		}


		/// <summary>
		/// Rewrites DisabledBy of copied fields so they point at the copied controlling field
		/// rather than the original. For each child row, DisabledBy supplies field, element and
		/// group numbers ([0], [1], [2]) and the row supplies the flag; the first id pair matching
		/// all four gives the new field, whose FieldNo, GroupElementNo and GroupNo replace
		/// DisabledBy. Returns true when any pointer changed.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[]{})]
		public virtual bool UpdateDisableEnablePointers(params __Usual[] a)
		{
			bool lValue = false;
			FieldCache oDependentfieldCache = null;
			FieldCache orgField = null;
			string cOrgFlagNo = "";
			string cOrgGroupNo = "";
			string cOrgGroupElementNo = "";
			string cOrgFieldNo = "";
			uint dwLen = 0, dwLen2 = 0;
			// Return if all of the arrays is empty.
			if ((! (RtFunctions.Empty(this.aEnableDisableChildrenElements))) && (! (RtFunctions.Empty(this.aEnableDisableIdPair))))
			{
				dwLen = RtFunctions.ALen(this.aEnableDisableChildrenElements);
				dwLen2 = RtFunctions.ALen(this.aEnableDisableIdPair);
				for (uint i = 1; i <= dwLen; i++)
				{
					// Column 0 of a child row is the field and column 1 its original flag number,
					// which DisabledBy itself does not hold because pointers only refer to fields
					// in the same flag.
					oDependentfieldCache = (FieldCache)Vulcan.__Usual.ToObject(this.aEnableDisableChildrenElements.__GetElement((int)(i - 1), 0));
					cOrgFlagNo = (string)this.aEnableDisableChildrenElements.__GetElement((int)(i - 1), 1);
					cOrgGroupNo = (string)oDependentfieldCache.DisabledBy[2];
					cOrgGroupElementNo = (string)oDependentfieldCache.DisabledBy[1];
					cOrgFieldNo = (string)oDependentfieldCache.DisabledBy[0];
					for (uint j = 1; j <= dwLen2; j++)
					{
						if (((this.aEnableDisableIdPair.__GetElement((int)(j - 1), 0) == (__Usual)cOrgFlagNo) && (this.aEnableDisableIdPair.__GetElement((int)(j - 1), 1) == (__Usual)cOrgGroupNo) && (this.aEnableDisableIdPair.__GetElement((int)(j - 1), 2) == (__Usual)cOrgGroupElementNo) && (this.aEnableDisableIdPair.__GetElement((int)(j - 1), 3) == (__Usual)cOrgFieldNo)))
						{
							orgField = (FieldCache)Vulcan.__Usual.ToObject(this.aEnableDisableIdPair.__GetElement((int)(j - 1), 4));
							// The new numbers come from orgField, so this must run after the first
							// save pass has inserted the copies and assigned their numbers, which
							// is where Save calls it.
							oDependentfieldCache.DisabledBy = new string[]{orgField.FieldNo, orgField.GroupElementNo, orgField.GroupNo};
							lValue = true;
							break;
						}
					}
				}

				this.aEnableDisableChildrenElements = new __Array(new __Usual[]{});
				this.aEnableDisableIdPair = new __Array(new __Usual[]{});
			}

			return lValue;
		}


		/// <summary>
		/// Top of the merge: creates the window, then for each flag row builds the flag and passes
		/// the shared group, element and field cursors down before advancing the flag cursor.
		/// </summary>
		private WindowCache _BuildTabWindowCache(SQLQuery oQueryFlag, SQLQuery oQueryGroup, SQLQuery oQueryGroupElement, NpgsqlDataReader oFieldReader, string cName, bool lDrawTabs)
		{
			WindowCache oWindowCache = null, retVal = null;
			FlagCache oFlagCache = null;
			string cFlagName = "", cFlagNo = "", cTemplate = "";
			int nFlagPosition = 0;
			oWindowCache = new WindowCache((__Usual)cName, (__Usual)lDrawTabs);
			while (! (oQueryFlag.EOF))
			{
				cFlagName = Functions.FromDBToString(oQueryFlag.FieldGetByName("name"));
				cFlagNo = Functions.FromDBToString(oQueryFlag.FieldGetByName("flag_no"));
				nFlagPosition = Functions.FromDBToInt(oQueryFlag.FieldGetByName("flag_position"));
				cTemplate = Functions.FromDBToString(oQueryFlag.FieldGetByName("flag_template"));
				oFlagCache = new FlagCache((__Usual)oWindowCache, (__Usual)cFlagName, (__Usual)cFlagNo, (__Usual)Functions.FromDBToLogic(oQueryFlag.FieldGetByName("enable")), (__Usual)nFlagPosition, (__Usual)cTemplate);
				if (this.lUsePlacement)
				{
					oFlagCache.Placement = Functions.FromDBToString(oQueryFlag.FieldGetByName("placement"));
				}

				// Resets the change mark after construction and placement assignment, so a freshly
				// loaded flag is not treated as changed by HasAnyChildrenChanged or _SaveFlag.
				oFlagCache.HasChanged = false;
				RtFunctions.AAdd((__Array)oWindowCache.aFlags, (__Usual)oFlagCache);
				this._BuildFlagCache(oFlagCache, oQueryGroup, oQueryGroupElement, oFieldReader);
				oQueryFlag.Skip(1);
			}

			retVal = oWindowCache;
			return retVal;
		}

		public virtual string GroupElementRelation
		{
			get
			{
				string TempValue = cGroupElementRel;
				return TempValue;
			}
		}

		/// <summary>
		/// Decides whether a stored node may be deleted. With no dependant tables it returns true.
		/// Otherwise it sums counts across all tables in one statement; a zero total returns true,
		/// else the user is asked, and on Yes the matching rows are deleted from each table holding
		/// any before returning true. A No answer or a failed query returns false.
		/// </summary>
		private bool _CheckDependant(string cFieldWhere, __Array aFieldParam)
		{
			bool retVal = true;
			SQLQuery oQuery = null;
			uint nNumberOf = 0, nLen = 0;
			string cSql = "";
			if (!(RtFunctions.Empty(this.aDataDependantTables)))
			{
				nLen = RtFunctions.ALen(this.aDataDependantTables);
				cSql = "SELECT 0";
				__Array paramArr = new __Array(new __Usual[]{});
				for (uint i = 1; i <= nLen; i++)
				{
					// Builds "SELECT 0 + (SELECT count(*) FROM t1 WHERE ...) + (...)", one
					// subquery per table, and repeats the key parameters once per table; with two
					// tables and "flag_no=?" the parameter list becomes [F, F].
					cSql = (string)((__Usual)cSql + (__Usual)" + (SELECT count(*) FROM " + this.aDataDependantTables.__GetElement((int)i - 1) + (__Usual)" WHERE " + (__Usual)cFieldWhere + (__Usual)" ) ");
					Functions.AAppend(paramArr, aFieldParam);
				}

				oQuery = new SQLQuery(this.oConnection, cSql, (__Array)paramArr, default(__Usual), (__Usual)false);
				if (!oQuery.Success)
				{
					oQuery.Close();
					retVal = false;
					return retVal;
				}

				// The single column holds the summed count across all tables.
				nNumberOf = (uint)oQuery.FieldGet(1);
				oQuery.Close();
				if (nNumberOf != 0)
				{
					Vulcan.VO.WarningBox oBox = null;
					oBox = new Vulcan.VO.WarningBox(__Usual._NIL, (__Usual)Language.Language.GetLang("LANG_WARNING"), (__Usual)Language.Language.GetLang("LANG_CONFIRM_DELETE_DYNAMIC_FIELD_2"));
					oBox.TYPE = (__Usual)BUTTONYESNO;
					if (oBox.Show() != (__Usual)IDYES)
					{
						retVal = false;
						return retVal;
					}

					// Each table is counted again on its own so only tables that actually hold
					// matching rows receive a DELETE.
					for (uint i = 1; i <= nLen; i++)
					{
						oQuery = new SQLQuery(this.oConnection, (string)((__Usual)"SELECT count(*) FROM " + this.aDataDependantTables.__GetElement((int)i - 1) + (__Usual)" WHERE " + (__Usual)cFieldWhere), (__Array)aFieldParam, default(__Usual), (__Usual)false);
						if (!oQuery.Success)
						{
							oQuery.Close();
							retVal = false;
							return retVal;
						}

						nNumberOf = (uint)oQuery.FieldGet(1);
						oQuery.Close();
						if (nNumberOf != 0)
						{
							oQuery = new SQLQuery(this.oConnection, (string)((__Usual)"DELETE FROM " + this.aDataDependantTables.__GetElement((int)i - 1) + (__Usual)" WHERE " + (__Usual)cFieldWhere), (__Array)aFieldParam, default(__Usual), (__Usual)false);
							if (!oQuery.Success)
							{
								oQuery.Close();
								retVal = false;
								return retVal;
							}

							oQuery.Close();
						}
					}
				}
			}

			return retVal;
		}


		/// <summary>
		/// Queues a value change for dependant data of a field; nothing touches the database until
		/// Save, which deletes rows carrying the old value when the new value is empty and renames
		/// them otherwise.
		/// </summary>
		public virtual void AddDependant(FieldCache oFieldCache, string cOldValue, string cNewValue)
		{
			if (oDependantObjects == null)
			{
				oDependantObjects = new System.Collections.ArrayList();
			}

			oDependantObjects.Add(new DependantObject(oFieldCache, cOldValue, cNewValue));
		}

		/// <summary>
		/// Converts a PostgreSQL text array value into a runtime array: NULL gives an empty array,
		/// a one-dimensional array its trimmed strings, and a two-dimensional array one trimmed
		/// [first, second] pair per row with further columns ignored; {{a,1},{b,2}} becomes
		/// [[a,1],[b,2]]. Values of any other type also give an empty array.
		/// </summary>
		private __Array FromDbToVoArray(object value)
		{
			__Array retVal = new __Array(new __Usual[]{});
			if (value == System.DBNull.Value)
			{
				retVal = new __Array(new __Usual[]{});
			}
			else
			{
				if (value.GetType() == typeof(string[]))
				{
					System.String[] str_values = null;
					str_values = (System.String[])(value);
					for (int i = 1; i <= str_values.Length; i++)
					{
						RtFunctions.AAdd(retVal, (__Usual)str_values[i - 1].Trim());
					}
				}
				else
				{
					if (value.GetType() == typeof(string[,]))
					{
						System.String[,] str_values = null;
						str_values = (System.String[,])(value);
						for (int i = 1; i <= str_values.GetLength(0); i++)
						{
							RtFunctions.AAdd(retVal, (__Usual)new __Array(new __Usual[]{(__Usual)str_values[i - 1, 0].Trim(), (__Usual)str_values[i - 1, 1].Trim()}));
						}
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// Reports whether any dependant table holds rows for this field's four keys, using one
		/// summed count as _CheckDependant does. Returns false when no tables are configured, when
		/// the query fails or when the total is zero; it never prompts or deletes.
		/// </summary>
		public virtual bool IsDependant(FieldCache oFieldCache, cSQLConnection oConnection)
		{
			int nLen = 0;
			bool ok = true, isDependant = false;
			string cSql = "";
			if (RtFunctions.Empty(this.aDataDependantTables))
			{
				// No tables to check
				ok = false;
			}
			else
			{
				nLen = (int)RtFunctions.ALen(this.aDataDependantTables);
				__Array paramArr = new __Array(new __Usual[]{(__Usual)oFieldCache.FlagNo, (__Usual)oFieldCache.GroupNo, (__Usual)oFieldCache.GroupElementNo, (__Usual)oFieldCache.FieldNo});
				__Array combinedParams = new __Array(new __Usual[]{});
				cSql = "SELECT 0";
				for (int i = 1; i <= nLen; i++)
				{
					cSql = (string)((__Usual)cSql + (__Usual)" + (SELECT count(*) FROM " + this.aDataDependantTables.__GetElement(i - 1) + (__Usual)" WHERE flag_no=? AND group_no=? AND group_element_no=? AND field_no=?) ");
					Functions.AAppend(combinedParams, paramArr);
				}

				SQLQuery oQuery = new SQLQuery(oConnection, cSql, (__Array)combinedParams, default(__Usual), (__Usual)false);
				if (!oQuery.Success)
				{
					oQuery.Close();
					ok = false;
				}
				else
				{
					int nDataDependantCount = (int)oQuery.FieldGet(1);
					oQuery.Close();
					isDependant = nDataDependantCount > 0;
				}
			}

			return ok && isDependant;
		}

		/// <summary>
		/// Removes from each dependant table the rows for this field whose text_data equals the old
		/// value; a failed statement skips that table and the loop continues, and nothing is
		/// reported to the caller.
		/// </summary>
		private void DeleteDependant(FieldCache oFieldCache, string cOldValue, cSQLConnection oConnection)
		{
			int nLen = 0;
			string cSql = "";
			if (RtFunctions.Empty(this.aDataDependantTables))
			{
				// No tables to check
				return;
			}

			nLen = (int)RtFunctions.ALen(this.aDataDependantTables);
			// Parameter order follows the WHERE clause: text_data first, then flag, group, element
			// and field numbers.
			__Array paramArr = new __Array(new __Usual[]{(__Usual)cOldValue, (__Usual)oFieldCache.FlagNo, (__Usual)oFieldCache.GroupNo, (__Usual)oFieldCache.GroupElementNo, (__Usual)oFieldCache.FieldNo});
			for (int i = 1; i <= nLen; i++)
			{
				cSql = (string)((__Usual)"DELETE FROM " + this.aDataDependantTables.__GetElement(i - 1) + (__Usual)" WHERE text_data=? AND flag_no=? AND group_no=? AND group_element_no=? AND field_no=?");
				SQLQuery oQuery = new SQLQuery(oConnection, cSql, (__Array)paramArr, default(__Usual), (__Usual)false);
				if (!oQuery.Success)
				{
					oQuery.Close();
					continue;
				}

				oQuery.Close();
			}
		}

		/// <summary>
		/// Renames text_data from the old to the new value for this field's rows in each dependant
		/// table; a failed statement skips that table without reporting.
		/// </summary>
		private void UpdateDependant(FieldCache oFieldCache, string cOldValue, string cNewValue, cSQLConnection oConnection)
		{
			int nLen = 0;
			string cSql = "";
			if (RtFunctions.Empty(this.aDataDependantTables))
			{
				// No tables to check
				return;
			}

			nLen = (int)RtFunctions.ALen(this.aDataDependantTables);
			// The new value fills SET text_data=? and the old value and four keys fill the WHERE
			// clause, in that order.
			__Array paramArr = new __Array(new __Usual[]{(__Usual)cNewValue, (__Usual)cOldValue, (__Usual)oFieldCache.FlagNo, (__Usual)oFieldCache.GroupNo, (__Usual)oFieldCache.GroupElementNo, (__Usual)oFieldCache.FieldNo});
			for (int i = 1; i <= nLen; i++)
			{
				cSql = (string)((__Usual)"UPDATE " + this.aDataDependantTables.__GetElement(i - 1) + (__Usual)" SET text_data=? WHERE text_data=? AND flag_no=? AND group_no=? AND group_element_no=? AND field_no=?");
				SQLQuery oQuery = new SQLQuery(oConnection, cSql, (__Array)paramArr, default(__Usual), (__Usual)false);
				if (!oQuery.Success)
				{
					continue;
				}

				oQuery.Close();
			}
		}

		/// <summary>
		/// Saves one flag, then every group in every column, then compacts the columns. A deleted
		/// flag returns right after its own delete, or after the user keeps it, so its groups are
		/// not visited here. Returns false as soon as the flag or any group fails.
		/// </summary>
		private bool _SaveFlag(FlagCache oFlag)
		{
			bool lValue = true;
			SQLQuery oQuery = null;
			__Array aParams = new __Array(new __Usual[]{});
			__Array aDataTypeArray = new __Array(new __Usual[]{});
			if (oFlag.IsNew && ! (oFlag.IsDeleted))
			{
				// Parameters follow cInsertFlag's columns: name, template, position, plus
				// placement when lUsePlacement; the type array grows in step so both keep the same
				// length.
				aParams = new __Array(new __Usual[]{(__Usual)oFlag.Name, (__Usual)oFlag.Template, (__Usual)oFlag.Position});
				aDataTypeArray = new __Array(new __Usual[]{true, true, false});
				if (this.lUsePlacement)
				{
					RtFunctions.AAdd(aParams, oFlag.Placement);
					if (this.lPlacementNotNull)
					{
						RtFunctions.AAdd(aDataTypeArray, 99);
					}
					else
					{
						RtFunctions.AAdd(aDataTypeArray, true);
					}
				}

				oQuery = new SQLQuery(this.oConnection, this.cInsertFlag, (__Array)aParams, default(__Usual), (__Usual)aDataTypeArray);
				if (!oQuery.Success)
				{
					oQuery.Close();
					lValue = false;
					return lValue;
				}

				oQuery.Close();
				// The read-back takes MAX(flag_no) over the whole table; since the insert numbers
				// a flag as the existing maximum plus one, or 10 for an empty table, the fresh
				// flag is the maximum.
				oQuery = new SQLQuery(this.oConnection, this.cLastFlag, new __Array(new __Usual[]{}), default(__Usual), (__Usual)true);
				if (!oQuery.Success)
				{
					oQuery.Close();
					lValue = false;
					return lValue;
				}

				oFlag.FlagNo = Functions.FromDBToString(oQuery.FieldGetByName("flag_no"));
				oQuery.Close();
				oFlag.Undelete();
			}
			else
			{
				if (oFlag.IsDeleted)
				{
					if (!(oFlag.IsNew))
					{
						if (!(this._CheckDependant("flag_no=?", new __Array(new __Usual[]{(__Usual)oFlag.FlagNo}))))
						{
							oFlag.Undelete();
							return true;
						}

						oQuery = new SQLQuery(this.oConnection, this.cDeleteFlag, new __Array(new __Usual[]{(__Usual)oFlag.FlagNo}), default(__Usual), (__Usual)false);
						if (!oQuery.Success)
						{
							oQuery.Close();
							lValue = false;
							return lValue;
						}

						oQuery.Close();
					}

					return true;
				}
				else
				{
					if (oFlag.HasChanged)
					{
						aParams = new __Array(new __Usual[]{(__Usual)oFlag.Name, (__Usual)oFlag.Template, (__Usual)oFlag.Position});
						aDataTypeArray = new __Array(new __Usual[]{true, true, false});
						if (this.lUsePlacement)
						{
							RtFunctions.AAdd(aParams, oFlag.Placement);
							if (this.lPlacementNotNull)
							{
								RtFunctions.AAdd(aDataTypeArray, 99);
							}
							else
							{
								RtFunctions.AAdd(aDataTypeArray, true);
							}
						}

						// The key goes last to fill the WHERE flag_no=? placeholder after all SET
						// values.
						RtFunctions.AAdd(aParams, (__Usual)oFlag.FlagNo);
						RtFunctions.AAdd(aDataTypeArray, false);
						oQuery = new SQLQuery(this.oConnection, this.cUpdateFlag, (__Array)aParams, default(__Usual), (__Usual)aDataTypeArray);
						if (!oQuery.Success)
						{
							oQuery.Close();
							lValue = false;
							return lValue;
						}

						oQuery.Close();
						oFlag.Undelete();
					}
				}
			}

			oFlag.HasChanged = false;
			oFlag.IsNew = false;
			__Array aFlagColumn;
			// All columns are saved before compaction so deleted groups have their DELETE run
			// before they are dropped from the tree.
			for (uint i = 1; i <= RtFunctions.ALen(oFlag.aColumns); i++)
			{
				aFlagColumn = (__Array)oFlag.aColumns.__GetElement((int)i - 1);
				for (uint j = 1; j <= RtFunctions.ALen(aFlagColumn); j++)
				{
					GroupCache oGroup = null;
					oGroup = (GroupCache)Vulcan.__Usual.ToObject(aFlagColumn.__GetElement((int)j - 1));
					if (!(this._SaveGroup(oGroup)))
					{
						lValue = false;
						return lValue;
					}
				}
			}

			// Clear possible empty arrays that are a leftover from the clipper transition
			__Array aNewColumn = null;
			// Example: columns [[g1 deleted], [g2, g3]] become [[g2, g3]]; columns that end up
			// empty are dropped entirely.
			__Array aNewFlagColumns = new __Array(new __Usual[]{});
			for (uint i = 1; i <= RtFunctions.ALen(oFlag.aColumns); i++)
			{
				aNewColumn = new __Array(new __Usual[]{});
				aFlagColumn = (__Array)oFlag.aColumns.__GetElement((int)i - 1);
				for (uint j = 1; j <= RtFunctions.ALen(aFlagColumn); j++)
				{
					GroupCache oGroup = null;
					oGroup = (GroupCache)Vulcan.__Usual.ToObject(aFlagColumn.__GetElement((int)j - 1));
					if (!(oGroup.IsDeleted))
					{
						RtFunctions.AAdd(aNewColumn, (__Usual)oGroup);
					}
				}

				if (!(RtFunctions.Empty(aNewColumn)))
				{
					RtFunctions.AAdd(aNewFlagColumns, (__Usual)aNewColumn);
				}
			}

			// If every group was removed the flag keeps one empty column, the same shape a load
			// gives a flag without groups.
			if (RtFunctions.Empty(aNewFlagColumns))
			{
				RtFunctions.AAdd(aNewFlagColumns, (__Usual)new __Array(new __Usual[]{}));
			}

			oFlag.aColumns = aNewFlagColumns;
			return lValue;
		}

		/// <summary>
		/// Handles one element's state as _SaveField does for a field, then saves its fields
		/// through SaveFields and keeps only those not deleted. A deleted element returns before
		/// its fields are visited; any failure returns false.
		/// </summary>
		private bool _SaveGroupElement(GroupElementCache oGE)
		{
			bool lValue = true;
			SQLQuery oQuery = null;
			string cFlagNo = "";
			string cGroupNo = "";
			__Array aFieldColumn = null;
			__Array aNewFields = new __Array(new __Usual[]{});
			__Array aParams = null;
			__Array aDataTypeArray = null;
			cFlagNo = oGE.Group.Flag.FlagNo;
			cGroupNo = oGE.Group.GroupNo;
			if (oGE.IsNew && ! oGE.IsDeleted)
			{
				// The numbering subquery needs the group and flag numbers and the same two values
				// fill the key columns, hence the repetition; element_type is appended as "I" or
				// "T" only when the table has that column.
				aParams = new __Array(new __Usual[]{(__Usual)cGroupNo, (__Usual)cFlagNo, (__Usual)cGroupNo, (__Usual)cFlagNo, (__Usual)oGE.Label, (__Usual)oGE.HelpText, (__Usual)oGE.Template, (__Usual)oGE.Position, (__Usual)oGE.OwnerAlignment});
				aDataTypeArray = new __Array(new __Usual[]{false, false, false, false, true, true, true, false, true});
				if (this.lContainsElementType)
				{
					RtFunctions.AAdd(aParams, (__Usual)(oGE.ElementType == ElementType.Instance_Only? "I" : "T"));
					RtFunctions.AAdd(aDataTypeArray, false);
				}

				oQuery = new SQLQuery(this.oConnection, this.cInsertGroupElement, (__Array)aParams, default(__Usual), (__Usual)aDataTypeArray);
				if (!oQuery.Success)
				{
					oQuery.Close();
					lValue = false;
					return lValue;
				}

				oQuery.Close();
				// Reads back MAX(group_element_no) within the group and flag as the number the
				// insert assigned.
				oQuery = new SQLQuery(this.oConnection, this.cLastGroupElement, new __Array(new __Usual[]{(__Usual)cGroupNo, (__Usual)cFlagNo}), default(__Usual), (__Usual)false);
				if (!oQuery.Success)
				{
					oQuery.Close();
					lValue = false;
					return lValue;
				}

				oGE.GroupElementNo = oQuery.FieldGetStringByName("group_element_no");
				oQuery.Close();
				oGE.Undelete();
			}
			else
			{
				if (oGE.IsDeleted)
				{
					if (!(oGE.IsNew))
					{
						if (!(this._CheckDependant("flag_no=? AND group_no=? AND group_element_no=?", new __Array(new __Usual[]{(__Usual)cFlagNo, (__Usual)cGroupNo, (__Usual)oGE.GroupElementNo}))))
						{
							oGE.Undelete();
							return true;
						}

						oQuery = new SQLQuery(this.oConnection, this.cDeleteGroupElement, new __Array(new __Usual[]{(__Usual)oGE.GroupElementNo, (__Usual)cGroupNo, (__Usual)cFlagNo}), (__Usual)false);
						if (!oQuery.Success)
						{
							oQuery.Close();
							lValue = false;
							return lValue;
						}

						oQuery.Close();
					}

					return true;
				}
				else
				{
					if (oGE.HasChanged)
					{
						if (this.lContainsElementType)
						{
							// With element_type the SET list gains one value before the three
							// WHERE keys, so both the parameter and type arrays grow from eight to
							// nine entries.
							aParams = new __Array(new __Usual[]{(__Usual)oGE.Label, (__Usual)oGE.HelpText, (__Usual)oGE.Template, (__Usual)oGE.Position, (__Usual)oGE.OwnerAlignment, (__Usual)(oGE.ElementType == ElementType.Instance_Only? "I" : "T"), (__Usual)oGE.GroupElementNo, (__Usual)cGroupNo, (__Usual)cFlagNo});
							aDataTypeArray = new __Array(new __Usual[]{true, true, true, false, true, false, false, false, false});
						}
						else
						{
							aParams = new __Array(new __Usual[]{(__Usual)oGE.Label, (__Usual)oGE.HelpText, (__Usual)oGE.Template, (__Usual)oGE.Position, (__Usual)oGE.OwnerAlignment, (__Usual)oGE.GroupElementNo, (__Usual)cGroupNo, (__Usual)cFlagNo});
							aDataTypeArray = new __Array(new __Usual[]{true, true, true, false, true, false, false, false});
						}

						oQuery = new SQLQuery(this.oConnection, this.cUpdateGroupElement, (__Array)aParams, (__Usual)aDataTypeArray);
						if (!oQuery.Success)
						{
							oQuery.Close();
							lValue = false;
							return lValue;
						}

						oQuery.Close();
						oGE.Undelete();
					}
				}
			}

			oGE.HasChanged = false;
			oGE.IsNew = false;
			aFieldColumn = oGE.Fields;
			if (RtFunctions.ALen(aFieldColumn) != 0)
			{
				// SaveFields starts its pass count at 1; fields waiting on an unsaved calculate
				// reference are retried there.
				if (!(this.SaveFields(aFieldColumn, 1)))
				{
					lValue = false;
					return lValue;
				}
			}

			// Re-read after SaveFields so the filter runs over the array just saved, whose deleted
			// fields have already had their DELETE statements run.
			aFieldColumn = oGE.Fields;
			for (uint i = 1; i <= RtFunctions.ALen(aFieldColumn); i++)
			{
				FieldCache oField = null;
				oField = (FieldCache)Vulcan.__Usual.ToObject(aFieldColumn.__GetElement((int)i - 1));
				if (!(oField.IsDeleted))
				{
					RtFunctions.AAdd(aNewFields, (__Usual)oField);
				}
			}

			oGE.aFields = aNewFields;
			return lValue;
		}

		/// <summary>
		/// Saves one group and then each of its elements, then rebuilds aElements without empty or
		/// deleted entries. A deleted group returns before its elements are visited, as with flags;
		/// any failure returns false.
		/// </summary>
		private bool _SaveGroup(GroupCache oGroup)
		{
			bool lValue = true;
			SQLQuery oQuery = null;
			string cFlagNo = "";
			__Array aFieldColumn = null;
			__Array aNewGroupElements = new __Array(new __Usual[]{});
			// An empty group entry is printed with QOut and treated as success.
			if (RtFunctions.Empty((__Usual)oGroup))
			{
				RtFunctions.QOut("DynamicCacheManager:SaveGroup() Empty group?? should not happend.");
				return true;
			}

			cFlagNo = oGroup.Flag.FlagNo;
			if (oGroup.IsNew && ! (oGroup.IsDeleted))
			{
				// cFlagNo appears twice: once for the Max(group_no) numbering subquery and once
				// for the flag_no column.
				oQuery = new SQLQuery(this.oConnection, this.cInsertGroup, new __Array(new __Usual[]{(__Usual)cFlagNo, (__Usual)cFlagNo, (__Usual)oGroup.Label, (__Usual)oGroup.HelpText, (__Usual)oGroup.PosRow, (__Usual)oGroup.PosColumn, (__Usual)oGroup.Frame, (__Usual)oGroup.Template}), default(__Usual), (__Usual)new __Array(new __Usual[]{false, false, true, true, false, false, false, true}));
				if (!oQuery.Success)
				{
					oQuery.Close();
					lValue = false;
					return lValue;
				}

				oQuery.Close();
				oQuery = new SQLQuery(this.oConnection, this.cLastGroup, new __Array(new __Usual[]{(__Usual)cFlagNo}), default(__Usual), (__Usual)false);
				if (!oQuery.Success)
				{
					oQuery.Close();
					lValue = false;
					return lValue;
				}

				// Reads back MAX(group_no) within the flag as the number the insert assigned.
				oGroup.GroupNo = Functions.FromDBToString(oQuery.FieldGetByName("group_no"));
				oQuery.Close();
				oGroup.Undelete();
			}
			else
			{
				if (oGroup.IsDeleted)
				{
					if (!(oGroup.IsNew))
					{
						if (!(this._CheckDependant("flag_no=? AND group_no=?", new __Array(new __Usual[]{(__Usual)cFlagNo, (__Usual)oGroup.GroupNo}))))
						{
							oGroup.Undelete();
							return true;
						}

						oQuery = new SQLQuery(this.oConnection, this.cDeleteGroup, new __Array(new __Usual[]{(__Usual)oGroup.GroupNo, (__Usual)cFlagNo}), default(__Usual), (__Usual)false);
						if (!oQuery.Success)
						{
							oQuery.Close();
							lValue = false;
							return lValue;
						}

						oQuery.Close();
					}

					return true;
				}
				else
				{
					if (oGroup.HasChanged)
					{
						oQuery = new SQLQuery(this.oConnection, this.cUpdateGroup, new __Array(new __Usual[]{(__Usual)oGroup.Label, (__Usual)oGroup.HelpText, (__Usual)oGroup.PosRow, (__Usual)oGroup.PosColumn, (__Usual)oGroup.Frame, (__Usual)oGroup.Template, (__Usual)oGroup.GroupNo, (__Usual)cFlagNo}), default(__Usual), (__Usual)new __Array(new __Usual[]{true, true, false, false, false, true, false, false}));
						if (!oQuery.Success)
						{
							oQuery.Close();
							lValue = false;
							return lValue;
						}

						oQuery.Close();
						oGroup.Undelete();
					}
				}
			}

			oGroup.HasChanged = false;
			oGroup.IsNew = false;
			aFieldColumn = oGroup.Elements;
			for (uint i = 1; i <= RtFunctions.ALen(aFieldColumn); i++)
			{
				GroupElementCache oGE = null;
				oGE = (GroupElementCache)Vulcan.__Usual.ToObject(aFieldColumn.__GetElement((int)i - 1));
				if (!(this._SaveGroupElement(oGE)))
				{
					lValue = false;
					return lValue;
				}
			}

			aFieldColumn = oGroup.Elements;
			for (uint i = 1; i <= RtFunctions.ALen(aFieldColumn); i++)
			{
				GroupElementCache oGE = null;
				oGE = (GroupElementCache)Vulcan.__Usual.ToObject(aFieldColumn.__GetElement((int)i - 1));
				// Entries are checked for emptiness as well as deletion before being kept.
				if (!(RtFunctions.Empty((__Usual)oGE)))
				{
					if (!(oGE.IsDeleted))
					{
						RtFunctions.AAdd(aNewGroupElements, (__Usual)oGE);
					}
				}
			}

			oGroup.aElements = aNewGroupElements;
			return lValue;
		}

		/// <summary>
		/// Saves a list of fields in order, deferring any field whose CopiedCalculateFieldRef still
		/// points at a new field, because its CalculateField needs that field's number, which
		/// exists only after insert. Deferred fields are retried recursively with nNumberOfTries
		/// raised by one; a target later in the list is saved on pass 1, so its referrer succeeds
		/// on pass 2.
		/// </summary>
		private bool SaveFields(__Array aFields, int nNumberOfTries)
		{
			bool lValue = true;
			uint nFieldColumnLen = 0;
			FieldCache oField = null;
			__Array aMissingCalculateDynGUI = new __Array(new __Usual[]{});
			nFieldColumnLen = RtFunctions.ALen(aFields);
			for (int nCount = 1; nCount <= nFieldColumnLen; nCount++)
			{
				oField = (FieldCache)Vulcan.__Usual.ToObject(aFields.__GetElement(nCount - 1));
				if (!(RtFunctions.Empty((__Usual)oField.CopiedCalculateFieldRef)))
				{
					// If the field is set as new and it has a copied field
					if (oField.CopiedCalculateFieldRef.IsNew)
					{
						RtFunctions.AAdd(aMissingCalculateDynGUI, (__Usual)oField);
						continue;
					}

					// Copies the now-known number and drops the reference so a later save does not
					// resolve it again.
					oField.CalculateField = oField.CopiedCalculateFieldRef.FieldNo;
					oField.CopiedCalculateFieldRef = null;
				}

				// We want to double check in order to be able to show proper warning.
				// It is possible that the user has not enterend all of the essential information before saving,
				// something that we cannot fully secure before the user attemtps to save.
				if (!(RtFunctions.Empty((__Usual)oField.OldType)) || (!(RtFunctions.Empty((__Usual)oField.OldGuiNum)) && (oField.Type == "R") && (oField.GuiNum < 6 && oField.OldGuiNum >= 6)))
				{
					// The warning appears when OldType is set, or for a type "R" field whose
					// GuiNum drops from 6 or more to below 6, e.g. OldGuiNum 8 and GuiNum 4;
					// answering No aborts the whole save with false before this field is written.
					if (!(Functions.YesNoWarningBox(Language.Language.GetLang("LANG_WARNING"), string.Format("{0}: {1}{2}{2}{3}", Language.Language.GetLang("LANG_FIELD"), oField.FieldGroupFlagName, System.Environment.NewLine, Language.Language.GetLang("LAMG_POSSIBLE_LOSSS_OF_DYNGUI_DATA")), (Vulcan.VO.Window)null)))
					{
						lValue = false;
						return lValue;
					}
				}

				if (!(this._SaveField(oField)))
				{
					lValue = false;
					return lValue;
				}
			}

			// IF require saving of another field first.
			if (RtFunctions.ALen(aMissingCalculateDynGUI) > 0)
			{
				// Limits the work to three passes; fields still deferred on the third pass make
				// the result false.
				if (nNumberOfTries == 3)
				{
					lValue = false;
				}
				else
				{
					nNumberOfTries = nNumberOfTries + 1;
					lValue = this.SaveFields(aMissingCalculateDynGUI, nNumberOfTries);
				}
			}
			else
			{
				lValue = true;
			}

			return lValue;
		}

		/// <summary>
		/// Records a copied field whose DisabledBy still holds original key numbers, with the
		/// original flag number; UpdateDisableEnablePointers consumes and clears these during Save.
		/// </summary>
		public virtual void AddEnableDisableElement(string cOrgFlagNo, FieldCache oNewField)
		{
			if (RtFunctions.Empty(this.aEnableDisableChildrenElements))
			{
				this.aEnableDisableChildrenElements = new __Array(new __Usual[]{});
			}

			RtFunctions.AAdd(this.aEnableDisableChildrenElements, (__Usual)new __Array(new __Usual[]{(__Usual)oNewField, (__Usual)cOrgFlagNo}));
		}

		/// <summary>
		/// Records that the field with this original four-part key was copied as oNewField, so
		/// UpdateDisableEnablePointers can redirect pointers to it.
		/// </summary>
		public virtual void AddEnableDisableIdPair(string cOrgFlagNo, string cOrgGroupNo, string cOrgGroupElementNo, string cOrgFieldNo, FieldCache oNewField)
		{
			if (RtFunctions.Empty(this.aEnableDisableIdPair))
			{
				this.aEnableDisableIdPair = new __Array(new __Usual[]{});
			}

			RtFunctions.AAdd(this.aEnableDisableIdPair, (__Usual)new __Array(new __Usual[]{(__Usual)cOrgFlagNo, (__Usual)cOrgGroupNo, (__Usual)cOrgGroupElementNo, (__Usual)cOrgFieldNo, (__Usual)oNewField}));
		}

		/// <summary>
		/// Loads the whole tree: the three SQLQuery result sets and the field reader stay open
		/// together while _BuildTabWindowCache walks them, and are closed afterwards. A failed
		/// query throws ApplicationException wrapping the underlying error.
		/// </summary>
		public virtual WindowCache Build(cSQLConnection oConnection)
		{
			WindowCache oWindowCache = null;
			SQLQuery oQueryFlag = null, oQueryGroup = null, oQueryGroupElement = null;
			NpgsqlCommand oFieldReaderCommand = null;
			NpgsqlDataReader oFieldReaderResult = null;
			// ==========================================
			// Build query to select all the flags
			oQueryFlag = new SQLQuery(oConnection, this.cQueryFlag, new __Array(new __Usual[]{}));
			if (!oQueryFlag.Success)
			{
				throw new System.ApplicationException("Failed to retrieve flags for dynamic gui from db", (System.Exception)oQueryFlag.Error);
			}

			// ==========================================
			// build the query str for groups.
			oQueryGroup = new SQLQuery(oConnection, this.cQueryGroup, new __Array(new __Usual[]{}));
			if (!oQueryGroup.Success)
			{
				throw new System.ApplicationException("Failed to retrieve groups for dynamic gui from db", (System.Exception)oQueryGroup.Error);
			}

			// ==========================================
			// build the query str for group elements.
			oQueryGroupElement = new SQLQuery(oConnection, this.cQueryGroupElement, new __Array(new __Usual[]{}));
			if (!oQueryGroupElement.Success)
			{
				throw new System.ApplicationException("Failed to retrieve group element data for dynamic gui from db", (System.Exception)oQueryGroupElement.Error);
			}

			// Fields are streamed through a plain Npgsql command on the underlying connection; its
			// exceptions are caught and rewrapped like the other failures.
			oFieldReaderCommand = oConnection.Connection.CreateCommand();
			oFieldReaderCommand.CommandText = this.cQueryField;
			try
			{
				oFieldReaderResult = oFieldReaderCommand.ExecuteReader();
			}
			catch (System.Exception e)
			{
				throw new System.ApplicationException("Failed to retrieve field data for dynamic gui from db", e);
			}

			// The first Read positions the reader before any builder runs; an empty field result
			// leaves lFieldReaderValid false, so no element receives fields.
			lFieldReaderValid = oFieldReaderResult.Read();
			oWindowCache = this._BuildTabWindowCache(oQueryFlag, oQueryGroup, oQueryGroupElement, oFieldReaderResult, cName, lDrawTab);
			oQueryFlag.Close();
			oQueryGroup.Close();
			oQueryGroupElement.Close();
			oFieldReaderResult.Close();
			return oWindowCache;
		}

		public virtual string FieldRelation
		{
			get
			{
				string TempValue = cFieldRel;
				return TempValue;
			}
		}

		public virtual string FlagRelation
		{
			get
			{
				string TempValue = cFlagRel;
				return TempValue;
			}
		}

		public virtual string GroupRelation
		{
			get
			{
				string TempValue = cGroupRel;
				return TempValue;
			}
		}


		/// <summary>
		/// Walks flags, groups, elements and fields and returns every field whose OriginalDataEnum
		/// is set. _SaveField clears OriginalDataEnum on each field it keeps, so this must be
		/// called before Save to see pending enumeration changes.
		/// </summary>
		public virtual __Array GetAllFieldsWithDataEnumChanges(WindowCache oWindowCache)
		{
			__Array retVal = new __Array(new __Usual[]{});
			__Array aFlagColumns = null, aGroupColumns = null, aElementColumns = null, aFieldColumns = null;
			aFlagColumns = oWindowCache.Flags;
			for (int i = 1; i <= RtFunctions.ALen(aFlagColumns); i++)
			{
				FlagCache oFlag = null;
				oFlag = (FlagCache)Vulcan.__Usual.ToObject(aFlagColumns.__GetElement(i - 1));
				aGroupColumns = oFlag.Groups;
				for (int j = 1; j <= RtFunctions.ALen(aGroupColumns); j++)
				{
					GroupCache oGroup = null;
					oGroup = (GroupCache)Vulcan.__Usual.ToObject(aGroupColumns.__GetElement(j - 1));
					aElementColumns = oGroup.Elements;
					for (int k = 1; k <= RtFunctions.ALen(aElementColumns); k++)
					{
						GroupElementCache oElement = null;
						oElement = (GroupElementCache)Vulcan.__Usual.ToObject(aElementColumns.__GetElement(k - 1));
						aFieldColumns = oElement.Fields;
						for (int l = 1; l <= RtFunctions.ALen(aFieldColumns); l++)
						{
							FieldCache oField = null;
							oField = (FieldCache)Vulcan.__Usual.ToObject(aFieldColumns.__GetElement(l - 1));
							if (!(RtFunctions.Empty((__Usual)oField.OriginalDataEnum)))
							{
								retVal.Add((__Usual)oField);
							}
						}
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// Sets the shared connection, regenerates all statements, saves every flag, drops deleted
		/// flags from the window, runs a second full flag pass if UpdateDisableEnablePointers
		/// rewrote any pointer, and finally applies queued dependant value changes. Returns false
		/// as soon as a flag save fails, leaving later flags and the dependant queue untouched.
		/// </summary>
		public virtual bool Save(WindowCache oWindowCache, cSQLConnection oConnection)
		{
			bool lValue = true;
			__Array aFieldColumn = null, aNewFlags = new __Array(new __Usual[]{});
			this.oConnection = oConnection;
			// ==========================================
			// Create all of the connection strings with correct table id : group_no
			this.cInsertFlag = "INSERT INTO " + this.cFlagRel + " (flag_no, name, flag_template, flag_position" + (lUsePlacement? ", placement" : "") + ") VALUES ((SELECT COALESCE((SELECT Max(flag_no)::integer+1 FROM " + this.cFlagRel + "), '10')), ?, ?, ?" + (lUsePlacement? ",?" : "") + ")";
			this.cUpdateFlag = "UPDATE " + this.cFlagRel + " SET name=?, flag_template=?, flag_position=?" + (lUsePlacement? ", placement=?" : "") + " WHERE flag_no=?";
			this.cDeleteFlag = "DELETE FROM " + this.cFlagRel + " WHERE flag_no=?";
			this.cInsertGroup = "INSERT INTO " + this.cGroupRel + " (group_no, flag_no, group_label, group_help_text, pos_row, pos_column, frame, group_template) " + "VALUES ((SELECT COALESCE((SELECT max(group_no)::integer+1 FROM " + this.cGroupRel + " WHERE flag_no=?), '10')), ?, ?, ?,?,?,?,?)";
			this.cUpdateGroup = "UPDATE " + this.cGroupRel + " SET group_label=?, group_help_text=?, pos_row=?, pos_column=?, frame=?, group_template=? WHERE group_no=? AND flag_no=?";
			this.cDeleteGroup = "DELETE FROM " + this.cGroupRel + " WHERE group_no=? AND flag_no=?";
			if (this.lContainsElementType)
			{
				this.cInsertGroupElement = "INSERT INTO " + this.cGroupElementRel + " (group_element_no, group_no, flag_no, group_element_label, group_element_help_text, group_element_template, group_element_position, label_owner_alignment, element_type) " + "VALUES ((" + "SELECT COALESCE((SELECT Max(group_element_no)::integer+1 FROM " + this.cGroupElementRel + " WHERE group_no=? AND flag_no=?), '10')" + "), ?, ?, ?, ?, ?, ?, ?, ?)";
				this.cUpdateGroupElement = "UPDATE " + this.cGroupElementRel + " SET group_element_label=?, group_element_help_text=?, group_element_template=?, group_element_position=?, label_owner_alignment=?, element_type=? WHERE group_element_no=? AND group_no=? AND flag_no=?";
			}
			else
			{
				this.cInsertGroupElement = "INSERT INTO " + this.cGroupElementRel + " (group_element_no, group_no, flag_no, group_element_label, group_element_help_text, group_element_template, group_element_position, label_owner_alignment) " + "VALUES ((" + "SELECT COALESCE((SELECT Max(group_element_no)::integer+1 FROM " + this.cGroupElementRel + " WHERE group_no=? AND flag_no=?), '10')" + "), ?, ?, ?, ?, ?, ?, ?)";
				this.cUpdateGroupElement = "UPDATE " + this.cGroupElementRel + " SET group_element_label=?, group_element_help_text=?, group_element_template=?, group_element_position=?, label_owner_alignment=? WHERE group_element_no=? AND group_no=? AND flag_no=?";
			}

			this.cDeleteGroupElement = "DELETE FROM " + this.cGroupElementRel + " WHERE group_element_no=? AND group_no=? AND flag_no=?";
			// cInsertField takes 30 parameters: three for the numbering subquery, three keys, then
			// 24 data values in column order, matching the arrays built in _SaveField.
			this.cInsertField = "INSERT INTO " + cFieldRel + "(" + "field_no, group_element_no, group_no, flag_no, " + "description, type, default_num, default_logic, default_char, data_enum, " + "disabled_by, " + "gui_num, gui_logic, gui_char, is_gui, read_only, " + "field_label, field_position, field_label_show, " + "calculate_func, calculate_field, ifc_propertyset_name, ifc_property_name, " + "width, height, owner_alignment, guid, data_type" + ") " + "VALUES (" + "(SELECT COALESCE((SELECT Max(field_no)::integer+1 FROM " + this.cFieldRel + " WHERE group_element_no=? AND group_no=? AND flag_no=?),'10')), " + "?,?,?," + // group element, group, flag
			"?,?,?,?,?,?," + // description, type, default_num, default_logic, default_char, data_enum
			"?," + // disabled_by
			"?,?,?,?,?," + // gui_num, gui_logic, gui_char, is_gui, read_only
			"?,?,?," + // field_label, field_position, field_label_show
			"?,?,?,?," + // calculate_func, calculate_field, ifc_propertyset_name, ifc_property_name
			"?,?,?,?,?)";
			this.cUpdateField = "UPDATE " + cFieldRel + " SET " + "description=?, type=?, default_num=?, default_logic=?, default_char=?, data_enum=?, disabled_by=?, " + "gui_num=?, gui_logic=?, gui_char=?, is_gui=?, read_only=?, " + "field_label=?, field_position=?, field_label_show=?, " + "calculate_func=?, calculate_field=?, ifc_propertyset_name=?, ifc_property_name =?, " + "width=?, height=?, owner_alignment=?, guid=?, data_type=? " + "WHERE field_no=? AND group_element_no=? AND group_no=? AND flag_no=?";
			this.cDeleteField = "DELETE FROM " + this.cFieldRel + " WHERE field_no=? AND group_element_no=? AND group_no=? AND flag_no=?";
			// Queries for retrieving the inserted queries.
			this.cLastFlag = "SELECT MAX(flag_no) AS flag_no FROM " + this.cFlagRel;
			this.cLastGroup = "SELECT MAX(group_no) AS group_no FROM " + this.cGroupRel + " WHERE flag_no=?";
			this.cLastGroupElement = "SELECT MAX(group_element_no) AS group_element_no FROM " + this.cGroupElementRel + " WHERE group_no=? AND flag_no=?";
			this.cLastField = "SELECT MAX(field_no) AS field_no FROM " + this.cFieldRel + " WHERE group_element_no=? AND group_no=? AND flag_no=?";
			// ==========================================
			// Save current data from array to db
			aFieldColumn = oWindowCache.aFlags;
			for (uint i = 1; i <= RtFunctions.ALen(aFieldColumn); i++)
			{
				FlagCache oF = null;
				oF = (FlagCache)Vulcan.__Usual.ToObject(aFieldColumn.__GetElement((int)i - 1));
				if (!(this._SaveFlag(oF)))
				{
					lValue = false;
					return lValue;
				}
			}

			// Clear previous deleted flags
			aFieldColumn = oWindowCache.aFlags;
			for (uint i = 1; i <= RtFunctions.ALen(aFieldColumn); i++)
			{
				FlagCache oF = null;
				oF = (FlagCache)Vulcan.__Usual.ToObject(aFieldColumn.__GetElement((int)i - 1));
				if (!(oF.IsDeleted))
				{
					RtFunctions.AAdd(aNewFlags, (__Usual)oF);
				}
			}

			oWindowCache.aFlags = aNewFlags;
			// Pointer rewriting needs the numbers the first pass assigned; the second pass gives
			// the rewritten DisabledBy values a chance to be written.
			if (this.UpdateDisableEnablePointers())
			{
				aFieldColumn = oWindowCache.aFlags;
				for (uint i = 1; i <= RtFunctions.ALen(aFieldColumn); i++)
				{
					FlagCache oF = null;
					oF = (FlagCache)Vulcan.__Usual.ToObject(aFieldColumn.__GetElement((int)i - 1));
					if (!(this._SaveFlag(oF)))
					{
						lValue = false;
						return lValue;
					}
				}
			}

			// handle dependant objects
			if (oDependantObjects != null && oDependantObjects.Count > 0)
			{
				// The queue is applied in insertion order and cleared afterwards; failures inside
				// the helpers are not reported back here.
				int nLen = oDependantObjects.Count - 1;
				for (uint i = 0; i <= (uint)nLen; i++)
				{
					DependantObject oDO = (DependantObject)oDependantObjects[(int)i];
					FieldCache oFieldCache = oDO.FieldCache;
					// An empty new value means the value was removed, so its dependant rows are
					// deleted rather than renamed.
					if (RtFunctions.Empty((__Usual)oDO.NewValue))
					{
						this.DeleteDependant(oFieldCache, oDO.OldValue, oConnection);
					}
					else
					{
						this.UpdateDependant(oFieldCache, oDO.OldValue, oDO.NewValue, oConnection);
					}
				}

				oDependantObjects.Clear();
			}

			return lValue;
		}

		/// <summary>
		/// Depth-first search that returns true at the first flag, group, element or field that is
		/// new, deleted or changed, or when the window itself has changed; it returns false only
		/// when nothing at any level is marked.
		/// </summary>
		public virtual bool HasAnyChildrenChanged(WindowCache oWindowCache)
		{
			if (oWindowCache.HasChanged)
			{
				return true;
			}

			for (uint nFlagCount = 1; nFlagCount <= RtFunctions.ALen(oWindowCache.Flags); nFlagCount++)
			{
				__Array aGroups = null;
				FlagCache oFlag = null;
				oFlag = (FlagCache)Vulcan.__Usual.ToObject(oWindowCache.Flags.__GetElement((int)nFlagCount - 1));
				if (oFlag.IsNew || oFlag.IsDeleted || oFlag.HasChanged)
				{
					return true;
				}

				aGroups = oFlag.Groups;
				for (uint nGroupCount = 1; nGroupCount <= RtFunctions.ALen(aGroups); nGroupCount++)
				{
					__Array aElements = null;
					GroupCache oGE = null;
					oGE = (GroupCache)Vulcan.__Usual.ToObject(aGroups.__GetElement((int)nGroupCount - 1));
					if (oGE.IsNew || oGE.IsDeleted || oGE.HasChanged)
					{
						return true;
					}

					aElements = oGE.Elements;
					for (uint nGroupElementCount = 1; nGroupElementCount <= RtFunctions.ALen(aElements); nGroupElementCount++)
					{
						__Array aFields = null;
						GroupElementCache oGEE = null;
						oGEE = (GroupElementCache)Vulcan.__Usual.ToObject(aElements.__GetElement((int)nGroupElementCount - 1));
						if (oGEE.IsNew || oGEE.IsDeleted || oGEE.HasChanged)
						{
							return true;
						}

						aFields = oGEE.Fields;
						for (uint nFieldCount = 1; nFieldCount <= RtFunctions.ALen(aFields); nFieldCount++)
						{
							FieldCache oFld = null;
							oFld = (FieldCache)Vulcan.__Usual.ToObject(aFields.__GetElement((int)nFieldCount - 1));
							if (oFld.IsNew || oFld.IsDeleted || oFld.HasChanged)
							{
								return true;
							}
						}
					}
				}
			}

			return false;
		}
	}
}
