/*
 * A search attribute that only separates others: it ignores every constructor argument, offers no
 * operators and reports the Separator value field type.
 */
using Domain;
using Vulcan;
using VulcanRTFuncs;
namespace Torvoza.Galtenix.Classes {
	public class SearchSeparatorAttribute : AbstractSimpleSearchAttribute {
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public SearchSeparatorAttribute(params __Usual[] xParams) : base(null, "", "", "", false, null){
		}
		public override Vulcan.__Array OperatorOptions{get {
			return new Vulcan.__Array();
		}}
		public override ValueFieldType ValueFieldType{get {
			return ValueFieldType.Separator;
		}}
	}
}
