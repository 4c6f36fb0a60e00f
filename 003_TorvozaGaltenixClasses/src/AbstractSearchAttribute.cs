/*
 * Base for search attributes that turns an operator and a value into a SQL WHERE fragment with "?"
 * placeholders. Bound values are appended to the caller's aParams in the same order as their
 * placeholders. The operator class supplies the operator list, the value field type and an
 * optional COALESCE default. Subclasses supply the FROM join clauses.
 */
using Vulcan.Internal;
using VulcanRTFuncs;
using Vulcan.VO;
using System.Windows;
using Vulcan;
using static VulcanRTFuncs.Functions;
using static Library.Functions;
namespace Torvoza.Galtenix.Classes {
	public abstract class AbstractSearchAttribute : AbstractAttributeClass {
		protected OperatorClass oOperatorClass;
		protected __Array aValueOptions;
		protected string cDataAttribute = ""; // The full string to select the data with. 
		public AbstractSearchAttribute( Project oProject, string cName ) : base( oProject,  cName ) {
			return; }

		public virtual string GetWhereCondition( __Array aParams, string cOperator, __Usual uValue ) {
			return (string) BuildWhereCondition( aParams, cOperator, uValue, this.cDataAttribute ); }

		public virtual __Array OperatorOptions {
			get {
				return oOperatorClass.Operators; }
		} // OperatorOptions


		/// <summary>
		/// For ILIKE, the value " ab*c? " becomes "%ab%c_%": it is trimmed, "*" and "?" are mapped
		/// to SQL wildcards, then wrapped in "%". A blank value stays empty.
		/// </summary>
		public virtual __Usual BuildWhereCondition( __Array aParams, string cOperator, __Usual uValue, string cDataAttribute ) {
			__Usual oReturn;
			var cCoalesce = "";
			__Usual uOut = "";
			var cConditionReturn = "";
			cCoalesce = oOperatorClass.DefaultCoalesceVal;
			if ( Empty( cCoalesce ) ) {
				cConditionReturn = cDataAttribute + " " + cOperator + " ?"; }
			else {
				cConditionReturn = "COALESCE(" + cDataAttribute + ", " + cCoalesce + ") " + cOperator + " ?"; }
			// Any operator containing "IS NULL" takes no parameter, and its condition is rebuilt
			// below without COALESCE.
			if ( !InStr( "IS NULL", cOperator ) ) {
				uOut = uValue; // Just pass the value in escaped. All values will be correct form the value field.
				if ( InStr( "ILIKE", cOperator ) ) {
					uOut = AllTrim( AsString( uOut ) );
					uOut = StrTran( uOut, "*", "%" );
					uOut = StrTran( uOut, "?", "_" );
					if ( AsString( uOut ).Length != 0 ) {
						uOut = "%" + uOut + "%"; } }
				else if ( InStr( "SIMILAR", cOperator ) ) {
					uOut = AsString( uValue );
					uOut = StrTran( uOut, "*", "%" );
					uOut = StrTran( uOut, "?", "_" ); }
				AAdd( aParams, uOut ); }
			else {
				cConditionReturn = cDataAttribute + " " + cOperator; }
			oReturn = cConditionReturn;
			return oReturn; }
		public virtual ValueFieldType ValueFieldType {
			get {
				return oOperatorClass.ValueFieldType; }
		} // ValueFieldType


		public virtual __Array ValueOptions {
			get {
				return aValueOptions; }
		} // ValueOptions


		/// <summary>
		/// The defaults here only log an error and add no join, so subclasses must override both
		/// join methods.
		/// </summary>
		public virtual string GetFromJoinClause( __Array aParams ) {
			DebugOutput("ERROR: Must be overwritten");
			return ""; }

		public virtual string GetFromLeftJoinClause( __Array aParams ) {
			DebugOutput("ERROR: Must be overwritten");
			return ""; }
	} // AbstractSearchAttribute
} // nameSpace
