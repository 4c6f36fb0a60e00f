/*
 * Creates property panel view models for entity types that
 * DbParametricItemDisplayablePropertiesProviderManager.Instance accepts. The type is known only at
 * run time, so CreateViewModelForType closes the generic view model over it by reflection and
 * fills in a matching selection provider from the DI container, alongside the dependencies this
 * provider was constructed with.
 */
using System;
using Desktop.Common.Property.Providers;
using Frontend.Infrastructure;
using Frontend.Infrastructure.DI;
using Frontend.Infrastructure.Notification;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Multithreading;
using Frontend.WPF.View;
using Infrastructure.ORM;
using JetBrains.Annotations;
using Ninject;
using Desktop.Common.MainViews;

namespace Desktop.Common.Property
{
    public class DbParametricItemTypeVmProvider : PropertyPanelTypeViewModelProviderBase
    {
        private readonly IAsyncHelper asyncHelper;
        private readonly IDbItemBuilderFactory builderFactory;
        private readonly IPerspectiveModule module;

        public DbParametricItemTypeVmProvider([NotNull] Mediator scope, 
                                              [NotNull] IAsyncHelper asyncHelper, 
                                              [NotNull] IDbItemBuilderFactory builderFactory, 
                                              [NotNull] IPerspectiveModule module)
            : base(scope)
        {
            this.asyncHelper = asyncHelper;
            this.builderFactory = builderFactory;
            this.module = module;
        }

        public override bool CanProvideFor([NotNull] Type type)
        {
            return DbParametricItemDisplayablePropertiesProviderManager.Instance.CanProvideFor(type);
        }

        public override IDynamicPropertiesViewModel CreateViewModelForType([NotNull] Type type, [NotNull] IView view)
        {
            // For Article this builds DbParametricItemTypePropertyViewModel<Article> with an
            // IPropertyPaneSelectionProvider<Article>; Activator picks the constructor by argument
            // order, so a changed constructor signature shows up only at run time as
            // MissingMethodException, and a missing binding fails in the container lookup.
            return
                (IDynamicPropertiesViewModel)
                Activator.CreateInstance(typeof (DbParametricItemTypePropertyViewModel<>).MakeGenericType(type),
                                         Scope,
                                         view,
                                         asyncHelper,
                                         builderFactory,
                                         Container.Instance.Get(
                                             typeof (IPropertyPaneSelectionProvider<>).MakeGenericType(type)),
                                         module);
        }
    }
}
