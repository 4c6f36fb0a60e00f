/*
 * A search attribute over a text column whose operators come from OperatorClassText; the base
 * class does the rest.
 */
using Vulcan;
using VulcanRTFuncs;
namespace Torvoza.Galtenix.Classes {
	public class SimpleTextSearchAttribute : AbstractSimpleSearchAttribute {
		public SimpleTextSearchAttribute(Project oProject, string cName, string cAttribute, string cTableAndJoin, bool lLeftJoin, Vulcan.__Array aJoinParams) : base(oProject, cName, cAttribute, cTableAndJoin, lLeftJoin, aJoinParams){
			oOperatorClass = new OperatorClassText();
		}
	}
}
