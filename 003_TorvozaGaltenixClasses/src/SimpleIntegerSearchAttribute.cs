/*
 * A search attribute over an integer column: everything comes from the base class except the
 * operators, taken from OperatorClassInteger.
 */
using Vulcan;
using VulcanRTFuncs;
namespace Torvoza.Galtenix.Classes {
	public class SimpleIntegerSearchAttribute : AbstractSimpleSearchAttribute {
		public SimpleIntegerSearchAttribute(Project oProject, string cName, string cAttribute, string cTableAndJoin, bool lLeftJoin, Vulcan.__Array aJoinParams) : base(oProject, cName, cAttribute, cTableAndJoin, lLeftJoin, aJoinParams){
			oOperatorClass = new OperatorClassInteger();
		}
	}
}
