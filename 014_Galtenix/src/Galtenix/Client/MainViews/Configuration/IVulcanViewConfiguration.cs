/*
 * View configuration whose content is a native window built under a parent handle.
 */
using System;

namespace Galtenix.Client.MainViews.Configuration
{
    interface IVulcanViewConfiguration : IViewConfiguration
    {
        IntPtr BuildWindow(IntPtr parent);
        void DisposeWindow();
    }
}
