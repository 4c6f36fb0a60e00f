/*
 * Search attribute that places one fixed table-and-join fragment, and its parameters, in either
 * the inner-join or the left-join part of the FROM clause, depending on lLeftJoin.
 */
using Vulcan.Internal;
using VulcanRTFuncs;
using Vulcan.VO;
using System.Windows;
using Library;
using Vulcan;
using static VulcanRTFuncs.Functions;
using static Library.Functions;
namespace Torvoza.Galtenix.Classes {
	// Base class for most search attributes.

	public class AbstractSimpleSearchAttribute : AbstractSearchAttribute {
		protected string cTableAndJoin = "";
		protected bool lLeftJoin = false;
		protected __Array aJoinParams = new __Array(  ); public AbstractSimpleSearchAttribute( Project oProject, string cName, string cAttribute, string cTableAndJoin, bool lLeftJoin, __Array aJoinParams ) : base( oProject, cName ) {
			this.cDataAttribute = cAttribute;
			this.cTableAndJoin = cTableAndJoin;
			this.lLeftJoin = lLeftJoin;
			this.aJoinParams = aJoinParams; }

		/// <summary>
		/// Join parameters are appended only by the method that actually returns the fragment. They
		/// therefore land in aParams exactly once, at the position of that fragment in the query.
		/// </summary>
		public override string GetFromJoinClause( __Array aParams ) {
			string oReturn;
			if ( lLeftJoin ) {
				oReturn = ""; }
			else {
				if ( !Empty( aJoinParams ) ) {
					AAppend( aParams, aJoinParams ); }
				oReturn = cTableAndJoin; }
			return oReturn; }

		public override string GetFromLeftJoinClause( __Array aParams ) {
			string oReturn;
			if ( !lLeftJoin ) {
				oReturn = ""; }
			else {
				if ( !Empty( aJoinParams ) ) {
					AAppend( aParams, aJoinParams ); }
				oReturn = cTableAndJoin; }
			return oReturn; }
	} // AbstractSimpleSearchAttribute
} // nameSpace
