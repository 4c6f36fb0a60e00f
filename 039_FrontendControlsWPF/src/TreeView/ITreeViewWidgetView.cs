/*
 * Tree widget view exposing weak events for selection, context menu opening, search visibility and
 * double clicks. ShowSearch carries a bool, while ContextMenuOpeningWeakEvent and DoubleClick
 * carry an object payload.
 */
using Infrastructure.Notification;
namespace Frontend.Controls.WPF.TreeView {
    using Frontend.WPF.View;

    using Infrastructure.Notification;

    public interface ITreeViewWidgetView : IView {
        #region PROPERTIES

        WeakEvent SelectionChanged { get; set; }

        WeakEvent<object> ContextMenuOpeningWeakEvent { get; set; }

        WeakEvent<bool> ShowSearch { get; set; }

        WeakEvent<object> DoubleClick { get; set; }

        /// <summary>
        /// Allows to temporarily disable Events to occure.
        /// </summary>
        bool NotifyEvents { get; set; }

        #endregion
    }
}
