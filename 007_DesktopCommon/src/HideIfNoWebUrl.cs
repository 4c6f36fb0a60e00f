/*
 * Shows content only while the URI composer reports it can compose an address.
 */
using Domain.Services;
using Frontend.WPF;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace Desktop.Common
{
    public class HideIfNoWebUrl : IVisibilityRule
    {
        private readonly IWebUriComposer uriComposer;

        public HideIfNoWebUrl(IWebUriComposer uriComposer)
        {
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            this.uriComposer = uriComposer;
        }

        /// <summary>
        /// Evaluated on each read with no caching. This class fires no change event, so subscribers
        /// learn of changes only by reading again.
        /// </summary>
        public bool IsVisible => uriComposer.CanCompose();
        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }
    }
}
