namespace Domain.Services.FilterConditions {
    using global::System;

    /// <summary>
    /// Interface for a FilterValue that are date types
    /// </summary>
    public interface IDateFilterValue : IFilterValue {
        /// <summary>
        /// The date value
        /// </summary>
        DateTime? DateValue { get; }
    }
}
