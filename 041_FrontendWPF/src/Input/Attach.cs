/*
 * Lets XAML set an element's input bindings and behaviors through attached properties, for example
 * from a style. When either property changes, its callback clears the element's current collection
 * and copies in the new items, so the latest value replaces earlier ones instead of merging with
 * them. Senders that are not UIElements are ignored.
 */
using System.Windows;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace Frontend.WPF.Input {
	public static class Attach {

		public static readonly DependencyProperty InputBindingsProperty =
			DependencyProperty.RegisterAttached("InputBindings", typeof(InputBindingCollection), typeof(Attach),
				new FrameworkPropertyMetadata((object)null, (sender, e) => {
					var element = (sender as UIElement);
					if (element == null)
						return;

					element.InputBindings.Clear();
					element.InputBindings.AddRange((InputBindingCollection)e.NewValue);
				}));

		/// <summary>
		/// When the attached property was never set, this returns the element's own InputBindings,
		/// so reading it yields the live collection instead of null.
		/// </summary>
		public static InputBindingCollection GetInputBindings(UIElement element) =>
			(InputBindingCollection)element.GetValue(InputBindingsProperty) ?? element.InputBindings;

		public static void SetInputBindings(UIElement element, InputBindingCollection inputBindings) => 
			element.SetValue(InputBindingsProperty, inputBindings);


		public static readonly DependencyProperty BehaviorsProperty =
			DependencyProperty.RegisterAttached("Behaviors", typeof(BehaviorCollection), typeof(Attach),
				new FrameworkPropertyMetadata((sender, e) => {
					var element = (sender as UIElement);
					if (element == null)
						return;

					var behaviors = Interaction.GetBehaviors(element);
					behaviors.Clear();
					((BehaviorCollection)e.NewValue).ForEach(behaviors.Add);
				}));

		public static BehaviorCollection GetBehaviors(UIElement element) =>
			(BehaviorCollection)element.GetValue(BehaviorsProperty);

		public static void SetBehaviors(UIElement element, BehaviorCollection behaviors) =>
			element.SetValue(BehaviorsProperty, behaviors);



	}
}
