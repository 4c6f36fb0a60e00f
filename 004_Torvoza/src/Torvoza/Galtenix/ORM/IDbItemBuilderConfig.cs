/*
 * Creates new items of a DbItem subtype that has a parameterless constructor.
 */
namespace Torvoza.Galtenix.ORM
{
    public interface IDbItemBuilderConfig<out TDbItem> where TDbItem : DbItem, new()
    {
        TDbItem CreateNewItem();
    }
}
