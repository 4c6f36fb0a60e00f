namespace Frontend.WPF.VisualTree
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;

    /// <summary>
    /// Helpers that walk WPF's visual tree.
    /// </summary>
    public static class VisualHelper
    {
        /// <summary>
        /// Get all the visual decendants of the given item
        /// </summary>
        /// <param name="item">item</param>
        /// <returns>decendands</returns>
        public static IEnumerable<DependencyObject> GetAllVisualDescendants(DependencyObject item)
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(item); i++)
            {
                var child = VisualTreeHelper.GetChild(item, i);
                yield return child;

                foreach (var descendant in GetAllVisualDescendants(child))
                    yield return descendant;
            }
        }

        /// <summary>
        /// Get the visual decendants that is of the type TResult.
        /// </summary>
        /// <typeparam name="TResult">type to look for</typeparam>
        /// <param name="item">parent to look under</param>
        /// <returns>the visual decendants</returns>
        public static IEnumerable<TResult> GetVisualDescendants<TResult>(DependencyObject item)
            where TResult : DependencyObject
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(item); i++)
            {
                var child = VisualTreeHelper.GetChild(item, i);

                if (child is TResult result)
                    yield return result;

                foreach (var descendant in GetVisualDescendants<TResult>(child))
                    yield return descendant;
            }
        }

        /// <summary>
        /// Get the visual children that is of the type TResult.
        /// </summary>
        /// <typeparam name="TResult">type to look for</typeparam>
        /// <param name="item">parent to look under</param>
        /// <returns>the visual children</returns>
        public static IEnumerable<TResult> GetVisualChildrenOfType<TResult>(DependencyObject item) where TResult : DependencyObject
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(item); i++)
                if (VisualTreeHelper.GetChild(item, i) is TResult result)
                    yield return result;
        }

        /// <summary>
        /// returns a found ancestor of the given type
        /// </summary>
        /// <typeparam name="T">type to search for</typeparam>
        /// <param name="child">child to search from</param>
        /// <returns>the found ancestor</returns>
        public static T GetVisualParent<T>(this DependencyObject child) where T : DependencyObject
        {
            var parentObject = VisualTreeHelper.GetParent(child);

            // we've reached the end of the tree
            if (parentObject == null)
                return null;

            // check if the parent matches the type we're looking for
            return parentObject is T parent ? parent : GetVisualParent<T>(parentObject);
        }

        /// <summary>
        /// Finds a Child of a given item in the visual tree. 
        /// </summary>
        /// <param name="dependencyObject">A direct parent of the queried item.</param>
        /// <typeparam name="TChildItem">The type of the queried item.</typeparam>
        /// <param name="name">x:Name or Name of child. </param>
        /// <return>
        /// The first child item that matches the submitted type parameter. 
        /// If not matching item can be found, 
        /// a null child is being returned.
        /// </return>
        /// <remarks>Finds a Child of a given item in the visual tree. </remarks>
        public static TChildItem FindVisualChild<TChildItem>(this DependencyObject dependencyObject,
            string name) where TChildItem : DependencyObject
        {
            var count = VisualTreeHelper.GetChildrenCount(dependencyObject);
            // A Popup's content is not a visual child of the Popup, so when the Popup has no
            // visual children the search continues from popup.Child.
            if (count == 0 && dependencyObject is Popup)
            {
                var popup = dependencyObject as Popup;
                return popup.Child == null
                    ? null
                    : FindVisualChild<TChildItem>(popup.Child, name);
            }

            for (var i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(dependencyObject, i);

                var childName = child.GetValue(FrameworkElement.NameProperty) as string;

                // A child of the right type whose name does not match is still searched below.
                if (child is TChildItem)
                {
                    if (name == string.Empty || name == childName)
                        return (TChildItem)child;
                }

                var childOfChild = FindVisualChild<TChildItem>(child, name);

                if (childOfChild != null)
                {
                    return childOfChild;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first descendant of type TChildItem, whatever its name.
        /// </summary>
        public static TChildItem FindVisualChild<TChildItem>(this DependencyObject dependencyObject) where TChildItem : DependencyObject
        {
            return FindVisualChild<TChildItem>(dependencyObject, string.Empty);
        }
    }
}
