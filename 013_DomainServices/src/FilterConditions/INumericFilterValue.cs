namespace Domain.Services.FilterConditions {
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;

    /// <summary>
    /// Interface for Number based numeric FilterValue.
    /// </summary>
    public interface INumericFilterValue : IFilterValue {
        /// <summary>
        /// Get Int Value
        /// </summary>
        int IntValue { get; }
        /// <summary>
        /// Get Double Value
        /// </summary>
        double DoubleValue { get; }
    }
}
