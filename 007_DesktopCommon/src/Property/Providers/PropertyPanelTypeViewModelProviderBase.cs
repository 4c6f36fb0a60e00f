/*
 * Base for property-panel view-model providers: holds the mediator scope for subclasses and leaves
 * the type check and view-model creation to them.
 */
using Frontend.Infrastructure.Notification;
using Frontend.WPF.View;

namespace Desktop.Common.Property.Providers
{
    public abstract class PropertyPanelTypeViewModelProviderBase : IPropertyPanelTypeViewModelProvider
    {
        protected PropertyPanelTypeViewModelProviderBase(Mediator scope)
        {
            Scope = scope;
        }

        /// <summary>
        /// The setter is protected, so a subclass can replace the scope after construction.
        /// </summary>
        protected Mediator Scope { get; set; }

        public abstract bool CanProvideFor(System.Type type);

        public abstract IDynamicPropertiesViewModel CreateViewModelForType(System.Type type, IView view);
    }
}
