namespace Domain.Services.FilterConditions {
    /// <summary>
    /// A filter value wrapping a boolean value.
    /// </summary>
    public interface IBooleanFilterValue : IFilterValue {
        /// <summary>
        /// A boolean value
        /// </summary>
        bool? BooleanValue { get; }
    }
}
