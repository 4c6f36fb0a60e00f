/*
 * Chooses dot or comma as the decimal separator when parsing value strings.
 */
namespace Galtenix.UnitConversion
{
    public enum DecimalSeparator
    {
        Dot,
        Comma
    }
}
