namespace Domain.Services.FilterConditions {
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Text;
    using global::System.Threading.Tasks;

    /// <summary>
    /// FilterCondition interface.
    /// </summary>
    public interface IFilterCondition {
        /// <summary>
        /// String Id
        /// </summary>
        string StringId { get; }
        /// <summary>
        /// Label
        /// </summary>
        string Label { get; }
        /// <summary>
        /// Possible values
        /// </summary>
        IEnumerable<IFilterValue> PossibleValues { get; }
        /// <summary>
        /// Operator
        /// </summary>
        FilterConditionOperator Operator { get; }
        /// <summary>
        /// Type of the FilterCondition object
        /// </summary>
        Type Type { get; }

        /// <summary>
        /// Set value.
        /// </summary>
        /// <param name="value">value</param>
        void SetValue(object value);

        /// <summary>
        /// Set list of values.
        /// </summary>
        void SetValues(IEnumerable<object> values);
    }
}
