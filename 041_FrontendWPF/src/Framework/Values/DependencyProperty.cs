using System;
using System.Linq.Expressions;
using System.Windows;
using Infrastructure.Extensions;

namespace Frontend.WPF.Framework.Values
{
	/// <summary>
	/// Provides a strongly typed wrapper around 
	/// the WPF DependencyProperty
	/// </summary>
	/// <remarks>a default value defined on a dependency property does NOT 
	/// act as a default value. The default value is only returned when 
	/// no matching value has been set so all setters suppress change notification when internal values are set!
	/// </remarks>
	/// <typeparam name="T">Type of the property</typeparam>
	public class DependencyProperty<T1, T> where T1 : DependencyObject
	{
		/// <summary>
		/// Instances come only from Register.
		/// </summary>
		private DependencyProperty (DependencyProperty dependencyProperty, string name)
		{
			ActualDependencyProperty = dependencyProperty;
			this.PropertyName = name;
		}

		/// <summary>
		/// Gets the underlying WPF dependency property.
		/// </summary>
		public DependencyProperty ActualDependencyProperty { get; private set; }

		/// <summary>
		/// Gets the name of this property
		/// </summary>
		public string PropertyName { get; private set; }

		/// <summary>
		/// Lets the wrapper be passed wherever WPF expects a DependencyProperty.
		/// </summary>
		public static implicit operator DependencyProperty(DependencyProperty<T1, T> property)
		{ return property.ActualDependencyProperty; }
		
		/// <summary>
		/// Registeres the specified dependency property with a default value of type T.
		/// </summary>
		/// <param name="expression">The expression.</param>
		/// <returns>A reference to a dependency property.</returns>
		public static DependencyProperty<T1, T> Register(Expression<Func<T1, T>> expression)
		{
			// default(T) is null for reference types and zero for numbers.
			return Register(expression, default(T));
		}

		/// <summary>
		/// Registers the specified dependency property with the given default value.
		/// </summary>
		/// <param name="expression">The expression.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <returns>A reference to a dependency property</returns>
		public static DependencyProperty<T1, T> Register(Expression<Func<T1, T>> expression, T defaultValue)
		{
			// The property name comes from the lambda, so o => o.Value gives "Value".
			var prop = expression.GetPropertyInfo();
			return new DependencyProperty<T1, T>(DependencyPropertyHelper.Register(expression, defaultValue), prop.Name);
		}

		/// <summary>
		/// Returns the registered default when nothing has been set.
		/// </summary>
		public T GetValue(DependencyObject obj)
		{ return obj.GetValue<T>(ActualDependencyProperty); }

		public void SetValue(DependencyObject obj, T value)
		{
			// The internal-set flag is on only for the duration of this write.
			DependencyPropertyHelper.SetIsInternalSet(obj, true);
			obj.SetValue<T>(ActualDependencyProperty, value);
			DependencyPropertyHelper.SetIsInternalSet(obj, false);
		}
	}

	internal static class DependencyPropertyExtensions
	{
		/// <summary>
		/// Sets the value of a dependency property without raising property changed events when the
		/// new value is equal to the old value
		/// </summary>
		/// <param name="obj">Dependency object to change the property of</param>
		/// <param name="property">Property to change</param>
		/// <param name="value">new value</param>
		public static void SetValue<T>(this DependencyObject obj, DependencyProperty property, T value)
		{
			// The write is skipped only when both values are non-null and Equals. So writing 5
			// over 5 does nothing, while null over null still writes.
			var oldValue = obj.GetValue(property);

			if (oldValue != null && value != null)
			{
				if (oldValue.Equals(value))
					return;
			}

			obj.SetValue(property, value);
		}

		/// <summary>
		/// Strongly typed access to the dependency property's value.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="property"></param>
		/// <returns></returns>
		public static T GetValue<T>(this DependencyObject obj, DependencyProperty property)
		{ return (T)obj.GetValue(property); }
	}
}
