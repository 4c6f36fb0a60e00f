/*
 * Lets a FrameworkElement list key/type pairs that become entries in its Resources. When the
 * attached value is set, each type is resolved from the DI container and the resulting object is
 * added under its key. Any resolution or add failure is swallowed, so that entry is simply absent.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Frontend.Infrastructure.DI;

namespace Frontend.WPF.Resources
{
    public static class Typed
    {
        /// <summary>
        /// The default is one TypedResources instance shared by all elements, and the change
        /// callback does not run for it, so unset elements gain no resources.
        /// </summary>
        public static readonly DependencyProperty ResourcesProperty =
            DependencyProperty.RegisterAttached(
                nameof(Resources),
                typeof(TypedResources),
                typeof(Typed),
                new FrameworkPropertyMetadata(
                    new TypedResources(),
                    ResourcesChanged));

        public static TypedResources GetResources(FrameworkElement d)
        {
            return (TypedResources)d.GetValue(ResourcesProperty);
        }

        public static void SetResources(FrameworkElement d, TypedResources type)
        {
            d.SetValue(ResourcesProperty, type);
        }

        private static void ResourcesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is FrameworkElement binder))
                return;

            foreach (var type in e.NewValue as TypedResources)
            {
                try
                {
                    var obj = Container.Instance.Get(type.Type);
                    // Add throws on a key already present; the catch means the first entry for a
                    // key wins and later duplicates are silently skipped.
                    binder.Resources.Add(type.Key, obj);
                }
                catch
                {
                    // ignored
                }
            }
        }
    }

    public class TypedResource
    {
        public string Key { get; set; }
        public Type Type { get; set; }
    }

    public class TypedResources : List<TypedResource>
    {
    }
}
