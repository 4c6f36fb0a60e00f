/*
 * Word index selecting the primary header or footer, as an int.
 */
namespace Integration.Office
{
    internal static class WdHeaderFooterIndex
    {
        public const int wdHeaderFooterPrimary = 1;
    }
}
