/*
 * Named integer values selecting Word's default table behavior.
 */
namespace Integration.Office
{
    internal static class WdDefaultTableBehavior
    {
        public const int wdWord8TableBehavior = 0;

        public const int wdWord9TableBehavior = 1;
    }
}
