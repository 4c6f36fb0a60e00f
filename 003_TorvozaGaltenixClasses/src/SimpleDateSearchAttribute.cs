/*
 * A date search attribute using the date operator class, where an empty date value adds no
 * restriction.
 */
using System;
using Vulcan;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
namespace Torvoza.Galtenix.Classes {
	public class SimpleDateSearchAttribute : AbstractSimpleSearchAttribute {
		public SimpleDateSearchAttribute(Project oProject, string cName, string cAttribute, string cTableAndJoin, bool lLeftJoin, Vulcan.__Array aJoinParams) : base(oProject, cName, cAttribute, cTableAndJoin, lLeftJoin, aJoinParams){
			oOperatorClass = new OperatorClassDate();
		}
		public override String GetWhereCondition(Vulcan.__Array aParams, string cOperator, __Usual uValue){
			string retVal;
			// With an empty value the condition is TRUE, unless the operator contains IS NULL,
			// which still goes to the base condition.
			if (Empty(uValue) && !InStr("IS NULL", cOperator)) {
				retVal = "TRUE";
			} else {
				retVal = base.GetWhereCondition(aParams, cOperator, uValue);
			}
			return retVal;
		}
	}
}
