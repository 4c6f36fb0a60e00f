/*
 * A tree node whose children are handled on demand. It declares Populate and Unload next to a
 * Children collection that callers see only as read-only. Beyond Children, the node exposes
 * selection, expansion, visibility and highlight flags, a title with an optional count, and its
 * DbParametricItem. It also declares events for selection and double clicks, with
 * FireDoubleClickedEvent for raising the latter. Decorate returns an ILazyTreeViewItem, so
 * decorators can be chained.
 */
using Infrastructure.ORM;
namespace Frontend.Controls.WPF.LazyTreeView {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;


    public interface ILazyTreeViewItem {
        #region EVENTS

        event EventHandler SelectionChanged;

        event EventHandler DoubleClicked;

        #endregion

        #region PROPERTIES

        bool IsExpanded { get; set; }

        int ChildrenCount { get; }

        int LeafCount { get; }

        ReadOnlyObservableCollection<ILazyTreeViewItem> Children { get; }

        bool IsSelected { get; set; }

        bool IsVisible { get; set; }

        bool CanBeInvisible { get; set; }

        bool IsHighlighted { get; set; }

        string Title { get; }

        bool ShowCountInTitle { get; set; }

        DbParametricItem Item { get; }

        ILazyTreeViewItem Parent { get; }

        FontWeight FontWeight { get; set; }

        string Id { get; }

        #endregion

        #region METHODS

        void Unload();

        void Populate();

        void FireDoubleClickedEvent();

        ILazyTreeViewItem Decorate(ILazyTreeViewDecorator decorator);

        bool IsParentOf(ILazyTreeViewItem item);

        /// <summary>
        /// The result is a Stack, whose Pop returns items in reverse of the order they were pushed.
        /// </summary>
        Stack<ILazyTreeViewItem> RecursiveFindParentsItems();

        #endregion
    }
}
