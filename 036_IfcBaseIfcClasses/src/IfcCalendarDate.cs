/*
 * Represents a calendar date as day, month and year numbers, each stored in the attribute table as
 * a nullable int. It can be used wherever the date-time or object-reference select interfaces are
 * expected.
 */
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
    public class IfcCalendarDate : Instance, IfcDateTimeSelect, ISelectClass, IInstance, IfcObjectReferenceSelect
    {

        public IfcDayInMonthNumber DayComponent
        {
            // The stored object must be a boxed int or null, because unboxing a long or a string
            // throws.
            get => (IfcDayInMonthNumber)(int?)Attributes["DayComponent"];
            set { SetAttribute("DayComponent", (int?)value); }
        }


        public IfcMonthInYearNumber MonthComponent
        {
            get => (IfcMonthInYearNumber)(int?)Attributes["MonthComponent"];
            set { SetAttribute("MonthComponent", (int?)value); }
        }


        public IfcYearNumber YearComponent
        {
            get => (IfcYearNumber)(int?)Attributes["YearComponent"];
            set { SetAttribute("YearComponent", (int?)value); }
        }

    }
}
