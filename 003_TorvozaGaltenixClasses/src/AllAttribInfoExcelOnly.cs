/*
 * Attribute info used only for Excel, so it produces neither a search attribute nor a record list
 * column. It starts out not importable and becomes importable once a custom import attribute is
 * assigned.
 */
using Vulcan.Internal;
using VulcanRTFuncs;
using Vulcan.VO;
using System.Windows;
using Vulcan;
using static VulcanRTFuncs.Functions;
namespace Torvoza.Galtenix.Classes {
	public class AllAttribInfoExcelOnly : AllAttribInfo {
		public AllAttribInfoExcelOnly (string cName, int nPermissionGroup, int nIncludeOption, __Symbol symVarAccess, int nSymVarType, __Symbol symVarExtra, __Usual uParam, int nWidth, string cFormatType, string cSelect, string cSelectAs, string cTableAndJoin, bool lLeftJoin, __Array aJoinParams, __Array aValueOptions, int nExportType  ) : base( cName,  nPermissionGroup,  nIncludeOption,  symVarAccess,  nSymVarType,  symVarExtra,  uParam,  nWidth,  cFormatType,  cSelect,  cSelectAs,  cTableAndJoin,  lLeftJoin,  aJoinParams,  aValueOptions,  nExportType ) {
			this.lCanImportAttribute = false; // Don't allow all attributes to be imported by default.
		}

		public override ImportAttribute CustomImportAttribute {
			set {
				base.CustomImportAttribute = value;
				// Assigning an empty value turns importing off again.
				this.lCanImportAttribute = !Empty(__Usual.op_Implicit(value)); }
		}

		/// <summary>
		/// Returns null, so callers must skip this attribute when they build searches or list
		/// columns.
		/// </summary>
		public override AbstractSimpleSearchAttribute AsAbstractSimpleSearchAttribute( Project oProject, string cTablePrefix ) {
			return null; }

		public override DBRecordListColumn AsDBRecordListColumn( string cTablePrefix ) {
			return null; }
	} // AllAttribInfoExcelOnly
} // nameSpace
