/*
 * Selection-size thresholds: above five items means parallelize, above ten means cut off.
 */
namespace Desktop.Common.Property
{
    public static class MultiEdit
    {
        public static bool ShouldParalellize(int selectionSize) => selectionSize > 5;
        public static bool ShouldCutOff(int selectionSize) => selectionSize > 10;
    }
}
