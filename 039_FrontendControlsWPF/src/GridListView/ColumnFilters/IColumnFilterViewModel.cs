/*
 * Contract for one column's filter. It carries the column's identity (StringId, Label, Name,
 * Type), the operators it offers and the current one, the candidate Filters values, and Apply and
 * Clear, which sit alongside the FilterApplied and FilterCleared weak events.
 */
using Infrastructure;
using Infrastructure.Notification;
namespace Frontend.Controls.WPF.GridListView.ColumnFilters {
    using System.Collections.Generic;

    using Infrastructure;
    using Infrastructure.Notification;

    public interface IColumnFilterViewModel {
        #region PROPERTIES

        string StringId { get; }

        string Label { get; }

        string Name { get; }

        AttributeType Type { get; }

        bool IsActive { get; }

        /// <summary>
        /// The event carries the view model and an object payload, the same type as the value that
        /// Apply accepts.
        /// </summary>
        WeakEvent<IColumnFilterViewModel, object> FilterApplied { get; set; }

        WeakEvent<IColumnFilterViewModel> FilterCleared { get; set; }

        IEnumerable<object> Filters { get; }

        IEnumerable<ColumnFilterConditionOperator> Operators { get; }

        ColumnFilterConditionOperator CurrentOperator { get; set; }

        #endregion

        #region METHODS

        void Apply(object value);

        void Clear(bool resetOperator);

        string Value();

        #endregion
    }
}
