/*
 * A UIElement outside the visual tree whose bindings are pointed at a DataContext assigned in
 * code. Setting DataContext rebuilds each existing binding on the runtime type's public static
 * dependency-property fields, using the new object as Source. It then raises DataContextChanged.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using Infrastructure.Extensions;

namespace Frontend.WPF.Elements
{
    public delegate void DataContextChangedEventHandler(Object sender, object dataContext);

    /// <summary>
    /// Represents a UIElement that can be used to bind to values around the Visual tree.
    /// The Data here is detached from the visual tree; this element is not a part of the tree.
    /// </summary>
    public class DetachedFrameworkElement : UIElement
    {
        private object dataContext;

        public object DataContext
        {
            get { return dataContext; }
            set
            {
                dataContext = value;
                // Rebind runs before the event, so handlers already see bindings targeting the new
                // object.
                Rebind();
                OnDataContextChanged(value);
            }
        }

        protected virtual void OnDataContextChanged(object dataContext)
        {
            DataContextChanged(this, dataContext);
        }

        /// <summary>
        /// A scanned field may hold either a DependencyProperty or an object exposing an
        /// ActualDependencyProperty property. The latter is unwrapped by reflection and the former
        /// is cast directly.
        /// </summary>
        private static DependencyProperty GetDependencyProperty(object d)
        {
            DependencyProperty dep;
            PropertyInfo actualProp = d.GetType().GetProperty("ActualDependencyProperty");
            if (actualProp != null)
            {
                dep = actualProp.GetValue(d) as DependencyProperty;
            }
            else
            {
                dep = (DependencyProperty)d;
            }
            return dep;
        }

        private void Rebind()
        {
            // Only public static fields whose type name starts with DependencyProperty are
            // scanned, including those declared by subclasses, since GetType is the runtime type.
            GetType()
                .GetFields(BindingFlags.Static | BindingFlags.Public).Where(f => f.FieldType.Name.StartsWith("DependencyProperty", StringComparison.Ordinal))
                .Select(f => f.GetValue(null)).ForEach(d =>
                    {
                        var dependencyProperty = GetDependencyProperty(d);
                        Binding binding = BindingOperations.GetBinding(this, dependencyProperty);
                        // Properties without a binding are skipped, so no binding is created for
                        // them.
                        if (binding != null)
                        {
                            var newBinding = new Binding { Source = DataContext };
                            // Every writable Binding property whose name contains neither Source
                            // nor ElementName is copied, so Path, Mode and Converter carry over.
                            // The filter also leaves out RelativeSource and UpdateSourceTrigger.
                            typeof(Binding).GetProperties().Where(p => p.CanWrite && !p.Name.Contains("Source", StringComparison.Ordinal) && !p.Name.Contains("ElementName", StringComparison.Ordinal)).ForEach(
                                               p => p.SetValue(newBinding, p.GetValue(binding)));

                            BindingOperations.SetBinding(this, dependencyProperty, newBinding);
                        }
                    });
        }

        /// <summary>
        /// Starts with an empty delegate so OnDataContextChanged can invoke it without a null
        /// check.
        /// </summary>
        public event DataContextChangedEventHandler DataContextChanged = delegate { };
    }
}
