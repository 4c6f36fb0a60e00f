/*
 * Defines the manager hierarchy, which connects a Project's database connection to the item,
 * search, import, export and record-column lists the rest of the program asks for. Manager holds
 * the project and builds a parent/child LevelItem tree from a factory query. It also offers a
 * cursor protocol over oCurrentQuery (Has, Skip, EndGet) and caches saved searches read from
 * report_saved. OldManager derives every attribute list from the AllAttribInfo array that a
 * subclass returns from _BuildAttribs. NewManager forwards the same requests to an
 * AttributeBuilder. Most Get* members here are defaults that return empty, false or null until a
 * subclass overrides them.
 */
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;
using Vo.Library;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
namespace Torvoza.Galtenix.Classes {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public abstract class Manager {
		/// <summary>
		/// Set once by the constructor and used for the connection by every query here, and for the
		/// shell window in NotifyChange.
		/// </summary>
		protected Project oProject;
		/// <summary>
		/// Cursor read by Has, Skip and EndGet. Nothing in this class assigns it, so a subclass
		/// must open it first, for example in GetItems or GetLevels.
		/// </summary>
		protected SQLQuery oCurrentQuery;
		/// <summary>
		/// Value of report_saved.type used to filter saved searches. While it is empty,
		/// SavedSearches returns null and logs a warning.
		/// </summary>
		protected string cReportSavedType = "";
		/// <summary>
		/// Cache filled by the first successful read of SavedSearches. It is only meaningful while
		/// lSavedSearchesLoaded is true.
		/// </summary>
		protected __Array aSavedSearches;
		protected bool lSavedSearchesLoaded = false;
		/// <summary>
		/// OldManager and NewManager implement these lists in different ways: the first from
		/// _BuildAttribs, the second by delegating to an AttributeBuilder.
		/// </summary>
		public abstract __Array ExportAttributes();

		public abstract __Array SearchAttribs();

		public abstract __Array ImportAttribs();

		public abstract __Array DbRecordColumns(__Array aDontIncludeSyms);

		public abstract __Array DbRecordColumnsVAR(__Array aDontIncludeSyms, __Array aDefaultOnSyms);

		/// <summary>
		/// Runs oFactory.Query with aQueryParams and creates one LevelItem per row. Each item goes
		/// under its parent if the parent was loaded in the same result, otherwise under oTopLevel.
		/// Children keep the row order of the query. It returns false, leaving oTopLevel untouched,
		/// when the query fails.
		/// </summary>
		public virtual bool _BuildLevelTree(LevelItemFactory oFactory, __Array aQueryParams, LevelItem
			oTopLevel) {
			bool RETURN;
			var oQuery = new SQLQuery(oProject.Connection, oFactory.Query, aQueryParams);
			if ((oQuery.Success ? 0 : 1) != 0) {
				oQuery.Close();
				RETURN = false;
			} else {
				__Array aLevelItems;
				uint y;
				uint nCount;
				LevelItem oItem;
				HashMap oHashMap;
				LevelItem oParent;
				aLevelItems = new __Array(new __Usual[0]);
				// Sized at twice the row count to hold every item keyed by ID. checked makes an
				// overflowing product throw instead of wrapping.
				oHashMap = new HashMap((__Usual)checked(oQuery.RowCount * 2));
				while (!oQuery.EOF) {
					oItem = oFactory.Create(oQuery, oProject);
					oQuery.Skip(1);
					VulcanRTFuncs.Functions.AAdd(aLevelItems, __Usual.op_Implicit(oItem));
					oHashMap.Put(checked((uint)oItem.ID), __Usual.op_Implicit(oItem));
				}
				oQuery.Close();
				// A second pass is needed because a child row can come before its parent row. Only
				// after every row is in oHashMap can each parent be looked up.
				nCount = VulcanRTFuncs.Functions.ALen(aLevelItems);
				for (y = 1; y <= nCount; y++) {
					oItem = (LevelItem)__Usual.ToObject(aLevelItems.__GetElement(checked((int)y - 1)));
					// Example: rows (ID 1, no parent), (2, parent 1), (3, parent 9). Items 1 and 3
					// go under oTopLevel, because 9 was not loaded, and item 2 is appended to item
					// 1.
					if ((VulcanRTFuncs.Functions.Empty((__Usual)oItem.ParentID) ? 1 : (oHashMap.ContainsKey(checked((uint)oItem.ParentID)) ? 0 : 1)) !=
						0)
						oTopLevel.AppendChild(oItem);
					else {
						oParent = (LevelItem)__Usual.ToObject(oHashMap.Get(checked((uint)oItem.ParentID)));
						oParent.AppendChild(oItem);
					}
				}
				RETURN = true;
			}
			return RETURN;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual SearchViewWindowResult GetAdvancedSearch(params __Usual[] _u) {
			// The base version only logs and returns null. Callers must treat null as "no advanced
			// search".
			global::Library.Functions.DebugOutput((__Usual)"ERROR. Must be implemented by all sublcasses supporting this");
			return null;
		}

		/// <summary>
		/// The following Get* members, through GetLevelTextValue, are defaults returning "", null
		/// or false. A subclass overrides those it supports.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual string GetItemFuncNo(params __Usual[] _u) {
			string RETURN;
			RETURN = "";
			return RETURN;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual TreeItemDesc GetLevelValue(params __Usual[] _u) {
			return null;
		}

		public virtual bool GetItems(string cQuery) {
			return false;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual string GetItemId(params __Usual[] _u) {
			string RETURN;
			RETURN = "";
			return RETURN;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual string GetItemParentLevelId(params __Usual[] _u) {
			string RETURN;
			RETURN = "";
			return RETURN;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual string GetItemTextValue(params __Usual[] _u) {
			string RETURN;
			RETURN = "";
			return RETURN;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual string GetParentLevelId(params __Usual[] _u) {
			string RETURN;
			RETURN = "";
			return RETURN;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual TreeItemDesc GetItemValue(params __Usual[] _u) {
			return null;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual string GetLevelId(params __Usual[] _u) {
			string RETURN;
			RETURN = "";
			return RETURN;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual bool GetLevels(params __Usual[] _u) {
			bool RETURN;
			RETURN = false;
			return RETURN;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual string GetLevelTextValue(params __Usual[] _u) {
			string RETURN;
			RETURN = "";
			return RETURN;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual bool Has(params __Usual[] _u) {
			bool RETURN;
			// True while oCurrentQuery has rows left. A caller loops Has, reads, then calls
			// Skip(1), and finally calls EndGet to close the query.
			RETURN = ((oCurrentQuery.EOF) ? 0 : 1) != 0;
			return RETURN;
		}

		public virtual void Skip(int nAmmount) {
			oCurrentQuery.Skip(nAmmount);
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void EndGet(params __Usual[] _u) {
			oCurrentQuery.Close();
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void ResetSavedSearches(params __Usual[] _u) {
			// Only clears the flag. The next read of SavedSearches then queries the database again
			// and replaces aSavedSearches.
			lSavedSearchesLoaded = false;
		}

		public Manager(Project oProject)
		: base() {
			this.oProject = oProject;
		}

		public virtual void NotifyChange(__Symbol sNotification) {
			// Late-bound send of the NOTIFY message to the project's shell window, with
			// sNotification as the only argument.
			VulcanRTFuncs.Functions.Send((__Usual)(oProject.ShellWindow), (__Usual)new __Symbol("NOTIFY"), (__Usual)sNotification);
		}

		/// <summary>
		/// Calls this manager's method cMethod by name (late bound, as NotifyChange sends to the
		/// shell window) and returns its result: for callers that can't name the subclass holding it.
		/// </summary>
		public virtual object InvokeMethod(string cMethod, params object[] aArgs) {
			// A null aArgs is treated as no arguments. Each argument is wrapped as a __Usual, and
			// the result is unwrapped back to an object.
			return __Usual.ToObject(VulcanRTFuncs.Functions.Send(__Usual.op_Implicit(this), cMethod, (aArgs ?? new object[0]).Select(o => new __Usual(o)).ToArray()));
		}

		public virtual Project Project {
			get {
				Project RETURN;
				RETURN = oProject;
				return RETURN;
			}
		}

		public virtual __Array SavedSearches {
			get {
				__Array RETURN;
				SQLQuery oQuery;
				SearchViewWindowResult oResult;
				// Without a type there is nothing to filter on, so no query runs.
				if (VulcanRTFuncs.Functions.Empty((__Usual)(cReportSavedType))) {
					global::Library.Functions.DebugOutput((__Usual)(
						"WARNING unable to load saved reports. Set class variable cReportSavedType in manager in order " +
						"to support this."));
					RETURN = null;
				} else if (lSavedSearchesLoaded)
					RETURN = aSavedSearches;
				else {
					// The flag is set before querying, so a failed query leaves an empty array
					// cached until ResetSavedSearches is called.
					lSavedSearchesLoaded = true;
					aSavedSearches = new __Array(new __Usual[0]);
					// Selects the rows of this type that belong to no user or to the current
					// database user, ordered by name.
					oQuery = new SQLQuery(oProject.Connection, "SELECT * from report_saved WHERE type = ? AND (username IS NULL OR" +
						" username = current_user) ORDER BY name", new __Array(new __Usual[] { cReportSavedType }), false);
					if (oQuery.Success) {
						while (!oQuery.EOF) {
							oResult = new SearchViewWindowResult(global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("id")), oProject);
							// A row whose Load returns false is left out of the list, and reading
							// moves on to the next row.
							if (oResult.Load(oQuery))
								VulcanRTFuncs.Functions.AAdd(aSavedSearches, __Usual.op_Implicit((oResult)));
							oQuery.Skip(1);
						}
					}
					oQuery.Close();
					RETURN = aSavedSearches;
				}
				return RETURN;
			}
		}

		public virtual string SavedSearchType {
			get {
				string RETURN;
				RETURN = cReportSavedType;
				return RETURN;
			}
			// Changing the type does not clear the cache. Call ResetSavedSearches so that the next
			// read uses the new type.
			set {
				cReportSavedType = value;
			}
		}


	}



	/// <summary>
	/// Each list method calls _BuildAttribs again and converts each entry with the prefix fields
	/// below. Entries whose conversion comes out empty are dropped.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class OldManager : Manager {

		/// <summary>
		/// Passed to AsDBRecordListColumn. cSearchPrefix and cExportPrefix go to the search and
		/// export conversions. Each defaults to "".
		/// </summary>
		protected string cColumnPrefix = "";
		protected string cSearchPrefix = "";
		protected string cExportPrefix = "";
		public OldManager(Project oProject)
		: base(oProject) {
		}

		/// <summary>
		/// Converts each attribute to a search attribute for oProject and keeps the non-empty
		/// results in _BuildAttribs order.
		/// </summary>
		public override __Array SearchAttribs() {
			__Array RETURN;
			var aSearchAttribs = new __Array(new __Usual[0]);
			var aAttribs = this._BuildAttribs();
			uint y;
			uint nCount = VulcanRTFuncs.Functions.ALen(aAttribs);
			AllAttribInfo oAttrib;
			for (y = 1; y <= nCount; y++) {
				oAttrib = (AllAttribInfo)__Usual.ToObject(aAttribs.__GetElement(checked((int)y - 1)));
				__Usual oSearchAttrib = __Usual.op_Implicit((oAttrib.AsAbstractSimpleSearchAttribute(oProject, cSearchPrefix)));
				if (!VulcanRTFuncs.Functions.Empty(oSearchAttrib))
					VulcanRTFuncs.Functions.AAdd(aSearchAttribs, oSearchAttrib);
			}
			RETURN = aSearchAttribs;
			return RETURN;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual __Array _BuildAttribs(params __Usual[] _u) {
			global::Library.Functions.DebugOutput((__Usual)"ERROR - must be overwritten");
			return null;
		}

		public override __Array DbRecordColumnsVAR(__Array aDontIncludeSyms, __Array aDefaultOnSyms) {
			__Array RETURN;
			var aRecordAttribs = new __Array(new __Usual[0]);
			var aAttribs = this._BuildAttribs();
			uint y;
			uint nCount = VulcanRTFuncs.Functions.ALen(aAttribs);
			AllAttribInfo oAttrib;
			DBRecordListColumn oRecordCol;
			for (y = 1; y <= nCount; y++) {
				oAttrib = (AllAttribInfo)__Usual.ToObject(aAttribs.__GetElement(checked((int)y - 1)));
				oRecordCol = oAttrib.AsDBRecordListColumn(cColumnPrefix);
				// Unlike DbRecordColumns, this also requires oAttrib.nSymVarType to be 0.
				if ((VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRecordCol)) ? 0 : 1) != 0 && oAttrib.nSymVarType == 0)
					if (0u == VulcanRTFuncs.Functions.AScan((__Usual)aDontIncludeSyms, (__Usual)(oRecordCol.NameSym))) {
						// Example: aDontIncludeSyms {#A}, aDefaultOnSyms {#B}, columns A, B, C. A
						// is skipped, B gets IncludeOption 3 and C gets IncludeOption 4.
						if (0u != VulcanRTFuncs.Functions.AScan((__Usual)aDefaultOnSyms, (__Usual)(oRecordCol.NameSym))) {
							oRecordCol.IncludeOption = 3;
						} else {
							oRecordCol.IncludeOption = 4;
						}
						VulcanRTFuncs.Functions.AAdd(aRecordAttribs, __Usual.op_Implicit(oRecordCol));
					}
			}
			RETURN = aRecordAttribs;
			return RETURN;
		}

		public override __Array ImportAttribs() {
			__Array RETURN;
			var oArray = this.ImportAttributesList;
			// ImportAttributesList builds a fresh list on each call. Its items are copied into a
			// VO array here.
			RETURN = global::Library.Functions.ToVoArray(oArray.ToArray());
			return RETURN;
		}

		public virtual ArrayList ImportAttributesList {
			get {
				ArrayList RETURN;
				var oArray = new ArrayList();
				var aAttribs = this._BuildAttribs();
				uint y;
				uint nCount = VulcanRTFuncs.Functions.ALen(aAttribs);
				AllAttribInfo oAttrib;
				ImportAttribute oImportAttrib;
				for (y = 1; y <= nCount; y++) {
					oAttrib = (AllAttribInfo)__Usual.ToObject(aAttribs.__GetElement(checked((int)y - 1)));
					oImportAttrib = oAttrib.AsImportAttribute(oProject);
					if ((VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oImportAttrib)) ? 0 : 1) != 0)
						oArray.Add(oImportAttrib);
				}
				RETURN = oArray;
				return RETURN;
			}
		}

		public override __Array DbRecordColumns(__Array aDontIncludeSyms) {
			__Array RETURN;
			var aRecordAttribs = new __Array(new __Usual[0]);
			var aAttribs = this._BuildAttribs();
			uint y;
			uint nCount = VulcanRTFuncs.Functions.ALen(aAttribs);
			AllAttribInfo oAttrib;
			DBRecordListColumn oRecordCol;
			for (y = 1; y <= nCount; y++) {
				oAttrib = (AllAttribInfo)__Usual.ToObject(aAttribs.__GetElement(checked((int)y - 1)));
				oRecordCol = oAttrib.AsDBRecordListColumn(cColumnPrefix);
				// Keeps every non-empty column whose NameSym is not in aDontIncludeSyms.
				// IncludeOption is left as the conversion set it.
				if ((VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRecordCol)) ? 0 : 1) != 0 && 0u == VulcanRTFuncs.Functions.AScan((__Usual)aDontIncludeSyms, (__Usual)oRecordCol.NameSym))
					VulcanRTFuncs.Functions.AAdd(aRecordAttribs, __Usual.op_Implicit(oRecordCol));
			}
			RETURN = aRecordAttribs;
			return RETURN;
		}

		public override __Array ExportAttributes() {
			__Array RETURN;
			var oArray = new __Array(new __Usual[0]);
			var aAttribs = this._BuildAttribs();
			uint y;
			uint nCount = VulcanRTFuncs.Functions.ALen(aAttribs);
			AllAttribInfo oAttrib;
			ExportAttribute oExportAttrib;
			for (y = 1; y <= nCount; y++) {
				oAttrib = (AllAttribInfo)__Usual.ToObject(aAttribs.__GetElement(checked((int)y - 1)));
				// Converts with cExportPrefix and keeps the non-empty results in _BuildAttribs
				// order.
				oExportAttrib = oAttrib.AsExportAttribute(cExportPrefix);
				if ((VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oExportAttrib)) ? 0 : 1) != 0)
					VulcanRTFuncs.Functions.AAdd(oArray, __Usual.op_Implicit((oExportAttrib)));
			}
			RETURN = oArray;
			return RETURN;
		}

	}

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class NewManager : Manager {

		/// <summary>
		/// Set by the constructor. Every attribute-list override below returns whatever this
		/// builder returns.
		/// </summary>
		protected AttributeBuilder oAttributeBuilder;
		public NewManager(Project oProject, AttributeBuilder oAttributeBuilder)
		: base(oProject) {
			this.oAttributeBuilder = oAttributeBuilder;
		}

		public override __Array SearchAttribs() {
			__Array RETURN;
			RETURN = oAttributeBuilder.SearchAttribs();
			return RETURN;
		}

		public AttributeBuilder AttributeBuilder {
			get {
				AttributeBuilder RETURN;
				RETURN = oAttributeBuilder;
				return RETURN;
			}
		}

		public override __Array ImportAttribs() {
			__Array RETURN;
			RETURN = oAttributeBuilder.ImportAttribs();
			return RETURN;
		}

		public override __Array DbRecordColumns(__Array aDontIncludeSyms) {
			__Array RETURN;
			RETURN = oAttributeBuilder.DbRecordColumns(aDontIncludeSyms);
			return RETURN;
		}

		public override __Array DbRecordColumnsVAR(__Array aDontIncludeSyms, __Array aDefaultOnSyms) {
			__Array RETURN;
			RETURN = oAttributeBuilder.DbRecordColumnsVAR(aDontIncludeSyms, aDefaultOnSyms);
			return RETURN;
		}

		public override __Array ExportAttributes() {
			__Array RETURN;
			RETURN = oAttributeBuilder.ExportAttributes();
			return RETURN;
		}

	}


}
