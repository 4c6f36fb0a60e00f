/*
 * Shows a command only while the IIfcConnectionStatus instance reports ConnectedToIfc as true. The
 * constructor keeps the status object, subscribes to ConnectedToIfcChanged and takes the current
 * flag as the start value. Each change notification re-reads the flag and fires
 * VisibilityRuleChanged with Visible or Collapsed.
 */
using Desktop.Common.VisibilityRules;
using IVisibilityRule = Desktop.Common.IVisibilityRule;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;
using Integration.Concepts;

namespace SYVARO.VisibilityRules
{
    public class HideIfCantImportSystemsFromIFCRule : IVisibilityRule
    {
        private readonly IIfcConnectionStatus currentInstance;

        public HideIfCantImportSystemsFromIFCRule(IIfcConnectionStatus currentInstance)
        {
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            this.currentInstance = currentInstance;
            this.currentInstance.ConnectedToIfcChanged += ConnectedToIfcChanged;
            IsVisible = CanImportSystemsFromIfc();
        }

        public bool IsVisible { get; private set; }

        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        private void ConnectedToIfcChanged()
        {
            // When the event has been set to null, the notification is ignored and IsVisible is
            // not recomputed.
            if (VisibilityRuleChanged != null)
            {
                IsVisible = CanImportSystemsFromIfc();
                VisibilityRuleChanged.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Collapsed);
            }
        }

        private bool CanImportSystemsFromIfc()
        {
            return currentInstance.ConnectedToIfc;
        }
    }
}
