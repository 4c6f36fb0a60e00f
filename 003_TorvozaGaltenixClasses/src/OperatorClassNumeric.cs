/*
 * Numeric operator set: strict greater, strict less and equal, coalescing to 0 with a Numeric
 * value field. DynamicFieldSearchAttribute uses it for integer fields.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Classes

{
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class OperatorClassNumeric : OperatorClass
	{
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public OperatorClassNumeric(params __Usual[] a) : base()
		{
			this.aOperators = new __Array(
                new __Array(Languages.Language.GetLang("LANG_SEARCH_GREATER_THAN"), ">"),
                new __Array(Languages.Language.GetLang("LANG_SEARCH_LESS_THAN"), "<"),
                new __Array(Languages.Language.GetLang("LANG_SEARCH_EQUALS"), "=")
            );
            // An unquoted numeric literal, unlike the quoted empty string of the text classes.
            this.cDefaultCoalesceVal = "0";
            this.nValueFieldType = Classes.ValueFieldType.Numeric;
		}
	}
}
