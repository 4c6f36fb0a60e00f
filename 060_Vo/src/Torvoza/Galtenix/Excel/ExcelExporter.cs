/*
 * Base class for exporters that write a project's query results to an Excel sheet through an Excel
 * wrapper. A subclass fills aItemAttributes in BuildItemExportAttributes, which
 * BuildExportAttributes runs only once. Those attributes are then offered to a grid collection and
 * keyed by SelectName in a dictionary, from which CreateExportColumns builds the configuration's
 * columns. GetData writes optional project headers, counts the rows of a temp table and copies
 * them into the sheet in batches of 200. The rows are ordered by the order_key aliases that
 * BuildOrderKeysSelectClause and BuildResultOrderClause produce as a matching pair. Temp tables
 * listed in aTmpTables are dropped by CleanUpAfterExport, and the progress calls do nothing while
 * no progress object is set.
 */
#pragma warning disable 1591

namespace Torvoza.Galtenix.Excel
{
	using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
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
public abstract class ExcelExporter
{
	private string cRandomSeed;

	protected Vo.Library.IExcelWrapper oExcel;

	protected Integration.Concepts.IProgress oProgress;

	protected Project oProject;

	/// <summary>
	/// Names of temporary tables for CleanUpAfterExport to drop; reset to an empty array only when
	/// every drop succeeds.
	/// </summary>
	protected __Array aTmpTables;

	protected __Array aItemAttributes;

	/// <summary>
	/// Guards BuildExportAttributes so the subclass build runs only once per instance.
	/// </summary>
	private bool lItemExportAttributesBuilt;

	protected string cHeader;

	protected string cItemColumnModuleName;

	/// <summary>
	/// SQL expressions selected as order_key_1, order_key_2 and so on and used to sort the result;
	/// empty means no ORDER BY.
	/// </summary>
	protected __Array aOrderKeys;

	protected string cTitle;

	protected ExporterType oExporterType;

	/// <summary>
	/// Set by subclasses when the export cannot run; read through ExporterCanNotRun.
	/// </summary>
	protected bool lExporterCanNotRun;

	/// <summary>
	/// Attributes keyed by SelectName; created in FillExportAttributeCollection and read by
	/// CreateExportColumns, which expects it to exist already.
	/// </summary>
	protected Dictionary<string,ExportAttribute> oExportAttributeDictionary;

	protected virtual string RandomSeed
	{
		get
		{
			return this.cRandomSeed;
		}

		private set
		{
			this.cRandomSeed = value;
		}
	}

	public ExcelExporter(Project oProject, Vo.Library.IExcelWrapper oExcel)
	{
		this.cHeader = "";
		this.cItemColumnModuleName = "";
		this.cTitle = "";
		this.oExcel = oExcel;
		this.oProject = oProject;
		this.aTmpTables = new __Array();
		this.aItemAttributes = new __Array();
		this.lItemExportAttributesBuilt = false;
		this.cHeader = Languages.Language.GetLang("LANG_GENERATED_BY_GALTENIX");
		// An underscore plus a non-negative random int, e.g. "_48213", fixed for the life of the
		// instance.
		this.RandomSeed = string.Format("_{0}", new Random().Next());
	}

	public Vo.Library.IExcelWrapper ExcelWrapper
	{
		set
		{
			this.oExcel = value;
		}
	}

	public bool ExporterCanNotRun
	{
		get
		{
			return this.lExporterCanNotRun;
		}
	}

	public virtual int ExportColumnCount
	{
		get
		{
			int nCount = default(int);
			int nI = default(int);
			ExportAttribute oItemAttribute = default(ExportAttribute);
			int result;
			// Counts only attributes with IsIncluded set; an empty attribute array gives 0.
			if (VulcanRTFuncs.Functions.Empty((__Usual)this.aItemAttributes))
			{
				result = 0;
			}
			else
			{
				nCount = 0;
				for (nI = 1; nI <= this.aItemAttributes.Count; nI++)
				{
					oItemAttribute = (ExportAttribute) __Usual.ToObject(this.aItemAttributes.__GetElement(nI - 1));
					if (oItemAttribute.IsIncluded)
					{
						nCount = nCount + 1;
					}
				}
				result = nCount;
			}
			return result;
		}
	}

	public ExporterType ExporterType
	{
		get
		{
			return this.oExporterType;
		}
	}

	public __Array ItemAttributes
	{
		get
		{
			return this.aItemAttributes;
		}
	}

	public string ItemColumnModuleName
	{
		get
		{
			return this.cItemColumnModuleName;
		}
	}

	public virtual void BuildExportAttributes()
	{
		if (!this.lItemExportAttributesBuilt)
		{
			this.BuildItemExportAttributes();
			this.lItemExportAttributesBuilt = true;
		}
	}

	public string BuildResultOrderClause(ExportConfiguration oConfig)
	{
		int nI = default(int);
		string cOrderClause = "";
		string result;
		cOrderClause = string.Empty;
		if (VulcanRTFuncs.Functions.Empty((__Usual)this.aOrderKeys))
		{
			result = cOrderClause;
		}
		else
		{
			// Aliases are numbered from 1 to match BuildOrderKeysSelectClause; two keys give "
			// ORDER BY order_key_1, order_key_2".
			for (nI = 1; nI <= (int)VulcanRTFuncs.Functions.ALen(this.aOrderKeys); nI++)
			{
				cOrderClause += cOrderClause.Length != 0 ? ", " : "";
				cOrderClause = cOrderClause + "order_key_" + VulcanRTFuncs.Functions.AsString((__Usual)nI);
			}
			if (cOrderClause.Length != 0)
			{
				cOrderClause = " ORDER BY " + cOrderClause;
			}
			result = cOrderClause;
		}
		return result;
	}

	protected virtual void ProgressInitialize(int nFrom, int nTo, int nUnitSize)
	{
		// Progress is optional: without a progress object this call does nothing, as in the other
		// Progress methods.
		var value = !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)this.oProgress)) ? 1 : 0;

		if (value != 0)
		{
			this.oProgress.Initialize(nFrom, nTo, nUnitSize);
		}
	}

	public virtual void CleanUpAfterExport()
	{
		int nI = default(int);
		Vo.Library.SQLQuery oQuery = default(Vo.Library.SQLQuery);
		for (nI = 1; nI <= (int)VulcanRTFuncs.Functions.ALen(this.aTmpTables); nI += 1)
		{
			oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, (string)((__Usual)"DROP TABLE IF EXISTS " + this.aTmpTables.__GetElement(nI - 1)), new __Array());
			// Stops at the first drop that fails, logs it and leaves aTmpTables unchanged, so the
			// names are still listed for a later call.
			if (!oQuery.Success)
			{
				global::Library.Functions.DebugOutput(new __Usual[] { (__Usual)"ExcelExporter:CleanUpAfterExport() Unable to drop the temp table '" + this.aTmpTables.__GetElement(nI - 1) + (__Usual)"'" } );
				oQuery.Close();
				return ;
			}
			else
			{
				oQuery.Close();
			}
		}
		this.aTmpTables = new __Array();
	}

	protected void SortExportColumns(ExportConfiguration oConfig)
	{
		return ;
	}

	public void FillExportAttributeCollection(ObservableCollection<IGridAttributeDefinition> oCollection)
	{
		// A fresh dictionary replaces any earlier one, so repeated calls carry over no old
		// entries.
		this.oExportAttributeDictionary = new Dictionary<string, ExportAttribute>();
		FillExportAttributeCollectionAndDictionary(oCollection, this.oExportAttributeDictionary);
	}

	protected virtual void ProgressIncrementBy(int nDifference)
	{
		var value = !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)this.oProgress)) ? 1 : 0;

		if (value != 0)
		{
			this.oProgress.IncrementProgressBy(nDifference);
		}
	}

	public virtual void FillExportAttributeCollectionAndDictionary(ObservableCollection<IGridAttributeDefinition> oCollection, Dictionary<string,ExportAttribute> oDictionary)
	{
		int nI = default(int);
		ExportAttribute exportAttributeItem = default(ExportAttribute);
		ObservableCollection<IGridAttributeDefinition> tmpCollection = default(ObservableCollection<IGridAttributeDefinition>);
		if (!VulcanRTFuncs.Functions.Empty((__Usual)this.aItemAttributes))
		{
			tmpCollection = new ObservableCollection<IGridAttributeDefinition>();
			for (nI = 1; nI <= this.aItemAttributes.Count; nI++)
			{
				exportAttributeItem = (ExportAttribute) __Usual.ToObject(this.aItemAttributes.__GetElement(nI - 1));
				// Internal mandatory attributes are neither shown in the grid nor added to the
				// dictionary.
				if (exportAttributeItem.IncludeOption == ListViewColumnIncludeOption.MANDATORY_INTERNAL)
				{
					continue;
				}
				// A SelectName that is already in the dictionary is skipped, so the first
				// attribute with that name wins.
				if (oDictionary.ContainsKey(exportAttributeItem.SelectName))
				{
					continue;
				}
				exportAttributeItem.GroupName = this.cItemColumnModuleName;
				exportAttributeItem.Label = exportAttributeItem.Name;
				tmpCollection.Add(exportAttributeItem);
				oDictionary.Add(exportAttributeItem.SelectName, exportAttributeItem);
			}
			// Items are gathered first and then appended to the caller's collection in the same
			// order.
			for (nI = 0; nI <= tmpCollection.Count - 1; nI++)
			{
				oCollection.Add(tmpCollection[nI]);
			}
		}
	}

	public int FillHeader(ExportConfiguration oConfig, ExportHeaderConfiguration oHeaderConfig)
	{
		int nI = default(int);
		__Array aHeaderLabels = oConfig.GetHeaderLabels();
		var nRetval = this.oExcel.FillHeader(aHeaderLabels, oHeaderConfig.Bold, oHeaderConfig.Italic, oHeaderConfig.WrapText, oHeaderConfig.RowHeight, oHeaderConfig.BorderColorIndex, oHeaderConfig.InteriorColorIndex);
		System.Collections.Generic.IList<ExportColumn> exportColumns = oConfig.ExportColumns;
		for (nI = 0; nI <= exportColumns.Count - 1; nI++)
		{
			var exportColumn = exportColumns[nI];
			// Columns backed by dynamic data get extra header formatting at their 1-based sheet
			// column nI + 1.
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((object)exportColumn), "EXPORTCOLUMNDYNGUI"))
			{
				this.oExcel.FormatDynDataHeader(nI + 1);
			}
		}
		return nRetval;
	}

	protected string BuildOrderKeysSelectClause()
	{
		int nI = default(int);
		var result = new System.Text.StringBuilder();
		string selectClause;
		if (VulcanRTFuncs.Functions.Empty((__Usual)this.aOrderKeys))
		{
			selectClause = string.Empty;
		}
		else
		{
			for (nI = 1; nI <= (int)VulcanRTFuncs.Functions.ALen(this.aOrderKeys); nI++)
			{
				// Each key is prefixed with a comma so the result can be appended to an existing
				// select list, e.g. ", tender_no AS order_key_1".
				result.Append(", ");
				result.Append((string)this.aOrderKeys.__GetElement(nI - 1));
				result.Append(" AS order_key_");
				result.Append(VulcanRTFuncs.Functions.AsString((__Usual)nI));
			}
			selectClause = result.ToString();
		}
		return selectClause;
	}

	protected void ConfigureExportAttributes(__Array aExportAttributes, string[] oDefaultIncludedColumns)
	{
		int nI = default(int);
		int nPosition = default(int);
		ExportAttribute exportAttribute = default(ExportAttribute);
		for (nI = 1; nI <= (int)VulcanRTFuncs.Functions.ALen(aExportAttributes); nI++)
		{
			exportAttribute = (ExportAttribute) __Usual.ToObject(aExportAttributes.__GetElement(nI - 1));
			if (exportAttribute.IncludeOption == ListViewColumnIncludeOption.MANDATORY_INTERNAL)
			{
				continue;
			}
			// The position in the default list becomes a 1-based DefaultPosition, so the second
			// entry gets 2; an attribute that is off is switched on as default-on.
			nPosition = System.Array.IndexOf(oDefaultIncludedColumns, exportAttribute.SelectName);
			if (!(nPosition < 0))
			{
				exportAttribute.DefaultPosition = nPosition + 1;
				if (!exportAttribute.IsIncluded)
				{
					exportAttribute.IncludeOption = ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON;
					exportAttribute.IsIncluded = true;
				}
			}
			else if (exportAttribute.IsIncluded)
			{
				// An included attribute outside the default list is switched off and loses its
				// position; excluded ones are left as they are.
				exportAttribute.DefaultPosition = 0;
				exportAttribute.IncludeOption = ListViewColumnIncludeOption.OPTIONAL_DEFAULT_OFF;
				exportAttribute.IsIncluded = false;
			}
		}
	}

	protected void CreateExportColumns(ExportConfiguration oConfig)
	{
		int nI = default(int);
		string cModuleName = "";
		string cExportAttributeName = "";
		ExportAttribute tmpExportAttribute = default(ExportAttribute);
		for (nI = 1; nI <= oConfig.IncludedColumns.Length; nI++)
		{
			cExportAttributeName = oConfig.IncludedColumns[nI - 1];
			// Names not found in the dictionary are skipped silently; every attribute that is
			// found uses the same module name.
			if (!this.oExportAttributeDictionary.TryGetValue(cExportAttributeName, out tmpExportAttribute))
			{
				continue;
			}
			else
			{
				cModuleName = this.cItemColumnModuleName;
			}
			// Dynamic attributes go through the DynGUI column factory and all others through the
			// plain attribute one.
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((object)tmpExportAttribute), "DYNAMICEXPORTATTRIBUTE"))
			{
				oConfig.CreateExportColumnDynGUI((DynamicExportAttribute) tmpExportAttribute);
			}
			else
			{
				oConfig.CreateExportColumnAttribute(tmpExportAttribute, cModuleName);
			}
		}
	}

	/// <summary>
	/// Returns false when the row count query or any batch query fails; batches written before the
	/// failure stay in the sheet.
	/// </summary>
	protected bool GetData(ExportConfiguration oConfig, string cTmpExcelTable, string cResultOrderClause, int nDataStartRowNo)
	{
		bool result;
		int nColumn = default(int);
		int nOffset = default(int);
		int nRow = default(int);
		int nRowCount = default(int);
		int oDataBatchSize = 200;
		__Array aData = default(__Array);
		Vo.Library.SQLQuery oQuery = default(Vo.Library.SQLQuery);
		var cDate = "";
		var dLastImport = default(__VODate);
		var cDateTime = "";
		int nExcelVersion;
		int nColumnCount;
		if (!oConfig.SkipWritingProjectHeaders)
		{
			cDate = this.cTitle + " - " + this.oProject.Name;
			dLastImport = VulcanRTFuncs.Functions.Today();
			// Reads as day, month name, year and time, followed by the project user's first and
			// last name when a project is set.
			cDateTime = VulcanRTFuncs.Functions.AsString((__Usual)VulcanRTFuncs.Functions.Day(dLastImport)) + ". " + VulcanRTFuncs.Functions.CMonth(dLastImport) + " " + VulcanRTFuncs.Functions.AsString((__Usual)VulcanRTFuncs.Functions.Year(dLastImport)) + " - " + VulcanRTFuncs.Functions.Time() + (
				!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)this.oProject)) ? " - " + this.oProject.User.FirstName + " " + this.oProject.User.LastName : "");
			this.oExcel.FillText(cDate, 2, 14, true);
			this.oExcel.FillText(cDateTime, 3, 8);
			this.oExcel.FillText(this.cHeader, 4, 8);
		}
		oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "SELECT count(*) FROM " + cTmpExcelTable, new __Array(), false);
		if (!oQuery.Success)
		{
			oQuery.Close();
			result = false;
			return result;
		}
		nRowCount = global::Library.Functions.FromDBToInt(oQuery.FieldGet(1));
		oQuery.Close();
		// Column formats cover nRowCount rows from nDataStartRowNo and are applied before any data
		// is written.
		this.oExcel.FormatColumns(oConfig.GetColumnFormats(), nDataStartRowNo, 0, nRowCount);
		nExcelVersion = this.oExcel.Version;
		nColumnCount = oConfig.ExportColumnCount;
		ProgressInitialize(0, nRowCount, oDataBatchSize);
		ProgressAdvance(Languages.Language.GetLang("LANG_WRITING_DATA_TO_EXCEL"));
		for (nOffset = 0; nOffset <= nRowCount - 1; nOffset += oDataBatchSize)
		{
			// Below wrapper version 12 the loop stops once the offset passes 65528 minus the batch
			// size; with 200 that is any offset above 65328, so the last batch written starts at
			// 65200.
			if (nExcelVersion < 12 && nOffset > 65528 - oDataBatchSize)
			{
				break;
			}
			oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "SELECT * FROM " + cTmpExcelTable + cResultOrderClause + " LIMIT ? OFFSET ?", new __Array((__Usual) oDataBatchSize, (__Usual) nOffset), false);
			if (!oQuery.Success)
			{
				oQuery.Close();
				result = false;
				return result;
			}
			nRow = 1;
			// Full batches get 200 rows and the final partial one gets nRowCount % 200, so 450
			// rows give 200, 200 and 50. When nRowCount is a multiple of 200, every batch takes
			// this first branch.
			if (nRowCount - nOffset >= oDataBatchSize)
			{
				aData = VulcanRTFuncs.Functions.ArrayNew((__Usual)oDataBatchSize, (__Usual)nColumnCount);
			}
			else
			{
				aData = VulcanRTFuncs.Functions.ArrayNew((__Usual)(nRowCount % oDataBatchSize), (__Usual)nColumnCount);
			}
			while (!oQuery.EOF)
			{
				for (nColumn = 1; nColumn <= nColumnCount; nColumn++)
				{
					__Usual uCellValue;
					object value = oQuery.FieldGetObject(nColumn);
					bool tempVar2 = value != null ? VulcanRTFuncs.Functions.IsDate(__Usual.op_Implicit(value)) : false;
					if (tempVar2)
					{
						DateTime dtTmp = (DateTime)value;
						// A value at exactly midnight is written with the short date pattern only;
						// any other time uses the culture's full date and time format.
						if (dtTmp.Hour == 0 && dtTmp.Minute == 0 && dtTmp.Second == 0)
						{
							uCellValue = dtTmp.ToString(this.oExcel.UserCulture.DateTimeFormat.ShortDatePattern);
						}
						else
						{
							uCellValue = dtTmp.ToString(this.oExcel.UserCulture);
						}
					}
					else
					{
						uCellValue = __Usual.op_Implicit(value);
					}
					aData.__SetElement(uCellValue, new int[] { nRow - 1, nColumn - 1 });
				}
				nRow += 1;
				oQuery.Skip(1);
			}
			oQuery.Close();
			// Each batch starts at nDataStartRowNo plus its offset, so the batches fill
			// consecutive rows.
			this.oExcel.FillData(aData, nDataStartRowNo + nOffset);
			ProgressAdvance(Languages.Language.GetLang("LANG_WRITING_DATA_TO_EXCEL"));
		}
		result = true;
		return result;
	}

	protected virtual void ProgressAdvance(string cText)
	{
		var value = !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)this.oProgress)) ? 1 : 0;

		if (value != 0)
		{
			this.oProgress.AdvanceAndProgress(cText);
		}
	}

	/// <summary>
	/// Fills aItemAttributes; called at most once per instance through BuildExportAttributes.
	/// </summary>
	protected abstract void BuildItemExportAttributes();

	public abstract bool PerformExport(ExportConfiguration oConfig, Integration.Concepts.IProgress oProgress);
}

}

#pragma warning restore 1591
