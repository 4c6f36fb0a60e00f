using System.Collections.ObjectModel;
using Frontend.WPF.View;
using Languages;

namespace Frontend.Controls.WPF.TreeView
{
    /// <summary>
    /// Can be used to adorn an <see cref="ITreeItemViewModel{T}" /> with additional features
    /// like highlighting, drag and drop ...
    /// </summary>
    /// <typeparam name="T">type of the decorated object</typeparam>
    public abstract class TreeViewDecorator<T>
    {
        /// <summary>
        /// Decorators answer null by default, meaning they add nothing and the owner's own value
        /// applies.
        /// </summary>
        protected ITreeItemViewModel<T> Owner;

        protected TreeViewDecorator(ITreeItemViewModel<T> owner)
        {
            Owner = owner;
        }

        public virtual IView View => null;

        public virtual T Model => Owner.Model;

        public virtual ObservableCollection<ITreeItemViewModel> Children => null;

        public virtual int? ChildrenCount => null;

        public virtual bool? IsSelected => null;

        public virtual bool? IsExpanded => null;

        public virtual string Label => null;

        public virtual bool? IsHighlighted => null;

        /// <summary>
        /// Null means this decorator takes no part in matching.
        /// </summary>
        public virtual bool? Matches(object obj)
        {
            return null;
        }
    }
}
