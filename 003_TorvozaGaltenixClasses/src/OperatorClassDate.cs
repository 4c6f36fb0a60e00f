/*
 * Date operator set: on or after, on or before, equal, and a null check. The value field type is
 * DateTime, and the coalesce value stays the base's empty string.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Library;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class OperatorClassDate : OperatorClass
    {
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public OperatorClassDate(params __Usual[] a) : base()
        {
            // In SQL, IS NULL takes no right-hand value, unlike the other three operators.
            this.aOperators = new __Array(
                new __Array(Languages.Language.GetLang("LANG_SEARCH_AFTER"), ">="),
                new __Array(Languages.Language.GetLang("LANG_SEARCH_BEFORE"), "<="),
                new __Array(Languages.Language.GetLang("LANG_SEARCH_EQUALS"), "="),
                new __Array(Languages.Language.GetLang("LANG_SEARCH_IS_NULL"), "IS NULL")
            );
            this.nValueFieldType = Classes.ValueFieldType.DateTime;
        }
    }
}
