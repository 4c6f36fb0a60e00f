/*
 * Tree node view model with a settable Parent, observable Children with a separate ChildrenCount,
 * and selection, expansion and visibility flags. Matches tests the node against an object, and
 * Refresh updates it. The generic form adds a covariant, typed Model.
 */
using Infrastructure.Notification;
namespace Frontend.Controls.WPF.TreeView {
    using System;
    using System.Collections.ObjectModel;

    using Infrastructure.Notification;

    public interface ITreeItemViewModel {
        #region PROPERTIES

        ObservableCollection<ITreeItemViewModel> Children { get; }

        int ChildrenCount { get; }

        ITreeItemViewModel Parent { get; set; }

        bool IsSelected { get; set; }

        bool IsExpanded { get; set; }

        bool IsVisible { get; set; }

        /// <summary>
        /// This is a callback rather than a flag, so the answer is computed each time it is invoked
        /// and can change without a property notification.
        /// </summary>
        Func<bool> CanBeMadeVisible { get; set; }

        string Background { get; }

        object Item { get; }

        WeakEvent Activated { get; set; }

        #endregion
        bool Matches(object obj);

        void Refresh();
    }

    public interface ITreeItemViewModel<out T> : ITreeItemViewModel {
        #region PROPERTIES

        T Model { get; }

        #endregion
    }
}
