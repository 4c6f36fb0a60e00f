/*
 * Export attribute for select statements that need an extra left join. It carries the join
 * fragment and its parameters.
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
	// Class for use when select statement also uses left joins.
	public class ExportAttributeExtra : ExportAttribute {
		protected __Array aJoinParams;
		protected string cTableAndJoin = "";
		public ExportAttributeExtra (string cAttributeSelect, string cSelectAs, string cLanguage, int nIncludeOption, int nType, string cFormatType, string cTableAndJoin, __Array aJoinParams  ) : base( cAttributeSelect,  cSelectAs,  cLanguage,  nIncludeOption,  nType,  cFormatType ) {
			this.cTableAndJoin = cTableAndJoin;
			this.aJoinParams = aJoinParams; }

		public virtual string TableAndJoin {
			get {
				return cTableAndJoin; }
		} // TableAndJoin


		/// <summary>
		/// Every call appends the join parameters again, so it should be called once per query that
		/// is built.
		/// </summary>
		public virtual string GetFromLeftJoinClause( __Array aParams ) {
			if ( !Empty( aJoinParams ) ) {
				AAppend( aParams, aJoinParams ); }
			return cTableAndJoin; }
	} // ExportAttributeExtra
} // nameSpace
