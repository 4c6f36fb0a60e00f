/*
 * A numeric search attribute, identical to the base class except that its operators come from
 * OperatorClassNumeric.
 */
using Vulcan;
using VulcanRTFuncs;
namespace Torvoza.Galtenix.Classes {
	public class SimpleNumericSearchAttribute : AbstractSimpleSearchAttribute {
		public SimpleNumericSearchAttribute(Project oProject, string cName, string cAttribute, string cTableAndJoin, bool lLeftJoin, Vulcan.__Array aJoinParams) : base(oProject, cName, cAttribute, cTableAndJoin, lLeftJoin, aJoinParams){
			oOperatorClass = new OperatorClassNumeric();
		}
	}
}
