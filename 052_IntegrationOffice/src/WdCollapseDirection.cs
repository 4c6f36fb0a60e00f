/*
 * Word range collapse direction as an int constant.
 */
namespace Integration.Office
{
    internal static class WdCollapseDirection
    {
        public const int wdCollapseEnd = 0;
    }
}
