/*
 * Shows content only while the external data source registry reports a connection. The constructor
 * reads the initial state. Each ConnectionChanged notification from the registry re-reads
 * IsConnected and fires Visible or Hidden.
 */
using Frontend.WPF;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;
using Integration.Concepts.ConnectionStatus;

namespace Desktop.Common
{
    /// <summary>Used to determine if IFC connection is enabled.</summary>
    public class HideIfCantImportSystemsFromIFCRule : IVisibilityRule
    {
        private readonly IExternalDataSourceRegistry externalDataSourceRegistry;

        public HideIfCantImportSystemsFromIFCRule(IExternalDataSourceRegistry externalDataSourceRegistry)
        {
            this.externalDataSourceRegistry = externalDataSourceRegistry;
            this.externalDataSourceRegistry.ConnectionChanged += ConnectionChanged;
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            IsVisible = CanImportSystemsFromIfc();
        }

        public bool IsVisible { get; private set; }
        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        private void ConnectionChanged()
        {
            // If the public VisibilityRuleChanged property has been set to null, the handler
            // returns without refreshing IsVisible, so the cached value stays as it was.
            var handler = VisibilityRuleChanged;
            if (handler == null)
            {
                return;
            }

            IsVisible = CanImportSystemsFromIfc();
            handler.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Hidden);
        }

        /// <summary>
        /// Only the registry's connection flag is consulted.
        /// </summary>
        private bool CanImportSystemsFromIfc()
        {
            return externalDataSourceRegistry.IsConnected;
        }
    }
}
