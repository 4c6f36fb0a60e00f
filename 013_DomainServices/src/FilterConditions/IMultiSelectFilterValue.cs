namespace Domain.Services.FilterConditions {
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;

    /// <summary>
    /// A selectable value with a key for lookups.
    /// </summary>
    public interface IMultiSelectFilterValue : IFilterValue {
        /// <summary>
        /// Key to be used for dictionary look
        /// </summary>
        string Key { get; }
    }
}
