/*
 * XAML markup extension that yields an ICommand, built by CommandForMethod from a named method on
 * the target element's DataContext, and passes along CanExecuteWhen and ParameterConverter. When
 * no DataContext exists yet, it returns null and installs a DataContextChanged handler that sets a
 * fresh command on the target property at each change. Any exception during resolution is
 * swallowed and yields null.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Frontend.WPF.Framework.Interaction
{
    [MarkupExtensionReturnType(typeof(System.Windows.Input.ICommand))]
    public class FromMethodExtension : MarkupExtension
    {
        readonly String name;
        public FromMethodExtension(String name) { this.name = name; }

        public String CanExecuteWhen { set; get; }
        public IValueConverter ParameterConverter { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            try
            {
                var service = (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget));
                // Returning the extension itself for a target that is not a DependencyObject
                // leaves it to be evaluated again later.
                if (!(service.TargetObject is DependencyObject)) { return this; }
                var element = service.TargetObject as FrameworkElement;
                var targetProperty = service.TargetProperty as DependencyProperty;
                if (element == null || targetProperty == null) { return null; }

                var viewModel = GetDataContext(element);
                if (viewModel == null)
                {
                    // This handler is never removed, so every later DataContext change replaces
                    // the command.
                    element.DataContextChanged += (s, e) =>
                        {
                            viewModel = e.NewValue;
                            var command = new CommandForMethod(viewModel, name, CanExecuteWhen, ParameterConverter);
                            element.SetValue(targetProperty, command);
                        };
                }
                else
                {
                    return new CommandForMethod(viewModel, name, CanExecuteWhen, ParameterConverter);
                }
            }
            catch
            {
            }
            return null;
        }

        private static Object GetDataContext(Object target)
        {
            var element = target as FrameworkElement;
            if (element == null) return null;
            // Falls back to FrameworkContentElement's DataContext property when the first lookup
            // returns null.
            return element.GetValue(FrameworkElement.DataContextProperty) ?? element.GetValue(FrameworkContentElement.DataContextProperty);
        }
    }
}
