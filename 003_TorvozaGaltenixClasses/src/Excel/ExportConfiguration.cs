/*
 * Holds one Excel export configuration and keeps it in step with the excel_export_configuration
 * table. Load fills the fields from a query row, and Save then inserts, deletes or updates that
 * row according to the lNew, lDeleted and lHasChanged flags; the template bytes are fetched lazily
 * by the TemplateFile getter. Columns and options are appended in memory through the Create
 * methods, and their order drives the select clause, column formats and header labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Classes.Excel
{
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class ExportConfiguration : DBItem
{
	private string cDescription = "";
	private string cCreatedAt = "";
	private bool lBuiltIn;
	private ExportType oExportType;
	private bool lShared;
	private string cFilter = "";
	private string[] oIncludedColumns;
	private IList<ExportColumn> oExportColumns;
	private IList<ExportOption> oExportOptions;
	private bool lIncludeDeletedRooms;
	private string cDataStartCell = "";
	/// <summary>
	/// Null until set or fetched by the TemplateFile getter; UseTemplateFile counts it only when
	/// non-empty, HasTemplateFile whenever it is non-null.
	/// </summary>
	private byte[]? oTemplateFile;
	private string cTemplateFileName = "";
	private int nSheetNumber = -1;
	/// <summary>
	/// Path of the template now held in memory; Save moves the selected path here after writing the
	/// template.
	/// </summary>
	private string cPathToSavedTemplateFile = "";
	/// <summary>
	/// Path chosen for a template that has not been saved yet; Save clears it once moved to
	/// cPathToSavedTemplateFile.
	/// </summary>
	private string cPathToSelectedTemplateFile = "";
	private bool lSkipWritingColumnHeaders;
	/// <summary>
	/// Set by the TemplateFile setter so the next update also writes template_file.
	/// </summary>
	private bool lUploadTemplateFile;

	/// <summary>
	/// Returned by GetHeaderRowCount; GetHeaderLabels creates exactly this many label arrays with
	/// its own fixed counts, so the two must stay in step.
	/// </summary>
	private int HEADER_ROW_COUNT_DEFAULT = 2;
	private int HEADER_ROW_COUNT_DYN_GUI = 4;

	/// <summary>
	/// Leaves oExportType at its enum default; ExportType has no setter, so only the second
	/// constructor or Load can set it.
	/// </summary>
	public ExportConfiguration(Project oProject, bool lBuiltIn) : base(0, oProject)
	{
		this.lBuiltIn = lBuiltIn;
		oExportColumns = new List<ExportColumn>();
		oExportOptions = new List<ExportOption>();
		lIncludeDeletedRooms = false;
	}

	public ExportConfiguration(Project oProject, bool lBuiltIn, ExportType oExportType) : base(0, oProject)
	{
		this.lBuiltIn = lBuiltIn;
		this.oExportType = oExportType;
		oExportColumns = new List<ExportColumn>();
		oExportOptions = new List<ExportOption>();
		lIncludeDeletedRooms = false;
	}

/// <summary>
/// The copy is not built-in and is marked new, so its first Save inserts a fresh row; export
/// columns, options, creator and timestamps are not copied, and template settings come over only
/// when the source uses or has a template.
/// </summary>
public virtual ExportConfiguration CreateCopy()
{
	ExportConfiguration oExportConfiguration;
	oExportConfiguration = new ExportConfiguration(this.Project, false, this.ExportType);
	oExportConfiguration.Name = this.Name;
	oExportConfiguration.Description = this.Description;
	oExportConfiguration.Shared = this.Shared;
	oExportConfiguration.Filter = this.Filter;
	if (this.UseTemplateFile || this.HasTemplateFile)
	{
		oExportConfiguration.DataStartCell = this.DataStartCell;
		oExportConfiguration.TemplateFile = this.TemplateFile;
		oExportConfiguration.TemplateFileName = this.TemplateFileName;
		oExportConfiguration.SheetNumber = this.SheetNumber;
		oExportConfiguration.PathToSavedTemplateFile = this.PathToSavedTemplateFile;
		oExportConfiguration.PathToSelectedTemplateFile = this.PathToSelectedTemplateFile;
		oExportConfiguration.SkipWritingColumnHeaders = this.SkipWritingColumnHeaders;
	}
	oExportConfiguration.IncludedColumns = new string[checked((uint)this.IncludedColumns.Length)];
	Array.Copy((Array) this.IncludedColumns, (Array)oExportConfiguration.IncludedColumns, this.IncludedColumns.Length);
	// Set after all the setters above, so whatever their change notifications did, the copy ends
	// up new and unchanged.
	oExportConfiguration.lNew = true;
	oExportConfiguration.lHasChanged = false;
	return oExportConfiguration;
}

	public virtual bool BuiltIn
	{
		get
		{
			return lBuiltIn;
		}
	}

	public virtual string DataStartCell
	{
		get
		{
			return cDataStartCell;
		}
		set
		{
			// Like the other notifying setters, stores and raises OnPropertyChanged only when the
			// value differs, so reassigning the same text does nothing.
			if (!global::Library.Functions.StrEqualsNulls(cDataStartCell, value))
			{
				cDataStartCell = value;
				OnPropertyChanged("DataStartCell");
			}
		}
	}

public virtual string CreatedAt
{
	get
	{
		return cCreatedAt;
	}
	set
	{
		cCreatedAt = value;
	}
}

	public override string CreatedBy
	{
		get
		{
			return cCreatedBy;
		}
		set
		{
			if (!global::Library.Functions.StrEqualsNulls(cCreatedBy, value))
			{
				cCreatedBy = value;
				OnPropertyChanged("CreatedBy");
			}
		}
	}

	public virtual string Description
	{
		get
		{
			return cDescription;
		}
		set
		{
			if (!global::Library.Functions.StrEqualsNulls(cDescription, value))
			{
				cDescription = value;
				OnPropertyChanged("Description");
			}
		}
	}

	/// <summary>
	/// Built-in configurations are never editable; otherwise a project-level admin may edit any,
	/// and other users only those whose cCreatedBy equals their user name exactly (case-sensitive
	/// ==).
	/// </summary>
	public override bool Editable
	{
		get
		{
			bool lEditable;
			if (lBuiltIn)
			{
				lEditable = false;
			}
			else
			{
				if (oProject.User.AdmRights == Domain.PermissionLevel.Project)
				{
					return true;
				}
				lEditable = cCreatedBy == oProject.User.UserName;
			}
			return lEditable;
		}
	}

/// <summary>
/// Handles at most one state, checked in this order: new rows are inserted, deleted rows removed,
/// changed rows updated, and an unchanged stored row returns true without a query. Every failed
/// query is closed and false is returned.
/// </summary>
public override bool Save()
{
	string cSQL = "";
	Vulcan.__Array arguments;
	Vulcan.__Array mandatories;
	if (this.lNew)
	{
		cSQL = "INSERT INTO excel_export_configuration (type, name, description, shared, filter, columns, template_file, template_file_name, sheet_no, data_start_cell, skip_writing_column_headers) values (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?) RETURNING id";
		// The export type is stored by member name, which Load parses back with Enum.Parse.
		arguments = new Vulcan.__Array(new Vulcan.__Usual[] { this.oExportType.ToString(), this.cName, this.cDescription, this.lShared, this.cFilter, Vulcan.__Usual.op_Implicit(this.oIncludedColumns), Vulcan.__Usual.op_Implicit(this.oTemplateFile), this.cTemplateFileName, this.nSheetNumber, this.cDataStartCell, this.lSkipWritingColumnHeaders });
		// One flag per argument in the same order; these eleven must line up with the
		// placeholders.
		mandatories = new Vulcan.__Array(new Vulcan.__Usual[] { false, false, true, false, true, false, true, true, true, true, false });

		var oQuery = new global::Vo.Library.SQLQuery(this.oProject.Connection, cSQL, arguments, mandatories);
		if (!oQuery.Success)
		{
			oQuery.Close();
			return false;
		}
		// nID and lNew are set before the follow-up read, so if that read fails the record already
		// counts as inserted.
		this.nID = checked((int) oQuery.FieldGet(1));
		this.lNew = false;
		oQuery.Close();

		if (this.oTemplateFile != null)
		{
			this.cPathToSavedTemplateFile = this.cPathToSelectedTemplateFile;
			this.cPathToSelectedTemplateFile = "";
		}

		// get data we don't know here, entered by database itself
		oQuery = new global::Vo.Library.SQLQuery(this.oProject.Connection, "SELECT created_at, created_by FROM excel_export_configuration WHERE id=?", new Vulcan.__Array(new Vulcan.__Usual[] { this.nID }), new Vulcan.__Array(new Vulcan.__Usual[] { false }));
		if (!oQuery.Success)
		{
			oQuery.Close();
			return false;
		}
		this.cCreatedAt = global::Library.Functions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("created_at"));
		this.cCreatedBy = oQuery.FieldGetStringByName("created_by");
		oQuery.Close();
	}
	else if (this.lDeleted)
	{
		var oQuery = new global::Vo.Library.SQLQuery(this.oProject.Connection, "DELETE FROM excel_export_configuration WHERE id=?", new Vulcan.__Array(new Vulcan.__Usual[] { this.nID }), false);
		if (!oQuery.Success)
		{
			oQuery.Close();
			return false;
		}
		oQuery.Close();
	}
	else if (this.lHasChanged)
	{
			// The ten base values leave out template_file; it is appended only when the
			// TemplateFile setter ran since the last update, so unchanged bytes are not sent
			// again.
			cSQL = "UPDATE excel_export_configuration SET type=?, name=?, description=?, shared=?, filter=?, columns=?, template_file_name=?, sheet_no=?, data_start_cell=?, skip_writing_column_headers=?";
			arguments = new Vulcan.__Array(new Vulcan.__Usual[] { this.oExportType.ToString(), this.cName, this.cDescription, this.lShared, this.cFilter, Vulcan.__Usual.op_Implicit(this.oIncludedColumns), this.cTemplateFileName, this.nSheetNumber, this.cDataStartCell, this.lSkipWritingColumnHeaders });
			mandatories = new Vulcan.__Array(new Vulcan.__Usual[] { false, false, true, false, true, false, true, true, true, false });

			if (this.lUploadTemplateFile)
			{
					cSQL += ", template_file=?";
					VulcanRTFuncs.Functions.AAdd(arguments, Vulcan.__Usual.op_Implicit(this.oTemplateFile));
					VulcanRTFuncs.Functions.AAdd(mandatories, true);
			}

			// The id goes last because WHERE id=? is the final placeholder, after the optional
			// template_file; arguments and mandatories grow in step to stay aligned.
			cSQL += " WHERE id=?";
			VulcanRTFuncs.Functions.AAdd(arguments, this.nID);
			VulcanRTFuncs.Functions.AAdd(mandatories, false);

			var oQuery = new global::Vo.Library.SQLQuery(oProject.Connection, cSQL, arguments, mandatories);
		if (!oQuery.Success)
		{
			oQuery.Close();
			return false;
		}
		oQuery.Close();
		lHasChanged = false;

		if (this.oTemplateFile != null && !VulcanRTFuncs.Functions.Empty(cPathToSelectedTemplateFile))
		{
			// this is needed so that the (maybe generated or changed) template file is saved in memory.
			this.cPathToSavedTemplateFile = this.cPathToSelectedTemplateFile;
			this.cPathToSelectedTemplateFile = "";
		}

		// Cleared only after a successful update, so a failed save keeps the upload pending.
		lUploadTemplateFile = false;
	}
	return true;
}

	public virtual int ExportColumnCount
	{
		get
		{
			return checked(oExportColumns.Count);
		}
	}

	public virtual string PathToSelectedTemplateFile
	{
		get
		{
			return cPathToSelectedTemplateFile;
		}
		set
		{
			if (!global::Library.Functions.StrEqualsNulls(cPathToSelectedTemplateFile, value))
			{
				cPathToSelectedTemplateFile = value;
				OnPropertyChanged("PathToSelectedTemplateFile", false);
			}
		}
	}

	public virtual IList<ExportColumn> ExportColumns
	{
		get
		{
			return oExportColumns;
		}
	}

	public virtual string[] IncludedColumns
	{
		get
		{
			return oIncludedColumns;
		}
		set
		{
			// The array is stored by reference, not copied, once CompareStringArrays reports a
			// difference.
			if (!global::Library.Functions.CompareStringArrays(oIncludedColumns, value))
			{
				oIncludedColumns = value;
				OnPropertyChanged("IncludedColumns");
			}
		}
	}

public virtual bool ExportHasExportOptions
{
	get
	{
		bool lHasOptions;
		if (oExportType == ExportType.RoomFunction2Excel)
		{
			lHasOptions = false;
		}
		else
		{
			lHasOptions = true;
		}
		return lHasOptions;
	}
}

	public virtual int ExportOptionCount
	{
		get
		{
			return checked(oExportOptions.Count);
		}
	}

/// <summary>
/// Appends at the end, so call order fixes the column order in the select clause, formats and
/// header labels; a dynamic GUI column also raises the header row count to four.
/// </summary>
public virtual void CreateExportColumnDynGUI(DynamicExportAttribute oAttribute)
{
	ExportColumn oExportColumn;
	oExportColumn = new ExportColumnDynGUI(oAttribute);
	oExportColumns.Add(oExportColumn);
}

	public virtual IList<ExportOption> ExportOptions
	{
		get
		{
			return oExportOptions;
		}
	}

	public virtual ExportType ExportType
	{
		get
		{
			return oExportType;
		}
	}

	public virtual string TemplateFileName
	{
		get
		{
			return cTemplateFileName;
		}
		set
		{
			if (!global::Library.Functions.StrEqualsNulls(cTemplateFileName, value))
			{
				cTemplateFileName = value;
				OnPropertyChanged("TemplateFileName");
			}
		}
	}

	/// <summary>
	/// Refreshes only filter and columns from the stored row, without change notifications or
	/// touching lHasChanged; if the query fails, both keep their values.
	/// </summary>
	public virtual void Reload()
	{
		string cSQL = "";

		cSQL = "SELECT filter, columns FROM excel_export_configuration WHERE id = ? ORDER BY name";


		var oQuery = new global::Vo.Library.SQLQuery(this.oProject.Connection, cSQL, new Vulcan.__Array(new Vulcan.__Usual[] { this.nID }));
		if (oQuery.Success)
		{
			cFilter = oQuery.FieldGetStringByName("filter");
			oIncludedColumns = (string[]) Vulcan.__Usual.ToObject(oQuery.FieldGetByName("columns"));
		}
		oQuery.Close();
	}

	public virtual string Filter
	{
		get
		{
			return cFilter;
		}
		set
		{
			if (!global::Library.Functions.StrEqualsNulls(cFilter, value))
			{
				cFilter = value;
				OnPropertyChanged("Filter");
			}
		}
	}

	/// <summary>
	/// Fetches the bytes once from the stored row and caches them; if the query fails or finds no
	/// row, null is returned and the next read queries again.
	/// </summary>
	public virtual byte[]? TemplateFile
	{
		get
		{
			byte[]? argObject;
			if (oTemplateFile == null)
			{
				global::Vo.Library.SQLQuery oQuery = new global::Vo.Library.SQLQuery(oProject.Connection, "SELECT template_file FROM excel_export_configuration WHERE id=?", new Vulcan.__Array(new Vulcan.__Usual[] { this.nID }), default(Vulcan.__Usual), false);
				if (oQuery.Success && !oQuery.EOF)
				{
					oTemplateFile = (byte[]) Vulcan.__Usual.ToObject(oQuery.FieldGetByName("template_file"));
				}
				oQuery.Close();
			}
			argObject = oTemplateFile;
			return argObject;
		}
		set
		{
			// Any assignment, even of the same bytes or null, flags an upload for the next update.
			lUploadTemplateFile = true;
			oTemplateFile = value;
			OnPropertyChanged("TemplateFile");
		}
	}

	/// <summary>
	/// Not written by Save, read by Load or copied by CreateCopy, so it lasts only for this object.
	/// </summary>
	public virtual bool IncludeDeletedRooms
	{
		get
		{
			return lIncludeDeletedRooms;
		}
		set
		{
			lIncludeDeletedRooms = value;
		}
	}

	/// <summary>
	/// Looser than UseTemplateFile in two ways: an empty byte array or a stored file name counts,
	/// yet a selected path alone does not.
	/// </summary>
	public virtual bool HasTemplateFile
	{
		get
		{
			bool argbRetVal;
			argbRetVal = oTemplateFile != null || !string.IsNullOrEmpty(PathToSavedTemplateFile) || !string.IsNullOrEmpty(cTemplateFileName);
			return argbRetVal;
		}
	}

public override string Name
{
	get
	{
		return cName;
	}
	set
	{
		if (!global::Library.Functions.StrEqualsNulls(cName, value))
		{
			cName = value;
			OnPropertyChanged("Name");
		}
	}
}

	public virtual bool Shared
	{
		get
		{
			bool result;
			result = lShared;
			return result;
		}
		set
		{
			if (lShared != value)
			{
				lShared = value;
				OnPropertyChanged("Shared");
			}
		}
	}

	public virtual string PathToSavedTemplateFile
	{
		get
		{
			return cPathToSavedTemplateFile;
		}
		set
		{
			if (!global::Library.Functions.StrEqualsNulls(cPathToSavedTemplateFile, value))
			{
				cPathToSavedTemplateFile = value;
				OnPropertyChanged("PathToSavedTemplateFile", false);
			}
		}
	}

	public virtual int SheetNumber
	{
		get
		{
			return nSheetNumber;
		}
		set
		{
			if (nSheetNumber != value)
			{
				nSheetNumber = value;
				OnPropertyChanged("SheetNumber");
			}
		}
	}

/// <summary>
/// Joins one entry per column in list order, comma-separated: SelectAs for attributes of Type 3,
/// SelectName otherwise. For example, columns with SelectName "a", a Type 3 SelectAs "c" and
/// SelectName "b" give "a, c, b"; no columns give an empty string.
/// </summary>
public virtual string BuildSelectClause()
{
	string cSelect = "";
	int i;
	var loopTo = checked(this.oExportColumns.Count - 1);
	for (i = 0; i <= loopTo; i++)
	{
		ExportColumn oExportColumn = this.oExportColumns[i];
		ExportAttribute attribute = oExportColumn.ExportAttribute;
		if (attribute.Type == 3)
		{
			cSelect += (cSelect.Length == 0 ? "" : ", ") + attribute.SelectAs;
		}
		else
		{
			cSelect += (cSelect.Length == 0 ? "" : ", ") + attribute.SelectName;
		}
	}
	return cSelect;
}

	public virtual bool SkipWritingColumnHeaders
	{
		get
		{
			return lSkipWritingColumnHeaders;
		}
		set
		{
			if (lSkipWritingColumnHeaders != value)
			{
				lSkipWritingColumnHeaders = value;
				OnPropertyChanged("SkipWritingColumnHeaders");
			}
		}
	}

	/// <summary>
	/// Follows UseTemplateFile, so non-empty template bytes or either template path suppress
	/// project headers.
	/// </summary>
	public virtual bool SkipWritingProjectHeaders
	{
		get
		{
			return UseTemplateFile;
		}
	}

	/// <summary>
	/// True for non-empty template bytes or a saved or selected path, even before the template is
	/// saved.
	/// </summary>
	private bool UseTemplateFile
	{
		get
		{
			return (oTemplateFile != null && oTemplateFile.Length > 0)
				|| !VulcanRTFuncs.Functions.Empty(cPathToSavedTemplateFile)
				|| !VulcanRTFuncs.Functions.Empty(cPathToSelectedTemplateFile);
		}
	}

/// <summary>
/// Empties the column and option lists but keeps the list objects, so the Create methods can refill
/// them.
/// </summary>
public virtual void CleanUp()
{
	this.oExportColumns.Clear();
	this.oExportOptions.Clear();
}

public virtual void CreateExportColumnAttribute(Torvoza.Galtenix.Classes.ExportAttribute oAttribute, string cModuleName)
{
	ExportColumn oExportColumn = new ExportColumnAttribute(oAttribute, cModuleName);
	this.oExportColumns.Add(oExportColumn);
}

public virtual void CreateExportOption(string cLabel, Vulcan.__Usual uValue, ExporterType oExporterType)
{
	ExportOption oExportOption = new ExportOption(cLabel, Vulcan.__Usual.ToObject(uValue), oExporterType);
	this.oExportOptions.Add(oExportOption);
}

	/// <summary>
	/// Linear search returning the first option whose Label equals cLabel with string ==, an exact
	/// case-sensitive match; null when the list is null, empty or has no match.
	/// </summary>
	public virtual ExportOption? FindExportOption(string cLabel)
	{
		if (oExportOptions == null || oExportOptions.Count == 0)
		{
			return null;
		}
		var loopTo = checked(oExportOptions.Count - 1);
		for (var i = 0; i <= loopTo; i++)
		{
			if (oExportOptions[i].Label == cLabel)
			{
				return oExportOptions[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Arguments are ignored; one format per column in list order, lining up with the columns of
	/// BuildSelectClause.
	/// </summary>
	public virtual Vulcan.__Array GetColumnFormats(params Vulcan.__Usual[] a)
	{
		var ReturnValue = new Vulcan.__Array(new Vulcan.__Usual[0]);

		var loopTo = checked(oExportColumns.Count - 1);
		for (var i = 0; i <= loopTo; i++)
			VulcanRTFuncs.Functions.AAdd(ReturnValue, this.oExportColumns[i].ColumnFormat);

		return ReturnValue;
	}

	/// <summary>
	/// Creates one empty array per header row and lets each column add its labels into them; with
	/// no columns the empty row arrays come back.
	/// </summary>
	public virtual Vulcan.__Array GetHeaderLabels(params Vulcan.__Usual[] a)
	{
		Vulcan.__Array ReturnValue;
		if (GetHeaderRowCount() == HEADER_ROW_COUNT_DYN_GUI)
		{
			ReturnValue = new Vulcan.__Array(new Vulcan.__Usual[] { new Vulcan.__Array(new Vulcan.__Usual[0]), new Vulcan.__Array(new Vulcan.__Usual[0]), new Vulcan.__Array(new Vulcan.__Usual[0]), new Vulcan.__Array(new Vulcan.__Usual[0]) });
		}
		else
		{
			ReturnValue = new Vulcan.__Array(new Vulcan.__Usual[] { new Vulcan.__Array(new Vulcan.__Usual[0]), new Vulcan.__Array(new Vulcan.__Usual[0]) });
		}
		if (oExportColumns == null || oExportColumns.Count == 0)
		{
			return ReturnValue;
		}
		// The guard above ensures at least one column, so Count - 1 is never negative when cast to
		// uint.
		var loopTo = checked((uint) (oExportColumns.Count - 1));
		for (var i = 0U; i <= loopTo; i++)
			this.oExportColumns[checked((int)i)].AddHeaderLabels(ReturnValue);

		return ReturnValue;
	}

/// <summary>
/// Arguments are ignored; returns four at the first column whose class is ExportColumnDynGUI,
/// otherwise two, also for a null or empty list.
/// </summary>
public virtual int GetHeaderRowCount(params Vulcan.__Usual[] a)
{
	if (oExportColumns == null)
	{
		return HEADER_ROW_COUNT_DEFAULT;
	}
	var loopTo = checked(oExportColumns.Count - 1);
	for (var i = 0; i <= loopTo; i++)
	{
		if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oExportColumns[i]), "EXPORTCOLUMNDYNGUI"))
		{
			return HEADER_ROW_COUNT_DYN_GUI;
		}
	}
	return HEADER_ROW_COUNT_DEFAULT;
}

/// <summary>
/// Fills every stored field except the template bytes, which the TemplateFile getter fetches on
/// demand; fields are written directly, so no change notifications fire. The type column must hold
/// an ExportType member name, or Enum.Parse throws.
/// </summary>
public override bool Load(global::Vo.Library.SQLQuery oQuery)
{
	bool Result;
	this.nID = oQuery.FieldGetIntByName("id");
	this.oExportType = (Torvoza.Galtenix.Classes.Excel.ExportType)Enum.Parse(typeof(Torvoza.Galtenix.Classes.Excel.ExportType), oQuery.FieldGetStringByName("type"));
	this.cName = oQuery.FieldGetStringByName("name");
	this.cDescription = oQuery.FieldGetStringByName("description");
	this.cCreatedAt = global::Library.Functions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("created_at"));
	this.cCreatedBy = oQuery.FieldGetStringByName("created_by");
	this.lShared = oQuery.FieldGetBoolByName("shared");
	this.cFilter = oQuery.FieldGetStringByName("filter");
	this.oIncludedColumns = (string[])Vulcan.__Usual.ToObject(oQuery.FieldGetByName("columns"));
	this.cTemplateFileName = oQuery.FieldGetStringByName("template_file_name");
	this.nSheetNumber = oQuery.FieldGetIntByName("sheet_no");
	this.cDataStartCell = oQuery.FieldGetStringByName("data_start_cell");
	this.lSkipWritingColumnHeaders = oQuery.FieldGetBoolByName("skip_writing_column_headers");
	lNew = false;
	lHasChanged = false;
	Result = true;
	return Result;
}
}
}
