/*
 * Excel sheet type values as ints; hex literals above int.MaxValue are written with unchecked so
 * they compile to their negative int form.
 */
namespace Integration.Office
{
    internal static class XlSheetType
    {
        public const int xlWorksheet = unchecked((int) 0xffffefb9);
        public const int xlDialogSheet = unchecked((int)0xffffefec); // -4116 enumeration
        public const int xlChart = unchecked((int)0xffffeff3); // -4109 enumeration
        public const int xlExcel4MacroSheet = 3;
        public const int xlExcel4IntlMacroSheet = 3;
    }
}
