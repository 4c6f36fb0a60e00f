/*
 * Shows a command while the ProjectBase instance reports ConnectedToIfc. The constructor
 * subscribes to its ConnectedToIfcChanged event and then reads the first value. Each notification
 * re-reads the flag and fires VisibilityRuleChanged with Visible or Collapsed.
 */
using Desktop.Common.VisibilityRules;
using IVisibilityRule = Desktop.Common.IVisibilityRule;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;
using Torvoza.Galtenix.Classes;

namespace SYVARO.VisibilityRules
{
    public class HideIfNotConnectedToIFCRule : IVisibilityRule
    {
        private readonly ProjectBase currentInstance;

        public HideIfNotConnectedToIFCRule(ProjectBase currentInstance)
        {
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            this.currentInstance = currentInstance;
            this.currentInstance.ConnectedToIfcChanged += ConnectedToIfcChanged;
            IsVisible = this.currentInstance.ConnectedToIfc;
        }

        public bool IsVisible { get; private set; }

        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        private void ConnectedToIfcChanged()
        {
            // If VisibilityRuleChanged was set to null, the notification is ignored and IsVisible
            // is not refreshed either.
            if (VisibilityRuleChanged != null)
            {
                IsVisible = currentInstance.ConnectedToIfc;
                VisibilityRuleChanged.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Collapsed);
            }
        }
    }
}
