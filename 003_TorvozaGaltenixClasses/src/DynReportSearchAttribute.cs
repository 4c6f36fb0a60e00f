/*
 * Search attribute for dynamic fields that selects rows by flag, group, group element and field
 * number plus a value comparison, with no extra joins.
 */
using Vulcan.Internal;
using VulcanRTFuncs;
using Vulcan.VO;
using System.Windows;
using Vulcan;
using static VulcanRTFuncs.Functions;
namespace Torvoza.Galtenix.Classes {
	/// <summary>Select Dyn atribute</summary>
	public class DynReportSearchAttribute : DynamicFieldSearchAttribute {
		public DynReportSearchAttribute (Project oProject, string cName  ) : base( oProject,  cName ) {
			return; }

		public override string GetWhereCondition( __Array aParams, string cOperator, __Usual uValue ) {
			string oReturn;
			var cUse = "";
			__Usual uOut = "";
			// The four key numbers are added to aParams in placeholder order, followed by the
			// compared value.
			cUse = "flag_no=? AND group_no=? AND group_element_no=? AND field_no=? AND " + cDataAttributeNoTable + " " + cOperator + " ?";
			AAdd( aParams, oFieldCache.FlagNo );
			AAdd( aParams, oFieldCache.GroupNo );
			AAdd( aParams, oFieldCache.GroupElementNo );
			AAdd( aParams, oFieldCache.FieldNo );
			// ILIKE trims the value, maps "*" to "%" and wraps it in "%": " a*b " becomes "%a%b%".
			// Unlike the base class, "?" is not mapped. Other operators bind the value unchanged.
			if ( InStr( "ILIKE", cOperator ) ) {
				uOut = AsString( uValue );
				uOut = AllTrim( AsString( uOut ) );
				uOut = StrTran( uOut, "*", "%" );
				if ( AsString( uOut ).Length != 0 ) {
					uOut = "%" + uOut + "%"; } }
			else {
				uOut = uValue;  }
			AAdd( aParams, uOut );
			oReturn = cUse;
			return oReturn; }


		public override string GetFromJoinClause( __Array aParams ) {
			return ""; }

		public override string GetFromLeftJoinClause( __Array aParams ) {
			return ""; }
	} // DynReportSearchAttribute
} // nameSpace
