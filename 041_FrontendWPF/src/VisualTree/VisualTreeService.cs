/*
 * Exposes the static VisualHelper tree searches through IVisualTreeService, passing arguments
 * straight through. It adds FindContentOfType, which follows nested ContentControl content.
 */
namespace Frontend.WPF.VisualTree
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    public class VisualTreeService : IVisualTreeService
    {
        public IEnumerable<DependencyObject> GetAllVisualDescendants(DependencyObject item)
        {
            // VisualHelper yields lazily, so the tree is walked depth first only as the caller
            // enumerates.
            return VisualHelper.GetAllVisualDescendants(item);
        }

        public IEnumerable<TResult> GetVisualDescendants<TResult>(DependencyObject item) where TResult : DependencyObject
        {
            return VisualHelper.GetVisualDescendants<TResult>(item);
        }

        public IEnumerable<TResult> GetVisualChildrenOfType<TResult>(DependencyObject item) where TResult : DependencyObject
        {
            return VisualHelper.GetVisualChildrenOfType<TResult>(item);
        }

        public TResult GetVisualParent<TResult>(DependencyObject child) where TResult : DependencyObject
        {
            return VisualHelper.GetVisualParent<TResult>(child);
        }

        public TResult FindVisualChild<TResult>(DependencyObject dependencyObject, string name) where TResult : DependencyObject
        {
            // An empty name matches any child of the type; the first depth-first match is
            // returned, or null.
            return VisualHelper.FindVisualChild<TResult>(dependencyObject, name);
        }

        public TResult FindVisualChild<TResult>(DependencyObject dependencyObject) where TResult : DependencyObject
        {
            return VisualHelper.FindVisualChild<TResult>(dependencyObject);
        }

        /// <summary>
        /// Walks the Content chain. For example, a ContentControl holding a ContentControl holding
        /// a Button gives that Button for TResult Button, but null for TResult TextBox.
        /// </summary>
        public TResult FindContentOfType<TResult>(ContentControl contentControl) where TResult : DependencyObject
        {
            // A null contentControl throws here; a control with no content ends the walk with
            // null.
            while (contentControl.HasContent)
            {
                var content = contentControl.Content;
                switch (content)
                {
                    // The type match is checked first, so a TResult that is also a ContentControl
                    // is returned, not entered.
                    case TResult typeMatch:
                        return typeMatch;
                    case ContentControl innerContentControl:
                        contentControl = innerContentControl;
                        break;
                    default:
                        // Any other content, such as a string or a non-matching element, stops the
                        // search.
                        return null;
                }
            }

            return null;
        }
    }
}
