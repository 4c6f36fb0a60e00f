/*
 * Provides property view models for any type implementing IDisplayablePropertiesProvider. It uses
 * reflection to build a DisplayablePropertyTypeViewModel closed over that type, passing only the
 * scope, so the view argument goes unused.
 */
using Desktop.Common.MainViews;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.View;
using System;

namespace Desktop.Common.Property.Providers
{
    public class ImplementsIDisplayablePropertiesProvider : PropertyPanelTypeViewModelProviderBase
    {
        public ImplementsIDisplayablePropertiesProvider(Mediator scope) : 
            base(scope)
        {
        }

        public override bool CanProvideFor(Type type)
        {
            // IsAssignableFrom also accepts the interface itself and types derived from
            // implementing classes.
            return typeof(IDisplayablePropertiesProvider).IsAssignableFrom(type);
        }

        public override IDynamicPropertiesViewModel CreateViewModelForType(Type type, IView view)
        {
            return (IDynamicPropertiesViewModel)Activator.CreateInstance(typeof(DisplayablePropertyTypeViewModel<>).MakeGenericType(new[] { type }), Scope);
        }
    }
}
