/*
 * Named integer values for Word table autofit behavior arguments.
 */
namespace Integration.Office
{
    internal static class WdAutoFitBehavior
    {
        public const int wdAutoFitFixed = 0;

        public const int wdAutoFitContent = 1;
    }
}
