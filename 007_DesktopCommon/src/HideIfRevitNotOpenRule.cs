/*
 * Ties visibility to whether the Revit WCF client reports a running CAD instance.
 */
using Desktop.Common.Wcf;
using Frontend.WPF;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace Desktop.Common
{
    /// <summary>
    /// Used in RevitAutoOpenView, hides content inside is visible while Revit is open.
    /// </summary>
    public class HideIfRevitNotOpenRule : IVisibilityRule
    {
        private readonly IDbToRevitWcfClient wcfClient;

        public HideIfRevitNotOpenRule(IDbToRevitWcfClient wcfClient)
        {
            this.wcfClient = wcfClient;
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
        }

        /// <summary>
        /// Queried through the client on every read rather than stored.
        /// </summary>
        public bool IsVisible => wcfClient.CadInstanceIsRunning();

        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        /// <summary>
        /// Attaches to the given event so that each firing, whatever its payload, re-queries the
        /// client and fires Visible or Hidden. It returns this so the call can be chained after
        /// construction.
        /// </summary>
        public HideIfRevitNotOpenRule SubscribeTo<T>(WeakEvent<T> selectionChangeEvent)
        {
            selectionChangeEvent += selection =>
            { 
                VisibilityRuleChanged?.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Hidden);
            };

            return this;
        }
    }
}
