namespace Frontend.WPF.VisualTree
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;

    public static class VisualLogicTreeHelper
    {
        /// <summary>
        /// Throws unless T is an interface. The walk goes through GetParentObject, so a logical
        /// parent is preferred to a visual one, and the nearest implementing ancestor is returned.
        /// </summary>
        public static T GetParentWithInterface<T>(this DependencyObject obj) where T : class // : T is an interface
        {
            if (!typeof(T).IsInterface)
            {
                throw new InvalidOperationException("Only supports interfaces");
            }
            var parent = GetParentObject(obj);
            while (parent != null)
            {
                if (parent.GetType().GetInterfaces().Contains(typeof(T)))
                {
                    return parent as T;
                }

                parent = GetParentObject(parent);
            }

            return null;
        }

        /// <summary>
        ///     Attempts to locate a parent of a give type
        /// </summary>
        /// <typeparam name="T">
        ///     The type of item to locate
        /// </typeparam>
        /// <param name="child">
        ///     The child.
        /// </param>
        /// <returns>
        ///     The instance of the object of <see cref="T" />  type, otherwise <langword>null</langword>
        /// </returns>
        public static T TryFindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            var parentObject = GetParentObject(child);

            if (parentObject == null) return null;

            if (parentObject is T parent)
                return parent;

            return TryFindParent<T>(parentObject);
        }

        /// <summary>
        ///     This method is an alternative to WPF's
        ///     <see cref="VisualTreeHelper.GetParent" /> method, which also
        ///     supports content elements. Do note, that for content element,
        ///     this method falls back to the logical tree of the element.
        /// </summary> <param name="child">
        ///     The item to be processed.
        /// </param>
        /// <returns>
        ///     The submitted item's parent, if available. Otherwise <langword>null</langword>
        /// </returns>
        public static DependencyObject GetParentObject(this DependencyObject child)
        {
            if (child == null) return null;

            //handle content elements separately
            if (child is ContentElement contentElement)
            {
                var parent = ContentOperations.GetParent(contentElement);

                if (parent != null) return parent;

                if (contentElement is FrameworkContentElement fce)
                    return fce.Parent;

                return null;
            }

            if (child is FrameworkElement frameworkElement)
            {

                var parent = frameworkElement.Parent;

                if (parent != null) return parent;
            }

            //also try searching for parent in framework elements (such as DockPanel, etc)
            return VisualTreeHelper.GetParent(child);
        }
    }
}
