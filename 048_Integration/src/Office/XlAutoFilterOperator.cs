/*
 * Named integer operator for combining Excel autofilter criteria.
 */
namespace Integration.Office
{
    internal static class XlAutoFilterOperator
    {
        public const int xlAnd = 1;
    }
}
