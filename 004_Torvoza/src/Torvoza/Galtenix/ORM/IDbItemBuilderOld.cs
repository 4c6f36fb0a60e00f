/*
 * Extends the non-generic builder and the attribute manager with typed creation of DbItem
 * subtypes.
 */
using Infrastructure.ORM.Attribute;

namespace Torvoza.Galtenix.ORM
{
    public interface IDbItemBuilderOld<out TDbItem> : IDbItemBuilderOld, IDbAttributeManager where TDbItem : DbItem, new()
    {
        TDbItem CreateNewItem();
    }
}
