/*
 * Selection operator set: equal and not equal come first, then the six operators of
 * OperatorClassText. It uses a combobox value field and an empty SQL string literal as coalesce
 * value.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Library;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class OperatorClassSelection : OperatorClass
	{
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public OperatorClassSelection(params __Usual[] a) : base()
		{
            this.aOperators = new __Array(
                new __Array(Languages.Language.GetLang("LANG_SEARCH_EQUALS"), "="),
                new __Array(Languages.Language.GetLang("LANG_SEARCH_NOT_EQUALS"), "<>")
            );
            
            // A temporary OperatorClassText supplies the text operators, so this list follows any
            // change to that class.
            global::Library.Functions.AAppend(this.aOperators ,new OperatorClassText().Operators);

            this.cDefaultCoalesceVal = "''";
            this.nValueFieldType = Classes.ValueFieldType.Combobox;

        }
	}
}
