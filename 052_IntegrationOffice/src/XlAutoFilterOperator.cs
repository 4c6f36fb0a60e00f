/*
 * Excel auto-filter operator value for joining criteria with And.
 */
namespace Integration.Office
{
    internal static class XlAutoFilterOperator
    {
        public const int xlAnd = 1;
    }
}
