/*
 * Contract for fetching one related DbParametricItem, given an item and a relation key value.
 */
using Infrastructure.ORM;

namespace Domain.Services.Classifications
{
	public interface IEntityRelationResolver
	{
		TRelatedEntity GetExtraRelatedItem<TEntity, TRelatedEntity>(
			TEntity item, object relationKeyValue)
			where TEntity : DbParametricItem, new()
			where TRelatedEntity : DbParametricItem, new();
	}
}
