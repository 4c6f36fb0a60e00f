/*
 * Resolves an item's extra related entity by asking `TEntity`'s property mapper for the relation
 * definition that matches a key value.
 */
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Infrastructure.ORM
{
	public sealed class EntityRelationResolver : IEntityRelationResolver
	{
		private readonly IItemPropertyMapperFactory propertyMapperFactory;

		public EntityRelationResolver(IItemPropertyMapperFactory propertyMapperFactory)
		{
			this.propertyMapperFactory = propertyMapperFactory;
		}

		public TRelatedEntity GetExtraRelatedItem<TEntity, TRelatedEntity>(TEntity item, object relationKeyValue) where TEntity : DbParametricItem, new()
			where TRelatedEntity : DbParametricItem, new()
		{
			var relationDef = propertyMapperFactory.Get<TEntity>().GetExtraRelatedPropertyDefinition<TRelatedEntity>(relationKeyValue);
			// The result is null when no definition matches or when the stored value is not a
			// `TRelatedEntity`.
			if (relationDef == null) return default(TRelatedEntity);
			return item.GetValue(relationDef) as TRelatedEntity;
		}
	}
}
