/*
 * Supplies property-panel view models for types that some
 * IIfcExternalObjectDisplayablePropertiesProvider supports. The constructor finds every
 * implementing type and resolves one instance of each from the container. CanProvideFor asks
 * whether any of them supports a type. CreateViewModelForType takes the first match and uses
 * reflection to build an IfcExternalObjectDisplayablePropertyTypeViewModel closed over that type.
 * It passes in the scope, the async helper, the provider, a resolved selection provider and the
 * current perspective module.
 */
using Desktop.Common.MainViews;
using Frontend.Infrastructure;
using Frontend.Infrastructure.DI;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Multithreading;
using Frontend.WPF.View;
using Infrastructure.Extensions;
using Infrastructure.TypeDiscovery;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Common.Property.Providers
{
    public class CustomDisplayablePropertiesProvider : PropertyPanelTypeViewModelProviderBase
    {
        private readonly IPerspectiveModule currentPerspectiveModule;
        private readonly IAsyncHelper asyncHelper;
        private readonly IList<IIfcExternalObjectDisplayablePropertiesProvider> customDisplayablePropertyProviders;

        public CustomDisplayablePropertiesProvider(Mediator scope, ITypeDiscoverer typeDiscoverer, IPerspectiveModule currentPerspectiveModule, IAsyncHelper asyncHelper)
            : base(scope)
        {
            this.currentPerspectiveModule = currentPerspectiveModule;
            this.asyncHelper = asyncHelper;
            customDisplayablePropertyProviders = new List<IIfcExternalObjectDisplayablePropertiesProvider>();
            typeDiscoverer.FindMultiple<IIfcExternalObjectDisplayablePropertiesProvider>()
                .ForEach(type => customDisplayablePropertyProviders.Add((IIfcExternalObjectDisplayablePropertiesProvider)Container.Instance.Get(type)));
        }
        public override bool CanProvideFor(Type type)
        {
            return customDisplayablePropertyProviders.Any(provider => SupportsType(provider.SupportedTypes, type));
        }

        public override IDynamicPropertiesViewModel CreateViewModelForType(Type type, IView view)
        {
            // First throws InvalidOperationException when no provider matches, so CanProvideFor
            // should be checked beforehand. When several providers match, discovery order decides
            // which one is used.
            var propertyProvider = customDisplayablePropertyProviders.First(provider => SupportsType(provider.SupportedTypes, type));
            // Activator picks the constructor by these argument types in this order, so a
            // signature change in the view model fails only at run time.
            return (IDynamicPropertiesViewModel)Activator.CreateInstance(typeof(IfcExternalObjectDisplayablePropertyTypeViewModel<>).MakeGenericType(new[] { type }), Scope, asyncHelper, propertyProvider,
                Container.Instance.Get(typeof(IPropertyPaneSelectionProvider<>).MakeGenericType(type)), currentPerspectiveModule);
        }

        /// <summary>
        /// Matches when the types are equal, when the selected type derives from or implements the
        /// supported type, or when the supported type can be assigned to the selected one. For
        /// example, a selected interface matches a supported class that implements it.
        /// </summary>
        private static bool SupportsType(Type supportedType, Type selectedType)
        {
            return supportedType == selectedType || selectedType.IsSubclassOf(supportedType) || selectedType.IsAssignableFrom(supportedType) || selectedType.GetInterfaces().Contains(supportedType);
        }
    }
}
