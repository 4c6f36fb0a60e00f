using System;
using System.Linq.Expressions;
using System.Windows;
using Infrastructure.Extensions;

namespace Frontend.WPF.Framework.Values
{
	/// <summary>
	/// Registers dependency properties named by a lambda, and marks an object while a value is set
	/// internally (through DependencyProperty&lt;T1, T&gt;.SetValue) rather than by a binding.
	/// </summary>
	public static class DependencyPropertyHelper
	{
		public static readonly DependencyProperty IsInternalSetProperty =
			DependencyProperty.RegisterAttached("IsInternalSet", typeof(bool), typeof(DependencyPropertyHelper), new PropertyMetadata(false));

		public static DependencyProperty Register<T1, T>(Expression<Func<T1, T>> expression, T defaultValue) where T1 : DependencyObject
		{
			var name = expression.GetPropertyInfo().Name;
			return DependencyProperty.Register(name, typeof(T), typeof(T1), new PropertyMetadata(defaultValue));
		}

		public static bool GetIsInternalSet(DependencyObject obj) => (bool)obj.GetValue(IsInternalSetProperty);

		public static void SetIsInternalSet(DependencyObject obj, bool value) => obj.SetValue(IsInternalSetProperty, value);
	}
}
