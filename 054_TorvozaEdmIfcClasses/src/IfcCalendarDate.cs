using System.Data;
using System.Linq;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Entity representation for CalendarDate</summary>
    /// <remarks>CalendarDate</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public class IfcCalendarDate : EdmInstance, IfcDateTimeSelect, IfcObjectReferenceSelect
    {
        #region Attributes
        /// <summary>CALENDAR DATE DEFINITION (IfcCalendarDate): DETAILS OF THE DAY WITHIN A MONTH TO IDENTIFY THE DATE (E.G.27 JANUARY).</summary>
        /// <remarks>DayComponent</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcDayInMonthNumber)</developers>
        public IfcDayInMonthNumber DayComponent { get; private set; }
        /// <summary>CALENDAR DATE DEFINITION (IfcCalendarDate): DETAILS OF THE MONTH WITHIN A YEAR TO IDENTIFY THE DATE (E.G.JANUARY IN 1995).</summary>
        /// <remarks>MonthComponent</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcMonthInYearNumber)</developers>
        public IfcMonthInYearNumber MonthComponent { get; private set; }
        /// <summary>CALENDAR DATE DEFINITION (IfcCalendarDate): DETAILS OF THE YEAR TO IDENTIFY THE YEAR, E.G. 1995. BACKWARDS COMPATIBILITY WITH RELEASES 2x (ExpressG) usage is restricted to year&gt;0 (official start as 1.1.1 0:00) The former definition from ExpressG end of day 0 (midnight/1.1.0) is no longer supported.</summary>
        /// <remarks>YearComponent</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcYearNumber)</developers>
        public IfcYearNumber YearComponent { get; private set; }
        #endregion Attributes

        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // No base loader is called, since this class derives directly from EdmInstance; all
            // three parts are read as nullable ints.
            DayComponent = (IfcDayInMonthNumber)row.Field<int?>("DayComponent");
            MonthComponent = (IfcMonthInYearNumber)row.Field<int?>("MonthComponent");
            // Day, month and year are read separately and are not checked against each other, so a
            // day of 31 in a 30-day month is loaded as it is.
            YearComponent = (IfcYearNumber)row.Field<int?>("YearComponent");

        }
        #endregion Methods
    }
}
