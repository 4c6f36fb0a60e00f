/*
 * One selectable choice of a multi-select filter; its Key is the text that raw selected values are
 * matched against.
 */
namespace Domain.Services.FilterConditions
{
    public class MultiSelectFilterValue : FilterValue, IMultiSelectFilterValue
    {
        public MultiSelectFilterValue(object value, string label, string key) : base(value, label)
        {
            this.Key = key;
        }

        public bool IsSelected { get; set; }

        public string Key { get; }
    }
}
