using System;
using Desktop.Common.Property;
using Desktop.Common.Property.Providers;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.View;

namespace AddIns.Frontend.WPF.PropertyPanel
{
    /// <summary>
    /// Serves the property pane of the CAD add-ins for the external selection (ExternalSelection):
    /// a new linked-item property view model each time.
    /// </summary>
    public class LinkedItemPropertyPanelTypeViewModelProvider : PropertyPanelTypeViewModelProviderBase
    {
        private readonly Func<LinkedItemPropertyTypeViewModel> createViewModel;

        public LinkedItemPropertyPanelTypeViewModelProvider(Mediator scope, Func<LinkedItemPropertyTypeViewModel> createViewModel)
            : base(scope)
        {
            this.createViewModel = createViewModel;
        }

        public override bool CanProvideFor(Type type)
        {
            return type == typeof(ExternalSelection);
        }

        public override IDynamicPropertiesViewModel CreateViewModelForType(Type type, IView view)
        {
            return createViewModel();
        }
    }
}
