namespace Domain.Services.FilterConditions.Providers
{
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;

    /// <summary>
    /// The filter conditions of one entity type.
    /// </summary>
    public interface IFilterGroupProvider<TEntity> : IFilterGroupProvider
    {
    }

    /// <summary>
    /// The filter conditions a perspective offers in its filter pane.
    /// </summary>
    public interface IPerspectiveFilterGroupProvider : IFilterGroupProvider
    {
    }

    /// <summary>
    /// Builds the custom conditions of one entity type once, on first use. Populate returns the
    /// conditions in display order and registers each under the StringId of the attribute it
    /// filters, so GetFilterConditionsFor finds it.
    /// </summary>
    public abstract class FilterGroupProviderBase<TEntity> : IFilterGroupProvider<TEntity>
    {
        private readonly Dictionary<string, List<IFilterCondition>> conditionsByStringId = new Dictionary<string, List<IFilterCondition>>();
        private List<IFilterCondition> conditions;

        public Type EntityType => typeof(TEntity);

        public IEnumerable<IFilterCondition> GetFilterConditions()
        {
            EnsurePopulated();
            return conditions;
        }

        /// <summary>
        /// Empty when no condition was registered for the attribute.
        /// </summary>
        public IEnumerable<IFilterCondition> GetFilterConditionsFor(IAttributeDefinition forDefinition)
        {
            EnsurePopulated();
            return forDefinition != null && conditionsByStringId.TryGetValue(forDefinition.StringId, out var found)
                ? found
                : Enumerable.Empty<IFilterCondition>();
        }

        protected abstract IEnumerable<IFilterCondition> Populate();

        protected void RegisterCustomFilterCondition(string stringId, IFilterCondition filterCondition)
        {
            if (!conditionsByStringId.TryGetValue(stringId, out var list))
            {
                list = new List<IFilterCondition>();
                conditionsByStringId.Add(stringId, list);
            }

            list.Add(filterCondition);
        }

        private void EnsurePopulated()
        {
            if (conditions == null)
            {
                conditions = Populate().ToList();
            }
        }
    }
}
