namespace Frontend.WPF.VisualTree
{
    using System;
    using System.Linq;
    using System.Windows;

    using System.Windows.Media;

    public static class WpfExtensions
    {
        /// <summary>
        ///     Extension method to get parent control based on name, can be called from within the visual tree
        /// </summary>
        /// <param name="depObject">
        ///     Parent DependencyObject which is used to determine the name, this should be called from within a WPF control to get
        ///     the correct visual tree
        /// </param>
        /// <param name="name">Name of the control you are looking for</param>
        /// <returns>The DependencyObject you are looking for, can be cast to the control it represents</returns>
        public static DependencyObject GetParent(this DependencyObject depObject, string name)
        {
            if (VisualTreeHelper.GetParent(depObject) is FrameworkElement element)
                return element.Name == name ? element : element.GetParent(name);

            return null;
        }

        /// <summary>
        /// Only subclasses of t match, so an element whose type is exactly t is passed over. Like
        /// the name overload, the climb stops at the first parent that is not a FrameworkElement.
        /// </summary>
        public static DependencyObject GetParent(this DependencyObject depObject, Type t)
        {
            if (VisualTreeHelper.GetParent(depObject) is FrameworkElement element)
                return element.GetType().IsSubclassOf(t) ? element : element.GetParent(t);

            return null;
        }
    }
}
