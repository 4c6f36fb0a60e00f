/*
 * Three execution modes, numbered 0 to 2 in declaration order.
 */
namespace Torvoza.Galtenix.Library
{
    public enum ExecuteMethod
    {
        ToTable,
        ToReader,
        NoneQuery
    }
}
