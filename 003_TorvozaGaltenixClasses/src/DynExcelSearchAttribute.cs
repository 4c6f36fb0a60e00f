/*
 * Search attribute for dynamic fields whose column lives in a prefixed table that needs no extra
 * join. The column name is built from the table prefix and the field's numbers.
 */
using Vulcan.Internal;
using VulcanRTFuncs;
using Vulcan.VO;
using System.Windows;
using Library;
using Domain.DynGui;
using Vulcan;
using static VulcanRTFuncs.Functions;
using static Library.Functions;
namespace Torvoza.Galtenix.Classes {
	public class DynExcelSearchAttribute : DynamicFieldSearchAttribute {
		protected string cDynTablePrefix = "";
		public DynExcelSearchAttribute (Project oProject, string cName, string cDynTablePrefix  ) : base( oProject,  cName ) {
			this.cDynTablePrefix = cDynTablePrefix;
			if ( Empty( cDynTablePrefix ) ) {
				DebugOutput( "ERROR: Empty table prefix. Search will fail!" ); }
		}

		public override FieldCache FieldCache {
			set {
				base.FieldCache = value;  // This sets up most variables.
				// The numbers are concatenated as text: prefix "d_" with flag 1, group 2, group
				// element 3 and field 4 gives "d_1234".
				this.cDataAttribute = this.cDynTablePrefix + value.FlagNo + value.GroupNo + value.GroupElementNo + value.FieldNo; }
		}

		/// <summary>
		/// Both join methods return an empty string and add no parameters.
		/// </summary>
		public override string GetFromJoinClause( __Array aParams ) {
			return ""; }

		public override string GetFromLeftJoinClause( __Array aParams ) {
			return ""; }
	} // DynExcelSearchAttribute
} // nameSpace
