/*
 * Named integer value for a Word range collapse direction.
 */
namespace Integration.Office
{
    internal static class WdCollapseDirection
    {
        public const int wdCollapseEnd = 0;
    }
}
