using System;

namespace Frontend.Controls.WPF.TreeView
{
    /// <summary>
    /// Adorns the view of an <see cref="ITreeItemViewModel" /> with search
    /// highlighting based on a passed text property of its model.
    /// </summary>
    /// <typeparam name="T">type of the model</typeparam>
    public class SearchableTreeViewDecorator<T> : TreeViewDecorator<T>
    {
        private readonly Func<T, string, bool?> matchingPredicate;
        private bool isHighlighted;

        public SearchableTreeViewDecorator(ITreeItemViewModel<T> owner, Func<T, string, bool?> matchingPredicate) :
            base(owner)
        {
            this.matchingPredicate = matchingPredicate;
        }

        /// <summary>
        /// Reports the last definite match result, so it stays unchanged while the predicate
        /// returns null.
        /// </summary>
        public override bool? IsHighlighted => isHighlighted;

        /// <summary>
        /// A null predicate result keeps the previous highlight state instead of clearing it; a
        /// non-string argument reaches the predicate as a null filter.
        /// </summary>
        public override bool? Matches(object obj)
        {
            var filter = obj as string;
            var ok = matchingPredicate(Owner.Model, filter);
            if (ok.HasValue)
                isHighlighted = ok.Value;
            return isHighlighted;
        }
    }
}
