/*
 * Declares visual-tree queries over DependencyObject: all descendants, descendants or children of
 * a given type, a typed parent, and typed child lookup with or without a name.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Frontend.WPF.VisualTree
{
    public interface IVisualTreeService
    {
        IEnumerable<DependencyObject> GetAllVisualDescendants(DependencyObject item);
        IEnumerable<TResult> GetVisualDescendants<TResult>(DependencyObject item) where TResult : DependencyObject;
        IEnumerable<TResult> GetVisualChildrenOfType<TResult>(DependencyObject item) where TResult : DependencyObject;
        TResult GetVisualParent<TResult>(DependencyObject child) where TResult : DependencyObject;
        TResult FindVisualChild<TResult>(DependencyObject dependencyObject, string name) where TResult : DependencyObject;
        TResult FindVisualChild<TResult>(DependencyObject dependencyObject) where TResult : DependencyObject;
        /// <summary>
        /// Takes a ContentControl rather than any DependencyObject and returns a TResult for its
        /// content.
        /// </summary>
        TResult FindContentOfType<TResult>(ContentControl contentControl) where TResult : DependencyObject;
    }
}
