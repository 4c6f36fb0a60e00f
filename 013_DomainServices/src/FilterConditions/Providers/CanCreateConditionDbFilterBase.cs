/*
 * Base for providers that build a database filter from one condition type: CanHandle tests the
 * runtime type, and the typed Create does the work.
 */
namespace Domain.Services.FilterConditions.Providers
{
    using Infrastructure.ORM;

    /// <summary>
    /// Turns the conditions of one kind into a database filter.
    /// </summary>
    public abstract class CanCreateConditionDbFilterBase<TCondition> : ICanCreateConditionDbFilter where TCondition : class, IFilterCondition
    {
        public DbFilter Create(IFilterCondition filterCondition)
        {
            // Call only after CanHandle returned true; a condition of any other type makes this
            // cast throw.
            return Create((TCondition)filterCondition);
        }

        public bool CanHandle(IFilterCondition filterCondition)
        {
            return filterCondition is TCondition;
        }

        protected abstract DbFilter Create(TCondition filterCondition);
    }
}
