/*
 * Module for Vulcan configurations that exposes the configuration's window build and dispose
 * methods as delegates bound to that configuration instance.
 */
using System;

using Desktop.Common.Dialogs.Legacy;
using Desktop.Common.MainViews;

using Galtenix.Client.MainViews.Configuration;

namespace Galtenix.Client.MainViews.ViewTypes
{
    internal sealed class VulcanModule : Module<IVulcanViewConfiguration>, IVulcanModule
    {
        public VulcanModule(IVulcanViewConfiguration perspectiveConfiguration) : base(perspectiveConfiguration)
        {
            // The delegates are created once here, so they always call this configuration's
            // methods.
            BuildWindowFunc = new BuildWindow(perspectiveConfiguration.BuildWindow);
            DisposeAction = new Action(perspectiveConfiguration.DisposeWindow);
        }

        public BuildWindow BuildWindowFunc { get; }
        public Action DisposeAction { get; }
    }
}
