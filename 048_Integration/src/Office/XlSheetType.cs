/*
 * Named integer Excel sheet-type values for passing to, or comparing with, Excel calls.
 */
namespace Integration.Office
{
    internal static class XlSheetType
    {
        public const int xlWorksheet = -4167;

        public const int xlDialogSheet = -4116;

        public const int xlChart = -4109;

        public const int xlExcel4MacroSheet = 3;

        public const int xlExcel4IntlMacroSheet = 3;
    }
}
