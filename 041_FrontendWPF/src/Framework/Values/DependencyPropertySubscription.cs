using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using Frontend.WPF.Framework.Events;

namespace Frontend.WPF.Framework.Values
{
	/// <summary>
	/// Allows to primitive dependency properties to be bound to an object value
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class DependencyPropertySubscription<T> : FrameworkElement, IDependencyPropertySubscription, INotifyPropertyChanged
		where T : FrameworkElement
	{
		/// <summary>
		/// Registered as object so that a target property of any type can bind to it.
		/// </summary>
		private static readonly DependencyProperty<DependencyPropertySubscription<T>, object> ValueProperty = DependencyProperty<DependencyPropertySubscription<T>, object>.Register(o => o.Value);
		/// <summary>
		/// The empty delegate keeps PropertyChanged from ever being null.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = delegate {};
		
		public DependencyPropertySubscription(T element, DependencyProperty dependencyProperty)
		{
			Element = element;
			this.DependencyProperty = dependencyProperty;

			// start from the element's current value so the binding does not overwrite it
			ValueProperty.SetValue(this, element.GetValue(dependencyProperty));

			// subscribe by binding to our dependency property
			var bind = new Binding
			{
				Path = new PropertyPath("Value"),
				Source = this,
				Mode = BindingMode.TwoWay
			}; 

			// TwoWay means the element's property flows into Value and setting Value writes back.
			// Binding writes go to the dependency property directly, not through the Value setter.
			element.SetBinding(DependencyProperty, bind);
		}
		public T Element { get; private set; }

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);
			if (e.Property.Name == "Value")
				PropertyChanged.Notify(() => Value);
		}

		/// <summary>
		/// Gets the dependency property
		/// </summary>
		public DependencyProperty DependencyProperty { get; private set; }

		public object Value
		{
			get { return ValueProperty.GetValue(this); }
			set
			{
				// The notification is raised even when the wrapper skipped an equal value.
				ValueProperty.SetValue(this, value);
				PropertyChanged.Notify(() => Value);
			}
		}
	}
}
