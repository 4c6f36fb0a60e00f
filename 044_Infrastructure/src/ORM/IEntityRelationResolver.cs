/*
 * Gets one extra related entity for an item by a relation key value; both entity types need
 * parameterless constructors.
 */
namespace Infrastructure.ORM
{
    public interface IEntityRelationResolver
    {
        TRelatedEntity GetExtraRelatedItem<TEntity, TRelatedEntity>(TEntity item, object relationKeyValue) where TEntity : DbParametricItem, new()
            where TRelatedEntity : DbParametricItem, new();
    }
}
