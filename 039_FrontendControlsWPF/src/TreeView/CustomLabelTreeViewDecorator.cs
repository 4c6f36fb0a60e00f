/*
 * Provides the node's label by applying the supplied function to the model on every read.
 */
using System;

namespace Frontend.Controls.WPF.TreeView
{
    public class CustomLabelTreeViewDecorator<T> : TreeViewDecorator<T>
    {
        private readonly Func<T, string> labelFunc;

        public CustomLabelTreeViewDecorator(ITreeItemViewModel<T> owner, Func<T, string> labelFunc) : base(owner)
        {
            this.labelFunc = labelFunc;
        }

        public override string Label => labelFunc(Model);
    }
}
