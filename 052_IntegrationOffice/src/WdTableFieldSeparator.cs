/*
 * Word table field separator value for tab-separated text.
 */
namespace Integration.Office
{
    internal static class WdTableFieldSeparator
    {
        public const int wdSeparateByTabs = 1;
    }
}
