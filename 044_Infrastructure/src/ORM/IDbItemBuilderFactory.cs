/*
 * Gets the item builder for a DbParametricItem type that has a parameterless constructor.
 */
namespace Infrastructure.ORM
{
    public interface IDbItemBuilderFactory
    {
        DbItemBuilder<TDbItem> Get<TDbItem>() where TDbItem : DbParametricItem, new();
    }
}
