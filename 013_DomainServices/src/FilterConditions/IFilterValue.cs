namespace Domain.Services.FilterConditions {
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;

    /// <summary>
    /// Describes the value for a filter
    /// </summary>
    public interface IFilterValue {
        /// <summary>
        /// Value for the filter
        /// </summary>
        object Value { get; set; }
        /// <summary>
        /// Label for Value
        /// </summary>
        string Label { get; }
    }
}
