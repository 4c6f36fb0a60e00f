/*
 * Named integer index of the primary Word header or footer.
 */
namespace Integration.Office
{
    internal static class WdHeaderFooterIndex
    {
        public const int wdHeaderFooterPrimary = 1;
    }
}
