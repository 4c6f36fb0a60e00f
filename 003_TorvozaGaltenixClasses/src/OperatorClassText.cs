/*
 * Text operator set for PostgreSQL-style matching: case-insensitive ILIKE, SIMILAR TO patterns and
 * ~ regular expressions, each with its negation. The value field type is Text.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Library;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class OperatorClassText : OperatorClass
	{
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public OperatorClassText(params __Usual[] a) : base()
		{
			// OperatorClassSelection appends these six, in this order, after its own two.
			this.aOperators = new __Array(
                new __Array(Languages.Language.GetLang("LANG_CONTAINS"), "ILIKE"),
                new __Array(Languages.Language.GetLang("LANG_NOT_CONTAINS"), "NOT ILIKE"),
                new __Array(Languages.Language.GetLang("LANG_PATTERN"), "SIMILAR TO"),
                new __Array(Languages.Language.GetLang("LANG_NOT_PATTERN"), "NOT SIMILAR TO"),
                new __Array(Languages.Language.GetLang("LANG_REG_EXP"), "~"),
                new __Array(Languages.Language.GetLang("LANG_NOT_REG_EXP"), "!~")
            );
            // Two single quotes form an empty SQL string literal, not an empty C# string.
            this.cDefaultCoalesceVal = "''";
            this.nValueFieldType = Classes.ValueFieldType.Text;
        }
	}
}
