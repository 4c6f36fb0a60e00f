using Infrastructure.Notification;
namespace Frontend.Controls.WPF.Lists {
    using System.Collections;
    using System.ComponentModel;

    using Frontend.WPF.View;

    using Infrastructure.Notification;

    public interface IMultipleSelectionListView : IView {
        #region PROPERTIES

        new WeakEvent<IList> SelectionChanged { get; set; }

        WeakEvent DoubleClick { get; }

        /// <summary>
        /// Passes the full SortDescriptionCollection, the same type IItemsProvider.FetchRange
        /// takes.
        /// </summary>
        WeakEvent<SortDescriptionCollection> SortChanged { get; set; }
        WeakEvent OnContextMenuIsOpening { get; set; }
        WeakEvent<KeyCommand> OnKeyCommand { get; set; }

        #endregion

        /// <summary>
        /// Sets the selected Items. Mind that this Method may not have any effect if virtualization is active.
        /// </summary>
        void SetSelectedItems(System.Collections.Generic.IEnumerable<object> items);
    }

    /// <summary>
    /// These values reach listeners through OnKeyCommand. DELETE is 0, so it is the value of an
    /// unset command.
    /// </summary>
    public enum KeyCommand
    {
        DELETE,
        DUPLICATE,
        ENTER,
        REFRESH,
        INSERT,
        EXPAND,
        COLLAPSE,
        COPY,
        FIND,

        // The names the list view models (006, 010, 011, 007, 062) read for the same keys:
        Delete = DELETE,
        Insert = INSERT,
        Copy = COPY,
        CopyCopy = COPY,
        Reload = REFRESH,
        NumpadAdd = EXPAND,
        NumpadSubtract = COLLAPSE,
        Find = FIND
    }
}
