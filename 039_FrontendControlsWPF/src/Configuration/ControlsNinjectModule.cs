using System;
using Frontend.Controls.WPF.AttributePicker;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Frontend.Infrastructure;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.TreeView;
using Infrastructure.ORM;
using Infrastructure.ORM.Property;
using Ninject.Modules;

namespace Frontend.Controls.WPF.Configuration
{
    /// <summary>
    /// Each service has a non-generic binding to an empty or default implementation and an open
    /// generic binding. Ninject closes the open generic over the requested entity type.
    /// </summary>
    public class ControlsNinjectModule : NinjectModule
    {
        public override void Load()
        {
            // Dynamic AvailableAttributesHierarchyConfiguration
            Bind<IAvailableAttributeHierarchyBuilder>().To<EmptyAvailableAttributeHierarchyBuilder>();
            // An open generic binding has to use the typeof overload, because generic type
            // arguments cannot be left open in Bind<T>().
            Bind(typeof(IAvailableAttributeHierarchyBuilder<>)).To(typeof(AvailableAttributeHierarchyBuilder<>));

            // Dynamic IAttributeDescriptorBuilder
            Bind<IItemPropertyMapperAttributeDescriptorBuilder>().To<EmptyAttributeDescriptorBuilder>();
            Bind(typeof(IItemPropertyMapperAttributeDescriptorBuilder<>)).To(typeof(ItemPropertyMapperAttributeDescriptorBuilder<>));

            // DynamicColumnBuilder.
            Bind<IColumnBuilder>().To<ColumnBuilder>();
            Bind(typeof(IColumnBuilder<>)).To(typeof(ColumnBuilder<>));

            // Dynamic ColumnManager.
            Bind<IColumnManager>().To<ColumnManager>();
            Bind(typeof(IColumnManager<>)).To(typeof(ColumnManager<>));
            // The column managers' add/remove-columns dialog.
            Bind<IAttributePickerService>().To<AttributePickerService>();

            Bind<IContextMenuItemsProvider>().To<EmptyContextMenuItemsProvider>();

            // Errors of background work (list loading, exports, file transfers) shown to the user.
            Bind<IErrorPresenter>().To<ErrorPresenter>();

            // The attribute pickers' tree (their views take their view models from the container).
            Bind<ITreeItemViewFactory>().To<TreeItemViewFactory>();
            Bind<IViewFirstAttributeTreeWidgetFactory>().To<ViewFirstAttributeTreeWidgetFactory>();

            // Injection factories: the frontend's factory serves both names (044's IInjectionFactory is
            // its Create()-only base). It is built from the requesting context, so its inherited
            // parameters reach the objects it creates.
            Bind(typeof(Frontend.Infrastructure.IInjectionFactory<>), typeof(global::Infrastructure.IInjectionFactory<>))
                .ToMethod(context => Activator.CreateInstance(typeof(InjectionFactory<>).MakeGenericType(context.GenericArguments), context));
        }
    }
}
