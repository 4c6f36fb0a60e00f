/*
 * Base holding a filter value's raw object and its display label. Value is virtual so subclasses
 * can change how it is stored.
 */
namespace Domain.Services.FilterConditions
{
    public abstract class FilterValue : IFilterValue
    {
        protected FilterValue(object value, string label)
        {
            this.Value = value;
            this.Label = label;
        }

        public virtual object Value { get; set; }

        public string Label { get; set; }
    }
}
