/*
 * Attached property that, once the element loads, moves its input bindings to its window, or to
 * its parent element when it has no window, so its key and mouse gestures work from there.
 */
using System.Windows;

namespace Frontend.WPF.Input
{
	public static class InputBindingBehavior
	{
		public static readonly DependencyProperty PropagateInputBindingsToWindowOrParentProperty =
			DependencyProperty.RegisterAttached("PropagateInputBindingsToWindowOrParent", typeof (bool), typeof(InputBindingBehavior), new PropertyMetadata(false, OnPropagateInputBindingsToWindowOrParentChanged));

		public static bool GetPropagateInputBindingsToWindowOrParent(UIElement obj)
		{
			return (bool) obj.GetValue(PropagateInputBindingsToWindowOrParentProperty);
		}

		public static void SetPropagateInputBindingsToWindowOrParent(UIElement obj, bool value)
		{
			obj.SetValue(PropagateInputBindingsToWindowOrParentProperty, value);
		}

		private static void OnPropagateInputBindingsToWindowOrParentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var frameworkElement = d as FrameworkElement;
			// Any change of the value subscribes, false included; the handler unsubscribes itself,
			// so it runs on the next Loaded only.
			frameworkElement.Loaded += FrameworkElementLoaded;
		}

		private static void FrameworkElementLoaded(object sender, RoutedEventArgs e)
		{
			var frameworkElement = (FrameworkElement) sender;

			frameworkElement.Loaded -= FrameworkElementLoaded;

			FrameworkElement parent = Window.GetWindow(frameworkElement);
			if (parent == null)
			{
				parent = frameworkElement.Parent as FrameworkElement;
				if (parent == null)
					// don't know what else to do
					return;
			}

			// Bindings are copied to the parent, then cleared from the element, so each is held by
			// only one of them.
			parent.InputBindings.AddRange(frameworkElement.InputBindings);
			frameworkElement.InputBindings.Clear();
		}
	}
}
