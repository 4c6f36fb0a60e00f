/*
 * A search attribute over a logical column with the logic operator class and two value options, a
 * localized yes mapped to true and no mapped to false.
 */
using Vulcan;
using VulcanRTFuncs;
namespace Torvoza.Galtenix.Classes {
	public class SimpleLogicSearchAttribute : AbstractSimpleSearchAttribute {
		public SimpleLogicSearchAttribute(Project oProject, string cName, string cAttribute, string cTableAndJoin, bool lLeftJoin, Vulcan.__Array aJoinParams) : base(oProject, cName, cAttribute, cTableAndJoin, lLeftJoin, aJoinParams){
			oOperatorClass = new OperatorClassLogic();
			aValueOptions = new Vulcan.__Array(new __Usual[] {new Vulcan.__Array(new __Usual[] {Languages.Language.GetLang("LANG_YES"), true}), new Vulcan.__Array(new __Usual[] {Languages.Language.GetLang("LANG_ANSWER_NO"), false})});
		}
	}
}
