/*
 * Converts a flag list into a runtime array in list order. A null list gives null, and an empty
 * list gives a new empty array.
 */
using System.Collections.Generic;
using VulcanRTFuncs;
using Vulcan;
using Library;
using static VulcanRTFuncs.Functions;


namespace Classes {
	public static class Functions {

		public static __Array FromFlagsToArray(IList<Domain.DynGui.FlagCache> oFlags) {
			__Array oReturn;
			if ( ( oFlags == null ) ) {
				oReturn = null; }
			else if ( ( oFlags.Count == 0 ) ) {
				oReturn = new __Array(); }
			else {
				__Array aFlags = new __Array();
				foreach (var oFlag in oFlags) {
					AAdd( aFlags, __Usual.op_Implicit(oFlag )); }
				oReturn = aFlags; }
			return oReturn; }
	} // Functions

} // NameSpace
