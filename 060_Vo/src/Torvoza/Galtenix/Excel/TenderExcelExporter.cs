/*
 * Exports a project's tenders by configuring the inherited dynamic-data exporter with tender
 * tables, SQL fragments, the tender_no order key and localized titles. BuildItemExportAttributes
 * reads the deepest tender structure level and builds one self-joined alias per level. For each
 * level it adds a name attribute and a level id attribute, then appends the fixed tender
 * attributes and stores the FROM/WHERE part of the item query. BuildItemTableQuery depends on that
 * stored part: it adds it to a CREATE TEMP TABLE statement restricted to root levels and to the
 * item where clause.
 */
namespace Torvoza.Galtenix.Excel
{
	using System;
using System.Runtime.InteropServices;

using global::Library;
using global::Torvoza.Galtenix;
using global::Torvoza.Galtenix.Library;
using global::Vulcan;

using global::Torvoza.Galtenix.SQL;

using Domain.DynGui;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;

using Frontend.Controls.WPF.GridListView;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TenderExcelExporter : DynamicDataExcelExporter
{
	/// <summary>
	/// Entries match attribute names built in BuildItemExportAttributes; sa2name exists only when
	/// the structure is at least two levels deep.
	/// </summary>
	private string[] DEFAULT_INCLUDED_COLUMNS = new[]{ "tender_no", "sa1name", "sa2name", "name" };

	public TenderExcelExporter(Project oProject, Vo.Library.IExcelWrapper oExcel) : base(oProject, oExcel, new PurchaseCache("tender", oProject.TenderWindowCache))
	{
		this.cItemPrimaryKey = "tender_id";
		this.cItemTable = "tender USING (tender_id) ";
		this.cQueryCreateFlatDynGUI = "SELECT create_flat_temp_table(?, 'purchase_field', 'a', 1, ' JOIN purchase_flag flag ON (field.flag_no=flag.flag_no AND placement=''tender'') ')";
		this.cQueryFillDynGuiFunc = "fill_flat_purchase_temp_table(id, 'tender', ?, ?) ";
		this.cTablePrefix = "a";
		this.cDynDataGroupName = "";
		this.cItemColumnModuleName = Languages.Language.GetLang("LANG_TENDER");
		this.cTitle = Languages.Language.GetLang("LANG_TENDER");
		this.aOrderKeys = new __Array((__Usual)"tender_no");
		this.oExporterType = ExporterType.TENDER;
	}

	public sealed override void BuildItemTableQuery(string cTmpItemTableName, ExportConfiguration oConfig)
	{
		string cItemQueryData = "";
		string cQueryWhere = "";
		__Array aParams = new __Array();
		cItemQueryData = this.BuildItemDataQuery(oConfig);
		// The build part ends in WHERE project_id=?, so this extra condition keeps only rows whose
		// first alias sa1 is a top-level entry.
		this.cCreateItemTableQueryGetPart = "CREATE TEMP TABLE " + cTmpItemTableName + " AS SELECT " + cItemQueryData + this.cCreateItemTableQueryBuildPart + " AND sa1.parent IS NULL ";
		// aParams is handed to BuildItemWhereClause and then stored as the parameter list for this
		// part of the query.
		cQueryWhere = this.BuildItemWhereClause(oConfig, aParams);
		this.aCreateItemTableParamsGetPart = aParams;
		// The where clause is appended only when lItemWhereClause is set.
		if (this.lItemWhereClause)
		{
			this.cCreateItemTableQueryGetPart += " AND " + cQueryWhere;
		}
	}

	public sealed override string[] DefaultIncludedColumns
	{
		get
		{
			return this.DEFAULT_INCLUDED_COLUMNS;
		}
	}

	protected sealed override void BuildItemExportAttributes()
	{
		int nLevel = default(int);
		__Array aBuildExtraValuesParams = new __Array();
		string cQueryFrom = "";
		string cQueryWhere = "";
		string cAttributeName = "";
		string cSelect = "";
		Vo.Library.SQLQuery oQuery = default(Vo.Library.SQLQuery);
		this.aItemAttributes = new __Array();
		// The depth is the maximum over levels not of type 'S'; it decides how many sa aliases are
		// joined.
		oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "SELECT max(tender_structure_level_depth(level_id)) FROM article_tender_structure WHERE type != 'S'", (__Array) null);
		if (!oQuery.Success)
		{
			// On failure only a debug message is written, and aItemAttributes stays empty.
			global::Library.Functions.DebugOutput(new __Usual[] { (__Usual)"TenderExcelExporter:BuildItemExportAttributes() Unable to get the level names." } );
			oQuery.Close();
		}
		else
		{
			int nMaxLevelCount = global::Library.Functions.FromDBToInt(oQuery.FieldGet(1));
			// With depth 2 the loop yields "article_tender_structure sa1 LEFT JOIN
			// article_tender_structure sa2 ON sa1.level_id=sa2.parent AND sa2.type != 'S'" and the
			// test "tender.tender_structure_id=sa1.level_id OR
			// tender.tender_structure_id=sa2.level_id", so a tender matches at whichever level it
			// sits.
			for (nLevel = 1; nLevel <= nMaxLevelCount; nLevel++)
			{
				cAttributeName = "sa" + VulcanRTFuncs.Functions.AsString((__Usual) nLevel) + "name";
				cSelect = "sa" + VulcanRTFuncs.Functions.AsString((__Usual) nLevel) + ".no::varchar || ' - ' || sa" + VulcanRTFuncs.Functions.AsString((__Usual) nLevel) + ".name";
				if (nLevel == 1)
				{
					cQueryFrom = "article_tender_structure sa" + VulcanRTFuncs.Functions.AsString((__Usual) nLevel);
				}
				else
				{
					cQueryFrom += " LEFT JOIN article_tender_structure sa" + VulcanRTFuncs.Functions.AsString((__Usual) nLevel) + " ON sa" + VulcanRTFuncs.Functions.AsString((__Usual) (nLevel - 1)) + ".level_id=sa" + VulcanRTFuncs.Functions.AsString((__Usual) nLevel) + ".parent AND sa" + VulcanRTFuncs.Functions.AsString((__Usual) nLevel) + ".type != 'S' ";
					cQueryWhere += " OR ";
				}
				VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit((object)new ExportAttribute(cSelect, cAttributeName, Languages.Language.GetLang("LANG_TENDER_GROUP") + "(" + VulcanRTFuncs.Functions.AsString((__Usual) nLevel) + ")", 3, 1, "C")));
				// A level_id attribute with an empty label is added next to each visible name, and
				// the same expression is recorded in aLevels.
				VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit((object)new ExportAttribute("sa" + VulcanRTFuncs.Functions.AsString((__Usual) nLevel) + ".level_id", "sa" + VulcanRTFuncs.Functions.AsString((__Usual) nLevel) + "level_id", "", 2, 1, "C")));
				cQueryWhere += "tender.tender_structure_id=sa" + VulcanRTFuncs.Functions.AsString((__Usual) nLevel) + ".level_id";
				VulcanRTFuncs.Functions.AAdd(this.aLevels, (__Usual)("sa" + VulcanRTFuncs.Functions.AsString((__Usual) nLevel) + ".level_id"));
				oQuery.Skip(1);
			}
			oQuery.Close();
			// With no levels no join can be built, so the exporter is flagged as unable to run;
			// the fixed attributes below are still added.
			if (nMaxLevelCount > 0)
			{
				this.cCreateItemTableQueryBuildPart = ", tender.tender_id as id, tender.tender_id FROM " + cQueryFrom + " JOIN tender ON (" + cQueryWhere + ")  WHERE project_id=?";
				VulcanRTFuncs.Functions.AAdd(aBuildExtraValuesParams, (__Usual) this.oProject.Number);
				this.aCreateItemTableParamsBuildPart = aBuildExtraValuesParams;
			}
			else
			{
				this.lExporterCanNotRun = true;
			}
			// An apostrophe is prepended to the tender number in SQL.
			VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit((object)new ExportAttribute("E'\\''||tender.tender_no", "tender_no", Languages.Language.GetLang("LANG_TENDER_NO"), 1, 3, "C")));
			VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit((object)new ExportAttribute("tender.name", "name", Languages.Language.GetLang("LANG_NAME"), 3, 3, "C")));
			// Single quotes in the localized yes/no words are doubled so the words stay inside the
			// SQL string literals; a null locked value gives an empty string.
			cSelect = "CASE WHEN tender.locked=TRUE THEN '" + Languages.Language.GetLang("LANG_YES").Replace("'", "''") + "' WHEN tender.locked=FALSE THEN '" + Languages.Language.GetLang("LANG_ANSWER_NO").Replace("'", "''") + "' ELSE '' END";
			VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit((object)new ExportAttribute(cSelect, "locked", Languages.Language.GetLang("LANG_LOCKED"), 4, 3, "C")));
			VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit((object)new ExportAttribute("tender.note", "", Languages.Language.GetLang("LANG_NOTE"), 4, 3, "C")));
			VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit((object)new ExportAttribute("tender.progress_comment", "", Languages.Language.GetLang("LANG_PROGRESS"), 4, 3, "C")));
			VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit((object)new ExportAttribute("tender.conclusion", "", Languages.Language.GetLang("LANG_CONCLUSION"), 4, 3, "C")));
		}
	}
}

}

#pragma warning restore 1591
