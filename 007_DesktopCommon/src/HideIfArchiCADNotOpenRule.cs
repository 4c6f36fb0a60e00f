/*
 * Ties visibility to whether the WCF client reports a running CAD instance. IsVisible queries the
 * client on every read rather than caching the result. This class fires no update on its own;
 * callers chain SubscribeTo to name an event whose firing re-queries the client and fires Visible
 * or Hidden.
 */
using Desktop.Common.Wcf;
using Frontend.WPF;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace Desktop.Common
{
    /// <summary>
    /// Used in ArchiCADAutoOpenView, hides content inside is visible while ArchiCAD is open.
    /// </summary>
    public class HideIfArchiCADNotOpenRule : IVisibilityRule
    {
        private readonly IDbToArchiCadWcfClient wcfClient;

        public HideIfArchiCADNotOpenRule(IDbToArchiCadWcfClient wcfClient)
        {
            this.wcfClient = wcfClient;
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
        }

        public bool IsVisible => wcfClient.CadInstanceIsRunning();

        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        public HideIfArchiCADNotOpenRule SubscribeTo<T>(WeakEvent<T> selectionChangeEvent)
        {
            selectionChangeEvent += selection =>
                {
                    VisibilityRuleChanged?.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Hidden);
                };

            return this;
        }
    }
}
