/*
 * Three mask kinds for input: Any, Integer and Decimal.
 */
namespace Torvoza.Wpf {
    public enum MaskType {
        Any,
        Integer,
        Decimal
    }
}
