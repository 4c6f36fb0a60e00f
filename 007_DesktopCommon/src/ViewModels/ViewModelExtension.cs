/*
 * XAML markup extension that supplies a view model of the given type to the element it is set on.
 * When the target is not a DependencyObject, it returns the extension itself. In the designer it
 * creates an instance of a proxy type built from the view model type's properties. At run time it
 * resolves the view model from the configured container. When the root object is a Window and the
 * type derives from ViewModelBase, it also links the view model's close request to that window.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;
using Frontend.WPF.ViewModel;
using Infrastructure.Framework.Configuration;
using Infrastructure.Helpers;

namespace Desktop.Common.ViewModels
{
    [MarkupExtensionReturnType(typeof(object))]
    public class ViewModelExtension : MarkupExtension
    {
        private readonly Type type;

        public ViewModelExtension(Type type)
        {
            this.type = type;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var valueTarget = serviceProvider.GetService(typeof(System.Windows.Markup.IProvideValueTarget)) as System.Windows.Markup.IProvideValueTarget;

            // WPF passes a target that is not a DependencyObject when the extension is used inside
            // a template. Returning this keeps the extension so it can be evaluated again later on
            // the real element.
            if (!(valueTarget.TargetObject is DependencyObject))
                return this;

            // Return a proxy to viewModel type
            if (DesignerProperties.GetIsInDesignMode(valueTarget.TargetObject as DependencyObject))
            {
                // In design mode the real view model is not resolved; a generated type with the
                // same properties is instantiated instead, so bindings have something to read.
                var proxying = new Proxying();
                var createdType = proxying.BuildClassWithPropertiesFrom(type);
                return Activator.CreateInstance(createdType);
            }
            else
            {
                // At run time the view model comes from the container, so its dependencies and
                // lifetime are decided by the container's registrations.
                var container = Configure.Instance.Container;
                var viewModel = container.Get(type);

                var rootObjectProvider = serviceProvider.GetService(typeof(System.Xaml.IRootObjectProvider)) as System.Xaml.IRootObjectProvider;

                var window = rootObjectProvider?.RootObject as Window;
                
                var viewModelBase = viewModel as ViewModelBase;

                // Raising RequestCloseAction on the view model then closes the hosting window.
                // Non-window roots, such as user controls, get no such link.
                if (window != null && type.IsSubclassOf(typeof(ViewModelBase)))
                {
                    ((ViewModelBase)viewModelBase).RequestCloseAction += window.Close;
                }

                return viewModel;
            }
        }
    }
}
