/*
 * Lists the operators a filter condition can apply; explicit values from 0 to 16 fix each member's
 * number regardless of declaration order.
 */
namespace Domain.Services.FilterConditions {
    public enum FilterConditionOperator {
        /// <summary>
        /// Zero, so an unassigned FilterConditionOperator field defaults to None.
        /// </summary>
        None = 0,
        Equals = 1,
        LessThan = 2,
        GreaterThan = 3,
        Contains = 4,
        NotContains = 5,
        Empty = 6,
        NotEmpty = 7,
        OneOf = 8,
        Today = 9,
        Yesterday = 10,
        LastWeek = 11,
        LastThirtyDays = 12,
        SinceLastLogin = 13,
        DateRange = 14,
        Before = 15,
        After = 16
    }
}
