/*
 * A labeled filter choice whose raw Value is read back as a nullable bool through BooleanValue.
 */
using Infrastructure;

namespace Domain.Services.FilterConditions
{
    public class BooleanFilterValue : FilterValue, IBooleanFilterValue
    {
        public BooleanFilterValue(bool? value, string label) : base(value, label)
        {
        }

        public bool? BooleanValue => Utils.ConvertTo<bool?>(this.Value);
    }
}
