/*
 * Module for perspective configurations. Toolbar configuration and focus rules come from the
 * configuration, while the views handler comes from the constructor, which ViewRegistration fills
 * from the DI container.
 */
using System.Collections.Generic;

using Desktop.Common.Focus;
using Desktop.Common.MainViews;
using Desktop.Common.Notification;
using Desktop.Common.Perspective.Infrastructure;
using Desktop.Common.Toolbar;

using Galtenix.Client.MainViews.Configuration;

namespace Galtenix.Client.MainViews.ViewTypes
{
    internal class PerspectiveModule : Module<IPerspectiveViewConfiguration>, IPerspectiveModule
    {
        public PerspectiveModule(IPerspectiveViewConfiguration configuration, IViewsHandler viewsHandler)
            : base(configuration)
        {
            Views = viewsHandler;
        }

        /// <summary>
        /// The layout choices and the current layout are settable state held by the module, not
        /// forwarded to the configuration.
        /// </summary>
        public List<Layout> LayoutChoices { get; set; }
        public Layout CurrentLayout { get; set; }
        public IToolbarConfiguration ToolbarConfiguration => ViewConfiguration.ToolbarConfiguration;
        public IFocusRules FocusRules => ViewConfiguration.FocusRules;
        public IViewsHandler Views { get; }
    }
}
