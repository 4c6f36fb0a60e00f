/*
 * XAML markup extension that supplies a view model of the given type. In the designer it returns
 * an instance of a proxy class built from the type. Otherwise it returns an instance from the
 * container. When the markup's root is a Window and the type derives from ViewModelBase, that view
 * model's close request is wired to the window's Close.
 */
namespace Frontend.WPF.ViewModel
{
    using Frontend.Infrastructure;
    using Frontend.Infrastructure.DI;
    using Container = Frontend.Infrastructure.DI.Container;

    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Markup;
    using System.Xaml;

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
            var target = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
            // When the target is not a DependencyObject, as happens inside templates, returning
            // the extension itself lets WPF apply it again later.
            if (!(target.TargetObject is DependencyObject))
            {
                return this;
            }

            if (DesignerProperties.GetIsInDesignMode((DependencyObject)target.TargetObject))
            {
                return Activator.CreateInstance(new Proxying().BuildClassWithPropertiesFrom(this.type));
            }

            var value = Container.Instance.Get(this.type);
            // The root object is the top of the XAML being loaded and may be absent, hence the
            // null-conditional check.
            var rootObjectProvider = serviceProvider.GetService(typeof(IRootObjectProvider)) as IRootObjectProvider;
            if (rootObjectProvider?.RootObject is Window && this.type.IsSubclassOf(typeof(ViewModelBase)))
            {
                var viewModel = (ViewModelBase)value;
                var window = (Window)rootObjectProvider.RootObject;
                // Every evaluation of the markup adds this handler to whatever instance the
                // container returned.
                viewModel.RequestCloseAction += window.Close;
            }

            return value;
        }
    }
}
