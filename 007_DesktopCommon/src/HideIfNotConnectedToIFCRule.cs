/*
 * Shows content only while the external data source registry reports IsConnected. The initial
 * value is read in the constructor. Each ConnectionChanged notification from the registry re-reads
 * the flag and fires Visible or Hidden.
 */
using Frontend.WPF;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;
using Integration.Concepts.ConnectionStatus;

namespace Desktop.Common
{
    /// <summary>Used to determine if IFC server is connected.</summary>
    public class HideIfNotConnectedToIFCRule : IVisibilityRule
    {
        private readonly IExternalDataSourceRegistry externalDataSourceRegistry;

        public HideIfNotConnectedToIFCRule(IExternalDataSourceRegistry externalDataSourceRegistry)
        {
            this.externalDataSourceRegistry = externalDataSourceRegistry;
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            this.externalDataSourceRegistry.ConnectionChanged += ConnectionChanged;

            IsVisible = this.externalDataSourceRegistry.IsConnected;
        }

        public bool IsVisible { get; private set; }
        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        private void ConnectionChanged()
        {
            // When VisibilityRuleChanged has been set to null, the handler does nothing, leaving
            // IsVisible as last computed.
            if (VisibilityRuleChanged != null)
            {
                IsVisible = externalDataSourceRegistry.IsConnected;
                VisibilityRuleChanged.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Hidden);
            }
        }
    }
}
