using System;
using System.Collections.Generic;

namespace Frontend.Controls.WPF.TreeView
{
    /// <summary>
    /// Represents the root node in a tree view, whose children are all top-level nodes
    /// </summary>
    public class RootTreeItemViewModel : BaseTreeItemViewModel<object>
    {
        /// <summary>
        /// The root has no view of its own behaviour beyond a plain view; the third argument is
        /// passed as false.
        /// </summary>
        public RootTreeItemViewModel() : base(RootModel.Instance, new BaseTreeViewItemView(), false)
        {
            // Starts expanded so the top-level nodes are visible without the user opening the
            // root.
            IsExpanded = true;
        }

        /// <summary>
        /// Creates a new root node with the passed name; children are of type
        /// <typeparamref name="T" /> and are created with the passed
        /// <paramref name="childrenFunc" />.
        /// </summary>
        /// <typeparam name="T">type of the underlying model object, cannot be fully deduced</typeparam>
        /// <param name="name">dummy name of the root node</param>
        /// <param name="childrenFunc">function to create the children on demand</param>
        public static IEnumerable<ITreeItemViewModel> Create<T>(string name,
            Func<IEnumerable<ITreeItemViewModel<T>>> childrenFunc)
        {
            // The root is wrapped in a list so the fluent label and children helpers can be
            // applied; children are produced by childrenFunc only when requested.
            return new List<ITreeItemViewModel<object>> {new RootTreeItemViewModel()}
                .WithLabel(x => name)
                .Children(x => childrenFunc());
        }
    }
}
