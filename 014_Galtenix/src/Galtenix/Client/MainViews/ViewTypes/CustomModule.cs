/*
 * Wraps a custom view configuration and adds its ViewType, the view class to show, to the
 * properties shared with other modules.
 */
using System;
using Desktop.Common.MainViews;
using Galtenix.Client.MainViews.Configuration;

namespace Galtenix.Client.MainViews.ViewTypes
{
    internal class CustomModule : Module<ICustomViewConfiguration>, ICustomModule
    {
        public CustomModule(ICustomViewConfiguration viewConfiguration)
            : base(viewConfiguration)
        {
        }

        public Type ViewType => ViewConfiguration.ViewType;
    }
}
