/*
 * Attached IsFocused property that gives an element keyboard focus when it is set to true, so
 * focus can be requested through a binding.
 */
using System.Windows;
using System.Windows.Threading;

namespace Frontend.WPF.Focus
{
    public static class FocusExtension
    {
        public static readonly DependencyProperty IsFocusedProperty = DependencyProperty.RegisterAttached(
            "IsFocused", typeof(bool), typeof(FocusExtension), new UIPropertyMetadata(false, OnIsFocusedPropertyChanged));

        public static bool GetIsFocused(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFocusedProperty);
        }

        public static void SetIsFocused(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFocusedProperty, value);
        }

        private static void OnIsFocusedPropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast throws if the property is set on something that is not a UIElement.
            var uie = (UIElement)d;
            // The callback fires only on a change, so a value that is already true must return to
            // false before another true refocuses.
            if ((bool)e.NewValue)
            {
                uie.Focus(); // Don't care about false values.
            }
        }
    }
}
