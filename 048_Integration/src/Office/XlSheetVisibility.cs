/*
 * Named integer value marking an Excel sheet as visible.
 */
namespace Integration.Office
{
    internal static class XlSheetVisibility
    {
        public const int xlSheetVisible = -1;
    }
}
