/*
 * Integer operator set: strict greater, strict less and equal, with 0 as coalesce value and
 * Integer as value field type.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Library;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class OperatorClassInteger : OperatorClass
	{
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public OperatorClassInteger(params __Usual[] a) : base()
		{
			// Same three operators as OperatorClassNumeric; only the value field type differs.
			this.aOperators = new __Array(
                new __Array(Languages.Language.GetLang("LANG_SEARCH_GREATER_THAN"), ">"),
                new __Array(Languages.Language.GetLang("LANG_SEARCH_LESS_THAN"), "<"),
                new __Array(Languages.Language.GetLang("LANG_SEARCH_EQUALS"), "=")
            );
            this.cDefaultCoalesceVal = "0";
            this.nValueFieldType = Classes.ValueFieldType.Integer;
		}
	}
}
