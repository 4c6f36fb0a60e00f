/*
 * A search attribute that chooses among caller-supplied value options, whose equality tests can
 * compare a different column than the other operators.
 */
using System;
using Vulcan;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
namespace Torvoza.Galtenix.Classes {
	public class SimpleSelectionSearchAttribute : AbstractSimpleSearchAttribute {
		private string cValueOptionsSelectAttribute = "";
		public SimpleSelectionSearchAttribute(Project oProject, string cName, string cAttribute, string cTableAndJoin, bool lLeftJoin, Vulcan.__Array aJoinParams, Vulcan.__Array aValueOptions, String cValueOptionsSelectAttribute) : base(oProject, cName, cAttribute, cTableAndJoin, lLeftJoin, aJoinParams){
			oOperatorClass = new OperatorClassSelection();
			this.aValueOptions = aValueOptions;
			this.cValueOptionsSelectAttribute = cValueOptionsSelectAttribute;
		}
		public override String GetWhereCondition(Vulcan.__Array aParams, string cOperator, __Usual uValue){
			string retVal;
			string cWorkDataAttribute = cDataAttribute;
			// For = and <> the condition uses cValueOptionsSelectAttribute when it is set; any
			// other operator, or an empty option attribute, keeps cDataAttribute, and
			// BuildWhereCondition builds the text.
			if (!Empty(cValueOptionsSelectAttribute) && (cOperator == "=" || cOperator == "<>")) {
				cWorkDataAttribute = cValueOptionsSelectAttribute;
			}
			retVal = (string) BuildWhereCondition(aParams, cOperator, uValue, cWorkDataAttribute);
			return retVal;
		}
	}
}
