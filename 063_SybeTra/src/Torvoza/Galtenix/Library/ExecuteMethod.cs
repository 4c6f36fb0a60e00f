/*
 * Three execution modes. ToTable is zero, so an unset value selects it.
 */
namespace SybeTra.Torvoza.Galtenix.Library
{
    public enum ExecuteMethod
    {
        ToTable = 0,
        ToReader = 1,
        NoneQuery = 2
    }
}
