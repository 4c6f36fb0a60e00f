/*
 * A labeled filter value that starts at a given date and reads its current Value back as a
 * nullable DateTime.
 */
using System;
using Infrastructure;

namespace Domain.Services.FilterConditions
{
    public class DateFilterValue : FilterValue, IDateFilterValue
    {
        public DateFilterValue(DateTime defaultValue, string label) : base(defaultValue, label)
        {
        }

        public DateTime? DateValue => Utils.ConvertTo<DateTime?>(this.Value);
    }
}
