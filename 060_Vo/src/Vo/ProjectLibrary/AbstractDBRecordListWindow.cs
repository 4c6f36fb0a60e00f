/*
 * Adds extra columns to a database record list whose values do not come from each DBRecord but
 * from a per-row array, aExtraColData, filled from SQL query results. BuildListView numbers the
 * shown extra columns 1..n through DataColIndex. _FillExtraDataForRow builds a row's values in
 * that same order, and _GetExtraColumnValue reads them back by row and DataColIndex.
 * _BuildQueryParts supplies the select and join fragments for these columns, and subclasses supply
 * the query and the row matching that UpdateSelectedItems uses to re-read selected rows.
 * ShowExtraCols hides extra columns by setting their width to zero and remembers their names and
 * widths so they can be restored before column settings are edited or saved.
 */
namespace Vo.ProjectLibrary
{
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;

using Vo.Library;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;

/// <summary>
/// Subclasses must implement _BuildQuery and GetItemIndexByQueryResult, which together let
/// UpdateSelectedItems map query rows back onto list rows.
/// </summary>
public abstract class AbstractDBRecordListWindow : DBRecordListWindow2{
	
	protected bool lShowIfcDataView;
	/// <summary>
	/// One element per list row: row nRowNo (1-based) is element nRowNo-1, and each element is an
	/// array of values ordered by DataColIndex.
	/// </summary>
	protected __Array aExtraColData;
	/// <summary>
	/// Shown extra columns in column order, rebuilt on every BuildListView.
	/// </summary>
	protected __Array aExtraCols;
	/// <summary>
	/// Parallel to aHiddenExtraColWidths: the name at position n was hidden with the width stored
	/// at position n.
	/// </summary>
	protected __Array aHiddenExtraCols;
	protected __Array aHiddenExtraColWidths;
	/// <summary>
	/// True while ShowExtraCols(false) is in effect; both directions of ShowExtraCols use it to
	/// return early when nothing needs to change.
	/// </summary>
	protected bool lExtraColsHidden;
	
	public AbstractDBRecordListWindow():base(){
	
	}
	
	/// <summary>
	/// UpdateSelectedItems passes null for the level and the search result, the selected records,
	/// and an empty array that the method fills with query parameters.
	/// </summary>
	public abstract string _BuildQuery(LevelItem oLevel,__Array aOnlyThisItems,SearchViewWindowResult oAdvancedSearchRes,__Array aParamsOut);
	
	/// <summary>
	/// Must return the 1-based position in aExtraColData of the query's current row, or 0 to skip
	/// that row.
	/// </summary>
	public abstract int GetItemIndexByQueryResult(SQLQuery oQuery);
	
	/// <summary>
	/// Extra columns are recognised by class name and answered from aExtraColData; an empty column
	/// yields "", and every other column falls through to the base lookup.
	/// </summary>
	public override __Usual _GetDBRecordVal(DBRecord oItem,DBRecordListColumn oColIn,uint nRowNo){
		if((bool)(VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oColIn)))) {
			return "";
		} else if ((bool)(VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oColIn),"DBRECORDLISTCOLUMNEXTRA"))){
			return ((__Usual)((this._GetExtraColumnValue(((DBRecordListColumnExtra)oColIn),nRowNo))));
		} else {
			return base._GetDBRecordVal(oItem,oColIn,nRowNo);
		}
	}
	
	/// <summary>
	/// Returns "" when the row is 0 or past the last data row, when the column is hidden, or when
	/// DataColIndex is 0 or beyond that row's length. Example: nRowNo 3 and DataColIndex 2 read
	/// element [2][1].
	/// </summary>
	private object _GetExtraColumnValue(DBRecordListColumnExtra oCol,uint nRowNo){
		if((bool)(((bool)(nRowNo==0U))||((bool)(nRowNo>VulcanRTFuncs.Functions.ALen(aExtraColData))))) {
			return "";
		} if((bool)((oCol.ShowCol==false))) {
			return "";
		} if((bool)(((bool)(oCol.DataColIndex>VulcanRTFuncs.Functions.ALen((__Array)aExtraColData.__GetElement((int)nRowNo-1))))||((bool)(oCol.DataColIndex==0U))))  {
			return "";
		} else {
			return __Usual.ToObject(aExtraColData.__GetElement(new int[]{(int)nRowNo-1,(int)oCol.DataColIndex-1}));
		}
	}
	
	/// <summary>
	/// Each shown extra column with a select attribute contributes a left-join part, a join part,
	/// and ", &lt;select&gt; AS &lt;get&gt;" to SelectPart. Fragments already in
	/// oExistingQueryPartsToAdd are left out. Example: select "t.x" with get "EX1" adds ", t.x AS
	/// EX1", so SelectPart can be appended directly after an existing select list.
	/// </summary>
	public virtual QueryPartsResult _BuildQueryParts(QueryPartsResult oExistingQueryPartsToAdd){
		QueryPartsResult res;
		uint i;
		__Array aExtraDummyParams;
		string cDummyFromClause = "";
		DBRecordListColumnExtra oCol;
		QueryPartsResult oResult;
		StringBuilder sb;
		sb = new StringBuilder();
		oResult = new QueryPartsResult(0,(Project)null);
		for (i=1;i<=VulcanRTFuncs.Functions.ALen(aColumns);i+=1) {
			if((bool)(VulcanRTFuncs.Functions.IsInstanceOfUsual(aColumns.__GetElement((int)i-1),"DBRECORDLISTCOLUMNEXTRA"))) {
				oCol = ((DBRecordListColumnExtra)__Usual.ToObject(aColumns.__GetElement((int)i-1)));
				if((bool)((oCol.ShowCol==false))) {
					continue;
				}
				if((bool)(VulcanRTFuncs.Functions.Empty(oCol.cSelectDataAttribute))) {
					continue;
				}
				// A fresh parameter array per fragment keeps each fragment's parameters paired
				// with it in AddLeftFromPart and AddFromPart.
				aExtraDummyParams = new __Array(new __Usual[0]);
				cDummyFromClause = oCol.GetFromLeftJoinClause(aExtraDummyParams);
				if((bool)((oExistingQueryPartsToAdd == null))) {
					oResult.AddLeftFromPart(cDummyFromClause,aExtraDummyParams);
				} else if((bool)((!oExistingQueryPartsToAdd.ContainsLeftFromPart(cDummyFromClause)))) {
					oResult.AddLeftFromPart(cDummyFromClause,aExtraDummyParams);
				}
				aExtraDummyParams = new __Array(new __Usual[0]);
				cDummyFromClause = oCol.GetFromJoinClause(aExtraDummyParams);
				if((bool)((oExistingQueryPartsToAdd == null))) {
					oResult.AddFromPart(cDummyFromClause,aExtraDummyParams);
				} else if((bool)((!oExistingQueryPartsToAdd.ContainsFromPart(cDummyFromClause)))) {
					oResult.AddFromPart(cDummyFromClause,aExtraDummyParams);
				}
				sb.Append(", ").Append(oCol.cSelectDataAttribute).Append(" AS ").Append(oCol.cGetDataAttribute);
			}
		}
		oResult.SelectPart = sb.ToString();
		res = oResult;
		return res;
	}
	
	/// <summary>
	/// When settings are written without clearing, hidden extra columns are shown first, so their
	/// restored widths are written instead of the zero widths used for hiding.
	/// </summary>
	public override void _WriteColumnSettings(bool lClear){
		if((bool)((lClear==false))) {
			ShowExtraCols(true);
		}
		base._WriteColumnSettings(lClear);
	}
	
	/// <summary>
	/// Produces one value per extra column in aExtraCols that still has ShowCol set, in the same
	/// order BuildListView used to assign DataColIndex.
	/// </summary>
	public virtual __Array _FillExtraDataForRow(SQLQuery oQuery){
		__Array res;
		uint i;
		uint nExtraColsCount = VulcanRTFuncs.Functions.ALen(aExtraCols);
		__Array aRow = new __Array(new __Usual[0]);
		for (i=1;i<=nExtraColsCount;i+=1) {
			DBRecordListColumnExtra oCol = ((DBRecordListColumnExtra)__Usual.ToObject(aExtraCols.__GetElement((int)i-1)));
			if((bool)((oCol.ShowCol==false))) {
				continue;
			}
			// Date and date-time columns go through CSQLQuery's date-time getter, so oQuery must
			// be a CSQLQuery for these types.
			if((bool)((((oCol.Type=="DT"))||((oCol.Type=="D"))))) {
				VulcanRTFuncs.Functions.AAdd(aRow,(__Usual)((CSQLQuery)oQuery).FieldGetDateTimeByName(oCol.cGetDataAttribute));
			}
			else {
				VulcanRTFuncs.Functions.AAdd(aRow,oQuery.FieldGetByName(oCol.cGetDataAttribute));
			}
		}
		res = aRow;
		return res;
	}
	
	/// <summary>
	/// Same routing as _GetDBRecordVal, but returns a plain object for the reflection path.
	/// </summary>
	public override System.Object _GetDBRecordValFromReflection(DBRecord oItem,DBRecordListColumn oCol,uint nRowNo){
		if((bool)(VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oCol)))) {
			return "";
		} else if ((bool)(VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oCol),"DBRECORDLISTCOLUMNEXTRA"))){
			return ((this._GetExtraColumnValue(((DBRecordListColumnExtra)oCol),nRowNo)));
		} else {
			return base._GetDBRecordValFromReflection(oItem,oCol,nRowNo);
		}
	}
	
	[ClipperCallingConvention(new string[] { })]
	public override void BuildListView(params __Usual[] a){
		uint i;
		base.BuildListView();
		uint nExtraColIdx = 1;
		aExtraCols = new __Array(new __Usual[0]);
		for (i=1;i<=VulcanRTFuncs.Functions.ALen(aColumns);i+=1) {
			if((bool)(VulcanRTFuncs.Functions.IsInstanceOfUsual(aColumns.__GetElement((int)i-1),"DBRECORDLISTCOLUMNEXTRA"))) {
				DBRecordListColumnExtra oCol = ((DBRecordListColumnExtra)__Usual.ToObject(aColumns.__GetElement((int)i-1)));
				if((bool)((oCol.ShowCol))) {
					VulcanRTFuncs.Functions.AAdd(aExtraCols,(__Usual.op_Implicit((object)(oCol))));
					oCol.DataColIndex = nExtraColIdx;
					nExtraColIdx+=1;
				}
			}
		}
	}
	
	[ClipperCallingConvention(new string[] { })]
	public override void EditColumnSettings(params __Usual[] a){
		DBRecordListColumnEditor oDLE;
		__Array aBefore;
		__Array aAfter;
		uint i;
		uint count;
		DBRecordListColumn oCol;
		bool lForceRefresh = false;
		aBefore = new __Array(new __Usual[0]);
		aAfter = new __Array(new __Usual[0]);
		count = VulcanRTFuncs.Functions.ALen(aColumns);
		for (i=1;i<=count;i+=1) {
			oCol = ((DBRecordListColumn)__Usual.ToObject(aColumns.__GetElement((int)i-1)));
			if((bool)(((oCol.ShowCol)&&((VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oCol),"DBRECORDLISTCOLUMNEXTRA"))))))  {
				VulcanRTFuncs.Functions.AAdd(aBefore,(__Usual)oCol.NameSym);
			}
		}
		// Hidden columns are restored so the editor sees real widths. The flag is set again
		// because ShowExtraCols(true) clears it and the columns must be re-hidden after the
		// rebuild.
		if((bool)((lExtraColsHidden))) {
			ShowExtraCols(true);
			lExtraColsHidden = true;
		}
		oDLE = new DBRecordListColumnEditor(this,__Usual.op_Implicit(oProject),aColumns);
		oDLE.Show(3);
		// Result 1 keeps the list view's current column order in aSavedColOrder; result 2 writes
		// settings with lClear true.
		if((bool)(((oDLE.Result==1))||((oDLE.Result==2)))) {
			if((bool)((oDLE.Result==2))) {
				_WriteColumnSettings(true);
			}
			else {
				aSavedColOrder = ((__Array)oListView.ColumnOrderArray);
			}
			count = VulcanRTFuncs.Functions.ALen(aColumns);
			for (i=1;i<=count;i+=1) {
				oCol = ((DBRecordListColumn)__Usual.ToObject(aColumns.__GetElement((int)i-1)));
				if((bool)(((oCol.ShowCol)&&((VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oCol),"DBRECORDLISTCOLUMNEXTRA"))))))  {
					VulcanRTFuncs.Functions.AAdd(aAfter,(__Usual)oCol.NameSym);
				}
			}
			// Example: before [X, Y] and after [Y, X] force a refresh; no extra columns after
			// means no forced refresh.
			if((bool)((VulcanRTFuncs.Functions.ALen(aAfter)!=0)))  {
				if((bool)((VulcanRTFuncs.Functions.ALen(aBefore)==0)))  {
					lForceRefresh = true;
				} else if((bool)((VulcanRTFuncs.Functions.ALen(aAfter)!=VulcanRTFuncs.Functions.ALen(aBefore))))  {
					lForceRefresh = true;
				} else {
					count = VulcanRTFuncs.Functions.ALen(aAfter);
					for (i=1;i<=count;i+=1) {
						if((bool)(__Usual.__InexactNotEquals(aAfter.__GetElement((int)i-1),aBefore.__GetElement((int)i-1))))  {
							lForceRefresh = true;
							break;
						}
					}
				}
			}
			lReadColumnSettingsInBuild = false;
			DeleteAllColumns();
			BuildListView();
			// The flag is cleared first because ShowExtraCols(false) returns at once while it is
			// true.
			if((bool)((lExtraColsHidden))) {
				lExtraColsHidden = false;
				ShowExtraCols(false);
			}
			if((bool)((((lForceRefresh)&&((VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(Owner),"REFRESHLISTVIEW"))))))) {
				VulcanRTFuncs.Functions.Send(Owner,(__Usual)new __Symbol("REFRESHLISTVIEW"));
			}
			RefreshListView();
		}
	}
	
	[ClipperCallingConvention(new string[] { })]
	public virtual void IfcSync(params __Usual[] a){
	
	}
	
	/// <summary>
	/// Hiding zeroes the width of each shown extra column and clears its ShowCol, recording its
	/// name and old width. Showing restores the width and ShowCol of each column named in that
	/// record, then empties it. Example: X at width 120 is recorded as [X] and [120], then set back
	/// to 120.
	/// </summary>
	public virtual void ShowExtraCols(bool lShow){
		DBRecordListColumnExtra oCol;
		ListViewColumn oColumn;
		uint i;
		uint count = VulcanRTFuncs.Functions.ALen(aColumns);
		if((bool)((lShow))) {
			if((bool)(!lExtraColsHidden)) {
				return;
			}
			for (i=1;i<=count;i+=1) {
				if((bool)(VulcanRTFuncs.Functions.IsInstanceOfUsual(aColumns.__GetElement((int)i-1),"DBRECORDLISTCOLUMNEXTRA"))) {
					oCol = ((DBRecordListColumnExtra)__Usual.ToObject(aColumns.__GetElement((int)i-1)));
					// AScan yields the 1-based position of the name, or 0 when it was not hidden.
					uint nIdx = VulcanRTFuncs.Functions.AScan(new __Usual[]{(__Usual)aHiddenExtraCols,(__Usual)oCol.NameSym});
					if((bool)((nIdx!=0))) {
						oCol.ShowCol = true;
						oColumn = ((ListViewColumn)__Usual.ToObject(oListView.GetColumn((__Usual)oCol.NameSym)));
						if((bool)((VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oColumn)))))  {
							global::Library.Functions.DebugOutput(new __Usual[]{"ERROR - about to show a column that does not exist in list",(__Usual)oCol.NameSym});
						}
						else {
							oColumn.Width = aHiddenExtraColWidths.__GetElement((int)nIdx-1);
						}
					}
				}
			}
			aHiddenExtraCols = new __Array(new __Usual[0]);
			aHiddenExtraColWidths = new __Array(new __Usual[0]);
			lExtraColsHidden = false;
		}
		else {
			if((bool)(lExtraColsHidden))  {
				return;
			}
			aHiddenExtraCols = new __Array(new __Usual[0]);
			aHiddenExtraColWidths = new __Array(new __Usual[0]);
			for (i=1;i<=count;i+=1) {
				if((bool)(VulcanRTFuncs.Functions.IsInstanceOfUsual(aColumns.__GetElement((int)i-1),"DBRECORDLISTCOLUMNEXTRA"))) {
					oCol = ((DBRecordListColumnExtra)__Usual.ToObject(aColumns.__GetElement((int)i-1)));
					if((bool)((oCol.ShowCol))) {
						oCol.ShowCol = false;
						VulcanRTFuncs.Functions.AAdd(aHiddenExtraCols,(__Usual)oCol.NameSym);
						oColumn = ((ListViewColumn)__Usual.ToObject(oListView.GetColumn((__Usual)oCol.NameSym)));
						if((bool)((VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oColumn)))))  {
							global::Library.Functions.DebugOutput(new __Usual[]{"ERROR: about to hide a column that does not exist:",(__Usual)oCol.NameSym});
							// A column missing from the list view still gets a width entry, 10, so
							// names and widths stay aligned by index.
							VulcanRTFuncs.Functions.AAdd(aHiddenExtraColWidths,10);
						}
						else {
							VulcanRTFuncs.Functions.AAdd(aHiddenExtraColWidths,oColumn.Width);
							oColumn.Width = 0;
						}
					}
				}
			}
			lExtraColsHidden = true;
		}
	}
	
	[ClipperCallingConvention(new string[] { })]
	public override void UpdateSelectedItems(params __Usual[] a){
		__Array aSelectedItems;
		string cDummy = "";
		__Array aParams;
		SQLQuery oQuery;
		uint nIdx;
		__Array aNewExtraData;
		if((bool)((VulcanRTFuncs.Functions.ALen(aExtraCols)!=0)))  {
			aSelectedItems = GetSelectedDBRecords();
			if((bool)((VulcanRTFuncs.Functions.ALen(aSelectedItems)!=0)))  {
				aParams = new __Array(new __Usual[0]);
				cDummy = _BuildQuery(null,aSelectedItems,null,aParams);
				oQuery = new SQLQuery(oProject.Connection,cDummy,aParams,false);
				if((bool)((oQuery.Success==false)))  {
					oQuery.Close();
					return;
				}
				else   {
					
					while ((bool)((oQuery.EOF==false))) {
					
						nIdx = ((uint)GetItemIndexByQueryResult(oQuery));
						if((bool)(((nIdx!=0)&&((nIdx<=VulcanRTFuncs.Functions.ALen(aExtraColData))))))  {
							aNewExtraData = _FillExtraDataForRow(oQuery);
							aExtraColData.__SetElement((__Usual)aNewExtraData,(int)nIdx-1);
						}
						oQuery.Skip(1);
					}
					oQuery.Close();
				}
			}
		}
		base.UpdateSelectedItems();
	}
	
}
}
