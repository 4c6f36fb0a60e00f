/*
 * A filter value read back as an int or a double through IntValue and DoubleValue; the id passed
 * in becomes its initial Value.
 */
using Infrastructure;

namespace Domain.Services.FilterConditions
{
    public class NumericFilterValue : FilterValue, INumericFilterValue
    {
        public NumericFilterValue(string id, string label) : base(id, label)
        {
        }

        public int IntValue => Utils.ConvertTo<int>(this.Value);

        public double DoubleValue => Utils.ConvertTo<double>(this.Value);
    }
}
