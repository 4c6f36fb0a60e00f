/*
 * Holds one stored value of a dynamically defined field, keyed by flag, group, group element and
 * field numbers, and writes it back to a table with parameterized INSERT, UPDATE or DELETE
 * statements. A record is built either from a query row, as an existing row completed from the
 * window's field cache, or from a field cache entry, as a new row not yet stored. The one-letter
 * type code picks the data column and how the value is read and returned. The Value setter tracks
 * changes, and Save gets a statement from GetSaveQueryInfo, runs it, and updates the new and
 * changed flags in OnSaveSuccess. A second abstract class keeps rows with empty values instead of
 * deleting them.
 */
using System;
using System.Linq;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Classes;
using Domain.DynGui;
using Torvoza.Galtenix.Library;
using Vo.Library;
using Library;
using Domain.Services.DynGUI;
using Domain.Services;
using Infrastructure.DynGUI;
using Infrastructure;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes {
/// <summary>
/// Subclasses implement only InitializeSettings; Save is sealed, so the save flow itself stays
/// here.
/// </summary>
public abstract class DynamicFieldData : DBRecord, IDynamicFieldData 
{
	protected string cFlag_no;
	protected string cGroup_no;
	protected string cGroup_element_no;
	protected string cField_no;
	/// <summary>
	/// Holds the value in stored form: dates are kept as DToS strings and turned back into dates
	/// only by Value for type "P". For type "X" it holds the html column, while cTextData holds the
	/// text column.
	/// </summary>
	protected Vulcan.__Usual uVal;

	protected string cUnitType;
	protected string cUnitName;
	protected string cUnitPrefix;
	/// <summary>
	/// Comes from the field cache. A value above zero, together with a non-null cUnitName, makes
	/// numeric saves wrap the value in convert_to_data_type with the unit parameters.
	/// </summary>
	protected int nDataUnitType;
	protected Infrastructure.DynGUI.MarkType nMarkType;
	protected string cTextData;

	/// <summary>
	/// aIdParams names extra key columns and aIdValues gives their values in the same order. Each
	/// name adds one placeholder to every save statement and each value fills one, so the two
	/// arrays must have equal length.
	/// </summary>
	protected Vulcan.__Array aIdParams;
	protected Vulcan.__Array aIdValues;

	/// <summary>
	/// Concatenated unquoted into every save statement; the constructors only give it an empty
	/// default.
	/// </summary>
	protected string cDataTable;
	/// <summary>
	/// Data column that holds the value, derived from the type code by the FieldType setter.
	/// </summary>
	protected string cDataAttribute;
	protected string cType;
	protected string cToolTipText;

	protected bool lReadOnly;

/// <summary>
/// Builds an existing record from a query row. InitializeSettings runs before Load, so it sees only
/// the empty defaults and not the ids. GetField must come after Load because it looks the field up
/// by the four ids just loaded. If no cache entry is found, nDataUnitType stays 0 and no unit
/// conversion is applied on save.
/// </summary>
public DynamicFieldData(Vo.Library.SQLQuery oQuery, Project oProject, DBItem oItem, Domain.DynGui.WindowCache oWindowCache)
: base(0, oProject)
{
	cFlag_no = "";
	cGroup_no = "";
	cGroup_element_no = "";
	cField_no = "";
	cUnitType = "";
	cUnitName = "";
	cUnitPrefix = "";
	nMarkType = Infrastructure.DynGUI.MarkType.None;
	cTextData = "";
	cDataTable = "";
	cDataAttribute = "";
	cType = "";
	cToolTipText = "";
	lReadOnly = false;
	InitializeSettings(oItem);
	Load(oQuery);
	Domain.DynGui.FieldCache oFC;
	oFC = oWindowCache.GetField(cFlag_no, cGroup_no, cGroup_element_no, cField_no);
	if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)(object)oFC))
	{
		nDataUnitType = (int)((Vulcan.__Usual)oFC.DataUnitType);
		Label = oFC.Label;
	}
	// Loaded records start as stored and unchanged, so Save writes nothing until Value changes or
	// the record is marked deleted.
	lNew = false;
	lDeleted = false;
	lHasChanged = false;
}

/// <summary>
/// Builds a record for a field that has no stored row yet; lNew makes the first Save an INSERT.
/// uVal is not assigned here.
/// </summary>
public DynamicFieldData(Domain.DynGui.FieldCache oFC, Project oProject, DBItem oItem) : base(0, oProject)
{
	cFlag_no = "";
	cGroup_no = "";
	cGroup_element_no = "";
	cField_no = "";
	cUnitType = "";
	cUnitName = "";
	cUnitPrefix = "";
	nMarkType = Infrastructure.DynGUI.MarkType.None;
	cTextData = "";
	cDataTable = "";
	cDataAttribute = "";
	cType = "";
	cToolTipText = "";
	lReadOnly = false;
	InitializeSettings(oItem);
	cFlag_no = oFC.GroupElement.Group.Flag.FlagNo;
	cGroup_no = oFC.GroupElement.Group.GroupNo;
	cGroup_element_no = oFC.GroupElement.GroupElementNo;
	cField_no = oFC.FieldNo;
	Label = oFC.Label;
	// Sets both the type code and the data column from the cache's field type.
	FieldType = FieldDataTypeHelper.GetFieldDatabaseValue(oFC.Type);
	nDataUnitType = (int)((Vulcan.__Usual)oFC.DataUnitType);
	lNew = true;
	lDeleted = false;
	lHasChanged = false;
}

/// <summary>
/// Returns false without touching any field when the query is empty. FieldType is assigned before
/// the branches because its setter sets cType, which picks the column: "N" reads numeric_data as a
/// float, "l" reads logical_data, "X" reads html_data plus text_data, and any other code reads
/// text_data.
/// </summary>
public override bool Load(Vo.Library.SQLQuery oQuery)
{
	if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)(object)oQuery))
		return false;
	cFlag_no = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("flag_no"));
	cGroup_no = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("group_no"));
	cGroup_element_no = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("group_element_no"));
	cField_no = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("field_no"));
	FieldType = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("type"));
	if (cType == "N")
		uVal = (Vulcan.__Usual)global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("numeric_data"));
	else if (cType == "l")
		uVal = (Vulcan.__Usual)global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("logical_data"));
	else if (cType == "X")
	{
		uVal = (Vulcan.__Usual)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("html_data"));
		cTextData = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("text_data"));
	}
	else
		uVal = (Vulcan.__Usual)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("text_data"));
	return true;
}

/// <summary>
/// Returns true when there is nothing to write: the record is read-only, unchanged and not deleted,
/// or GetSaveQueryInfo gives no query (a new record that is also deleted). Only a failed statement
/// returns false. The flags then stay as they were, so a later Save tries the same statement again.
/// </summary>
public sealed override bool Save()
{
	QueryInfo oQueryInfo;
	Vo.Library.SQLQuery oQuery;
	if (ReadOnly)
		return true;
	if (!lHasChanged && !lDeleted)
		return true;
	oQueryInfo = GetSaveQueryInfo();
	if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)(object)oQueryInfo))
		return true;
	oQuery = new Vo.Library.SQLQuery(oProject.Connection, oQueryInfo.Query, oQueryInfo.Params, (Vulcan.__Usual)oQueryInfo.ReplaceEmptyWithNull);
	if (!oQuery.Success)
	{
		oQuery.Close();
		return false;
	}
	oQuery.Close();
	// Runs only after success, so lNew and lHasChanged change only when the database did.
	OnSaveSuccess(oQueryInfo);
	return true;
}

/// <summary>
/// Deletes by the four ids plus one condition per extra key column. Example: aIdParams {"item_id"}
/// and aIdValues {7} end the query with "field_no=?  AND item_id=?", with parameters flag, group,
/// element, field and 7. Each parameter gets one false entry in the replace-empty-with-null list.
/// </summary>
[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
protected virtual QueryInfo GetSaveDelete(params Vulcan.__Usual[] a)
{
	IdConditionBlock d = new IdConditionBlock();
	QueryInfo oQueryInfo;
	Vulcan.__Array aParams;
	Vulcan.__Array aReplaceEmptyWithNullFlags;
	string cQuery;
	d.cIdQuery = "";
	VulcanRTFuncs.Functions.AEval(aIdParams, d);
	aParams = global::Library.Functions.ArrayMerge(new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)cFlag_no, (Vulcan.__Usual)cGroup_no, (Vulcan.__Usual)cGroup_element_no, (Vulcan.__Usual)cField_no }), aIdValues);
	cQuery = "DELETE FROM " + cDataTable + " WHERE flag_no=? AND group_no=? AND group_element_no=? AND field_no=? " + d.cIdQuery;
	aReplaceEmptyWithNullFlags = new Vulcan.__Array(new Vulcan.__Usual[0]);
	for (int i = 1; i <= aParams.Count; i++)
		aReplaceEmptyWithNullFlags.Add((Vulcan.__Usual)false);
	oQueryInfo = new QueryInfo(QueryInfo.DELETE, cQuery, aParams, aReplaceEmptyWithNullFlags);
	return oQueryInfo;
}

[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
protected virtual QueryInfo GetSaveUpdate(params Vulcan.__Usual[] a)
{
	IdConditionBlock d = new IdConditionBlock();
	QueryInfo oQueryInfo;
	Vulcan.__Array aParams;
	Vulcan.__Array aReplaceEmptyWithNullFlags;
	string cQuery;
	d.cIdQuery = "";
	VulcanRTFuncs.Functions.AEval(aIdParams, d);
	// The parameters built below must follow the placeholders in this order: the value (plus four
	// unit parameters when converting), the four ids, then the extra key values. An empty
	// cUnitName is not null, so it still selects the conversion.
	cQuery = "UPDATE " + cDataTable + " SET " + cDataAttribute + " = " + ((cDataAttribute == "numeric_data" && nDataUnitType > 0 && cUnitName != null) ? "convert_to_data_type(?,?,?,?,?) " : "? ") + "WHERE flag_no=? AND group_no=? AND group_element_no=? AND field_no=? " + d.cIdQuery;
	aParams = new Vulcan.__Array(new Vulcan.__Usual[] { uVal });
	if (cDataAttribute == "numeric_data" && nDataUnitType > 0 && cUnitName != null)
		global::Library.Functions.ArrayAdd(aParams, new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)cUnitType, (Vulcan.__Usual)cUnitName, (Vulcan.__Usual)cUnitPrefix, (Vulcan.__Usual)nDataUnitType }));
	global::Library.Functions.ArrayAdd(aParams, new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)cFlag_no, (Vulcan.__Usual)cGroup_no, (Vulcan.__Usual)cGroup_element_no, (Vulcan.__Usual)cField_no }));
	global::Library.Functions.ArrayAdd(aParams, aIdValues);
	aReplaceEmptyWithNullFlags = new Vulcan.__Array(new Vulcan.__Usual[0]);
	for (int i = 1; i <= aParams.Count; i++)
		aReplaceEmptyWithNullFlags.Add((Vulcan.__Usual)false);
	oQueryInfo = new QueryInfo(QueryInfo.UPDATE, cQuery, aParams, aReplaceEmptyWithNullFlags);
	return oQueryInfo;
}

[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
protected virtual QueryInfo GetSaveInsert(params Vulcan.__Usual[] a)
{
	IdColumnsBlock d = new IdColumnsBlock();
	QueryInfo oQueryInfo;
	Vulcan.__Array aParams;
	Vulcan.__Array aReplaceEmptyWithNullFlags;
	string cQuery;
	d.cIdQuery = "";
	d.cIdQueryParam = "";
	VulcanRTFuncs.Functions.AEval(aIdParams, d);
	// Column and VALUES lists are built in parallel: four ids, then each extra key column with one
	// ",?", then the data column as a single ? or the five-argument conversion. Example: one extra
	// key and no conversion give six columns and "VALUES (?,?,?,?,?,?)".
	cQuery = "INSERT INTO " + cDataTable + " (flag_no, group_no, group_element_no, field_no " + d.cIdQuery + ", " + cDataAttribute + ") " + "VALUES (?,?,?,?" + d.cIdQueryParam + ((cDataAttribute == "numeric_data" && nDataUnitType > 0 && cUnitName != null) ? " ,convert_to_data_type(?,?,?,?,?)" : ",?") + ")";
	// Parameters follow the same order: ids, extra key values, the value, then unit parameters,
	// which sit last because the conversion call is the last placeholder group.
	aParams = global::Library.Functions.ArrayMerge(new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)cFlag_no, (Vulcan.__Usual)cGroup_no, (Vulcan.__Usual)cGroup_element_no, (Vulcan.__Usual)cField_no }), aIdValues);
	aParams.Add(uVal);
	if (cDataAttribute == "numeric_data" && nDataUnitType > 0 && cUnitName != null)
		global::Library.Functions.ArrayAdd(aParams, new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)cUnitType, (Vulcan.__Usual)cUnitName, (Vulcan.__Usual)cUnitPrefix, (Vulcan.__Usual)nDataUnitType }));
	aReplaceEmptyWithNullFlags = new Vulcan.__Array(new Vulcan.__Usual[0]);
	for (int i = 1; i <= aParams.Count; i++)
		aReplaceEmptyWithNullFlags.Add((Vulcan.__Usual)false);
	oQueryInfo = new QueryInfo(QueryInfo.INSERT, cQuery, aParams, aReplaceEmptyWithNullFlags);
	return oQueryInfo;
}

public virtual QueryInfo GetSaveQueryInfo()
{
	// A record that is not yet stored is inserted, even when its value is empty, unless it is
	// marked deleted, in which case there is nothing to write. A stored
	// record whose value is empty is deleted instead of updated.
	if (lNew && lDeleted)
		return null;
	if (lNew)
		return GetSaveInsert();
	else if (VulcanRTFuncs.Functions.Empty(uVal) || lDeleted)
		return GetSaveDelete();
	else
		return GetSaveUpdate();
}

/// <summary>
/// After a delete the row is gone, so lNew becomes true and a later non-empty value is inserted
/// again; after an insert, the next save is an update. lDeleted is not cleared, so a deleted record
/// that became new yields no further query.
/// </summary>
public virtual void OnSaveSuccess(QueryInfo oQueryInfo)
{
	if (oQueryInfo.Type == QueryInfo.DELETE)
		lNew = true;
	else if (oQueryInfo.Type == QueryInfo.INSERT)
		lNew = false;
	lHasChanged = false;
}

public virtual Vulcan.__Usual Value {
	// Type "P" values are stored as DToS strings and returned as dates through SToD; every other
	// type returns the stored value unchanged.
	get 
	{
		if (cType == "P") // Datum
			return (Vulcan.__Usual)VulcanRTFuncs.Functions.SToD((string)uVal);
		return uVal;
	}
	set 
	{
		// Ignored without error when read-only. Dates are stored as DToS strings. lHasChanged is
		// set only when the value differs: a NIL old value counts as a change, strings compare
		// with StrEquals, and other types use inexact inequality. Assigning an equal value
		// therefore leaves the record unchanged, and Save skips it.
		Vulcan.__Usual newVal = value;
		if (ReadOnly)
			return;
		if (VulcanRTFuncs.Functions.IsDate(newVal))
			newVal = (Vulcan.__Usual)VulcanRTFuncs.Functions.DToS((Vulcan.__VODate)newVal);
		if (VulcanRTFuncs.Functions.IsNil(uVal))
		{
			lHasChanged = true;
			uVal = newVal;
		}
		else if (VulcanRTFuncs.Functions.IsString(newVal) && !global::Library.Functions.StrEquals((string)newVal, (string)uVal)) 
		{
			lHasChanged = true;
			uVal = newVal;
		}
		else if (!VulcanRTFuncs.Functions.IsString(newVal) && Vulcan.__Usual.__InexactNotEquals(newVal, uVal)) 
		{
			lHasChanged = true;
			uVal = newVal;
		}
	}
}

public virtual object ValueAsObject {
		get 
		{
			return Vulcan.__Usual.ToObject(uVal);
		}
		set 
		{
			// Goes through Value, so the read-only check, date conversion and change tracking
			// apply to object input too.
			Value = (Vulcan.__Usual)value;
	}
}

public virtual Vulcan.__Usual OverwrittenValue {
	get {
		// For type "X", returns the plain text column instead of the html value kept in uVal.
		if (cType == "X")
			return (Vulcan.__Usual)cTextData;
		return Value;
	}
}

public virtual object OverwrittenValueAsObject {
	get {
		return Vulcan.__Usual.ToObject(OverwrittenValue);
	}
}
public virtual string StringValue { 
	// Reads uVal directly, so type "P" returns the stored date string, not a date; numeric and
	// logical types throw.
	get 
	{
		if (cType == "l" || cType == "N")
		{
			throw new ApplicationException("Cannot get string value from non string field");
		}

		string sRtn = (string)uVal;
		return (sRtn);
	}
	set
	{
		if (cType == "l" || cType == "N")
		{
			throw new ApplicationException("Cannot assing string value to non string field");
		}
		// Goes through Value, so change tracking applies.
		this.Value = (Vulcan.__Usual)value;
	}
}
public virtual string ValueStr { 
	get {
		string sVal;
		// Uses Value, so a type "P" field is formatted from its date, not from the stored string.
		sVal = VulcanRTFuncs.Functions.AsString(this.Value);
		return sVal;
	} 
}
/// <summary>
/// The label of the field's definition (FieldCache).
/// </summary>
public virtual string Label { get; set; }

public virtual string ToolTipText { 
	get { 
		return (cToolTipText); 
	}
	set { cToolTipText = value; } 
}

/// <summary>
/// Checked by Save, the Value setter and the unit setters.
/// </summary>
public virtual bool ReadOnly
{
    get
    {
        return (lReadOnly);
    }
}

public virtual Infrastructure.DynGUI.MarkType MarkType
{
    get
    {
        return (nMarkType);
    }
}

public virtual void Revert()
{

}

public virtual string FieldNo
{
    get
    {
        return (cField_no);
    }
}

public virtual string GroupNo
    {
        get
        {
            return (cGroup_no);
        }
    }
public virtual string GroupElementNo
    {
        get
        {
            return (cGroup_element_no);
        }
    }
public virtual string FlagNo
    {
        get
        {
            return (cFlag_no);
        }
    }

/// <summary>
/// Unit changes are ignored when read-only and do not set lHasChanged, so they reach the database
/// only together with a value change or a delete.
/// </summary>
public virtual string UnitType
    {
        get
        {
            return (cUnitType);
        }
        set
        {
            if (!ReadOnly)
            {
                cUnitType = value;
            }
        }
    }

    public virtual string UnitName
    {
        get
        {
            return (cUnitName);
        }
        set
        {
            if (!ReadOnly)
            {
                cUnitName = value;
            }
        }
    }
    public virtual string UnitPrefix
    {
        get
        {
            return (cUnitPrefix);
        }
        set
        {
            if (!ReadOnly)
            {
                cUnitPrefix = value;
            }
        }
    }

/// <summary>
/// The getter returns the data column, not the code that was set: setting "N" makes it return
/// "numeric_data", and any unknown code maps to "text_data".
/// </summary>
public virtual string FieldType
    {
        get
        {
            return (cDataAttribute);
        }
        set
        {
            cType = value;
            // Check if it is a numeric field
            if (value == "N")
                cDataAttribute = "numeric_data";
            else if (value == "l")
                cDataAttribute = "logical_data";
            else if (value == "X")
                cDataAttribute = "html_data";
            else 
                cDataAttribute = "text_data";
        }
    }

    /// <summary>
    /// Called first by both constructors, before the ids and type are set.
    /// </summary>
    public abstract void InitializeSettings(DBItem oItem);

/// <summary>
/// Throws unless oItem is non-empty, an object and an instance of the class named by sObjectType;
/// otherwise returns true, so it serves as a guard.
/// </summary>
public virtual bool _CheckItem(DBItem oItem, Vulcan.__Symbol sObjectType)
{
	if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)(object)oItem) || !VulcanRTFuncs.Functions.IsObject((Vulcan.__Usual)(object)oItem) || !VulcanRTFuncs.Functions.IsInstanceOf((object)oItem, (string)sObjectType))
	{
		throw new ApplicationException(string.Concat("Wrong item given. Expexted ", VulcanRTFuncs.Functions.AsString((Vulcan.__Usual)sObjectType), " - got: ", VulcanRTFuncs.Functions.AsString((Vulcan.__Usual)(object)oItem))); 
	}
	return (true);
}

/// <summary>
/// Used with AEval over aIdParams; its state carries across elements, so each column name appends "
/// AND name=?". Example: {"a","b"} gives " AND a=? AND b=?".
/// </summary>
private sealed class IdConditionBlock : Vulcan.Codeblock
{
	public string cIdQuery;

	internal IdConditionBlock() : base(1)
	{
	}

	public override Vulcan.__Usual Eval(params Vulcan.__Usual[] a)
	{
		Vulcan.__Usual aParam = Vulcan.Codeblock._BlockArg(a, 0);
		cIdQuery = (string)((Vulcan.__Usual)cIdQuery + ((Vulcan.__Usual)" AND " + aParam + (Vulcan.__Usual)"=?"));
		return (Vulcan.__Usual)cIdQuery;
	}
}

/// <summary>
/// Each column name appends ", name" to cIdQuery and ",?" to cIdQueryParam, keeping the two lists
/// the same length; {"a","b"} gives ", a, b" and ",?,?".
/// </summary>
private sealed class IdColumnsBlock : Vulcan.Codeblock
{
	public string cIdQuery;
	public string cIdQueryParam;

	internal IdColumnsBlock() : base(1)
	{
	}

	public override Vulcan.__Usual Eval(params Vulcan.__Usual[] a)
	{
		Vulcan.__Usual elem = Vulcan.Codeblock._BlockArg(a, 0);
		cIdQuery = (string)((Vulcan.__Usual)cIdQuery + ((Vulcan.__Usual)", " + elem));
		cIdQueryParam = cIdQueryParam + ",?";
		return (Vulcan.__Usual)cIdQueryParam;
	}
}
}

/// <summary>
/// Keeps a stored row when its value becomes empty: the empty value is written with an UPDATE, and
/// only an explicit delete removes the row.
/// </summary>
public abstract class DynamicFieldDataNoDeleteOnEmpty : DynamicFieldData
{
public DynamicFieldDataNoDeleteOnEmpty(Vo.Library.SQLQuery oQuery, Project oProject, DBItem oItem, Domain.DynGui.WindowCache oWindowCache) 
: 
base(oQuery, oProject, oItem, oWindowCache)
{

}

public DynamicFieldDataNoDeleteOnEmpty(Domain.DynGui.FieldCache oFC, Project oProject, DBItem oItem) 
: 
base(oFC, oProject, oItem)
{

}

/// <summary>
/// GetSaveQueryInfo calls this both for an empty value and for a deletion; lDeleted tells the two
/// apart.
/// </summary>
[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
protected override QueryInfo GetSaveDelete(params Vulcan.__Usual[] a)
{
	QueryInfo oQueryInfo;
	if (lDeleted)
		oQueryInfo = base.GetSaveDelete();
	else
		oQueryInfo = GetSaveUpdate();
	return oQueryInfo;
}
}
}
