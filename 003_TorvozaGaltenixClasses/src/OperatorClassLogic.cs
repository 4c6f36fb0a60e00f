/*
 * Boolean operator set that offers only equality, with FALSE as coalesce value and a combobox for
 * the value.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Library;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class OperatorClassLogic : OperatorClass
	{
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public OperatorClassLogic(params __Usual[] a) : base()
		{
			this.aOperators = new __Array(
                new __Array(Languages.Language.GetLang("LANG_SEARCH_EQUALS"), "=")
            );
            // An unquoted SQL boolean literal, unlike the quoted '' of the text classes.
            this.cDefaultCoalesceVal = "FALSE";
            this.nValueFieldType = Classes.ValueFieldType.Combobox;
		}
	}
}
