/*
 * Builds the DataContext object for a window from a view model type. In design mode it
 * instantiates a proxy class built from that type. Otherwise it takes an instance from the
 * container and wires its close request to the window's Close.
 */
namespace Frontend.WPF.View
{
    using Frontend.Infrastructure;
    using Frontend.Infrastructure.DI;
    using Container = Frontend.Infrastructure.DI.Container;
    using System;
    using System.ComponentModel;
    using System.Windows;
    using ViewModel;

    public static class ViewExtension
    {
        public static object SetCreateViewDataContext(this Window window, Type viewModelType)
        {
            // Reads the design-mode property's default metadata value, which is true only when
            // running inside a designer.
            if ((bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue)
                return Activator.CreateInstance(new Proxying().BuildClassWithPropertiesFrom(viewModelType));

            var viewModel = Container.Instance.Get(viewModelType);

            // IsSubclassOf excludes the type itself, so only derived view model types get the
            // close hook.
            if (viewModelType.IsSubclassOf(typeof(ViewModelBase)))
                ((ViewModelBase)viewModel).RequestCloseAction += window.Close;

            return viewModel;
        }
    }
}
