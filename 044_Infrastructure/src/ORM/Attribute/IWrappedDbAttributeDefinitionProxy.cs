/*
 * Proxy that checks for, and returns, the wrapped attribute of a given item.
 */
namespace Infrastructure.ORM.Attribute
{
    public interface IWrappedDbAttributeDefinitionProxy
    {
        bool HasWrappedAttribute(DbParametricItem forItem);

        DbAttribute GetWrappedAttribute(DbParametricItem forItem);
    }
}
