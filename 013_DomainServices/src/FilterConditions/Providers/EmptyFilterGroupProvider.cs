namespace Domain.Services.FilterConditions.Providers
{
    using global::System.Collections.Generic;
    using global::System.Linq;

    /// <summary>
    /// The provider of entity types and perspectives that offer no custom filter conditions.
    /// </summary>
    public class EmptyFilterGroupProvider<TEntity> : FilterGroupProviderBase<TEntity>, IPerspectiveFilterGroupProvider
    {
        protected override IEnumerable<IFilterCondition> Populate()
        {
            return Enumerable.Empty<IFilterCondition>();
        }
    }
}
