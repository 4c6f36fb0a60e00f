/*
 * A selectable value in a column filter list, with a label and a weak SelectionChanged event typed
 * on the value item itself.
 */
using Infrastructure.Notification;
namespace Frontend.Controls.WPF.GridListView.ColumnFilters {
    using Infrastructure.Notification;

    public interface IFilterValueViewModel {
        #region PROPERTIES

        WeakEvent<IFilterValueViewModel> SelectionChanged { get; set; }

        object Value { get; }

        string Label { get; }

        bool IsSelected { get; set; }

        #endregion
    }
}
