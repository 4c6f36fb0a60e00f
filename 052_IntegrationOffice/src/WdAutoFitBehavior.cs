/*
 * Word table autofit behaviour values as int constants.
 */
namespace Integration.Office
{
    internal static class WdAutoFitBehavior
    {
        public const int wdAutoFitFixed = 0;
        public const int wdAutoFitContent = 1;
    }
}
