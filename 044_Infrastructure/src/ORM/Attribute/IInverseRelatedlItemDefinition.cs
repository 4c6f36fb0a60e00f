/*
 * Inverse relation tied to a property. It builds a lazy related list for an item, gives the filter
 * for a parent's related items, and persists the relation of an owning object through an
 * ISqlExecuter.
 */
using System.Reflection;
using Infrastructure.Data;
using Infrastructure.ORM.Relations;

namespace Infrastructure.ORM.Attribute
{
    public interface IInverseRelatedlItemDefinition
    {
        PropertyInfo PropertyInfo { get; }

        void CreateRelatedLazyList(DbParametricItem relatedItem, ISqlExecuter executer);

        DbFilter GetRelatedItemsFilter(DbParametricItem parentItem);

        bool PersistRelation(object owningEntity, ISqlExecuter executer);
    }
}
